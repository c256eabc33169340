using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for VoidProcessPopup.xaml
    /// </summary>
    public partial class VoidProcessPopup : Window
    {
        public VoidProcessPopup()
        {
            InitializeComponent();
        }
    }
}

using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for TransactionProcessPopup.xaml
    /// </summary>
    public partial class TransactionProcessPopup : Window
    {
        public TransactionProcessPopup()
        {
            InitializeComponent();
        }
    }
}

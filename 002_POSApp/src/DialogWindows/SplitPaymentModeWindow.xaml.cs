using System.Windows;

namespace POSApp.DialogWindows
{
    public partial class SplitPaymentModeWindow : Window
    {
        public SplitPaymentModeWindow()
        {
            InitializeComponent();
        }
    }
}

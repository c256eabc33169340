using System.Windows;

namespace POSApp.DialogWindows.Register
{
    /// <summary>
    /// Shown modally while a refund is being processed; the refund view model closes it when done.
    /// </summary>
    public partial class RefundProcessPopup : Window
    {
        public RefundProcessPopup()
        {
            InitializeComponent();
        }
    }
}

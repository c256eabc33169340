/*
 * Modal progress notice opened by TSWPaymentOption's OK command. Its only button closes it.
 */
using log4net;
using POSApp.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    public partial class TSWTransactionProcessPopup : Window
    {
        public TSWTransactionProcessPopup()
        {
            InitializeComponent();
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

/*
 * Shows one voucher bound as the DataContext, and keeps the same instance in VoucherData for
 * printing. The print button hands that voucher to PrintReciept, and the close button dismisses
 * the dialog.
 */
using log4net;
using System.Net.Mail;
using POSApp.Data.DataModels;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ViewCreditVoucherPopup.xaml
    /// </summary>
    public partial class ViewCreditVoucherPopup : Window
    {
        private Voucher _voucherData;

        public ViewCreditVoucherPopup(Voucher voucher)
        {
            InitializeComponent();
            this.DataContext = voucher;
            VoucherData = voucher;
        }

        private void CloseViewGiftVoucherBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void PrintViewGiftVoucherBtn_Click(object sender, RoutedEventArgs e)
        {
            // Printing is started by constructing PrintReciept with the voucher, and the created
            // instance is not kept.
            new PrintReciept(VoucherData);
        }

        public Voucher VoucherData
        {
            get
            {
                return _voucherData;
            }
            set
            {
                _voucherData = value;
            }
        }

    }
}

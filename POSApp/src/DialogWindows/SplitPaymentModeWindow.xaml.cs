using System;
using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Split payment dialog: each tab takes one kind of tender, and the caller places the order
    /// when AddPaymentMethodButton (or its partial-payment twin) is clicked. The DataContext is a
    /// SplitPaymentModeWindowViewModel set by the caller.
    /// </summary>
    public partial class SplitPaymentModeWindow : Window
    {
        public bool ShouldPrintReciept = false;
        public bool ShouldPrintMerchantReceipt = false;
        public bool ShouldPrintCustomerReceipt = false;

        /// <summary>
        /// False for orders that must be paid in full.
        /// </summary>
        public bool AllowsPartialPayment { get; set; } = true;

        /// <summary>
        /// Set when the payment was started through AddPaymentMethodButtonPartial.
        /// </summary>
        public bool? IsIntendedAsAPartialPayment { get; set; } = false;

        public int MembershipPaymentCount { get; set; }
        public bool IsCashChargeNowPayment { get; set; }

        /// <summary>
        /// A null override leaves the receipt choice to the settings and the terminal location
        /// defaults.
        /// </summary>
        public SplitPaymentModeWindow(bool? overrideReceiptSettings, bool? overrideMerchantReceiptSetting, bool? overrideCustomerReceiptSetting, int membershipPaymentCount, bool isCashChargeNowPayment)
        {
            InitializeComponent();
            MembershipPaymentCount = membershipPaymentCount;
            IsCashChargeNowPayment = isCashChargeNowPayment;

            ShouldPrintReciept = overrideReceiptSettings ?? Convert.ToBoolean(ApplicationData.Instance.Settings.PrintReceiptDefault);
            CheckBoxPrintReceipt.IsChecked = ShouldPrintReciept;

            MerchentReceipt.IsChecked = false;
            CustomerReceipt.IsChecked = false;
            Data.DataModels.Settings.TerminalLocation terminalLocation = ApplicationData.Instance.CurrentTerminal?.TerminalLocation;
            if (overrideMerchantReceiptSetting.HasValue)
            {
                MerchentReceipt.IsChecked = overrideMerchantReceiptSetting.Value;
            }
            else if (string.IsNullOrEmpty(terminalLocation?.DefaultMerchantReceiptPrintBehaviour))
            {
                MerchentReceipt.IsChecked = ShouldPrintReciept;
            }
            else
            {
                MerchentReceipt.IsChecked = terminalLocation.DefaultMerchantReceiptPrintBehaviour == "Print";
            }
            if (overrideCustomerReceiptSetting.HasValue)
            {
                CustomerReceipt.IsChecked = overrideCustomerReceiptSetting.Value;
            }
            else if (string.IsNullOrEmpty(terminalLocation?.DefaultCustomerReceiptPrintBehaviour))
            {
                CustomerReceipt.IsChecked = ShouldPrintReciept;
            }
            else
            {
                CustomerReceipt.IsChecked = terminalLocation.DefaultCustomerReceiptPrintBehaviour == "Print";
            }
        }

        private void CheckBoxPrintReceipt_Checked_Changed(object sender, RoutedEventArgs e)
        {
            ShouldPrintReciept = CheckBoxPrintReceipt.IsChecked.Value;
        }

        private void MerchentReceipt_Checked(object sender, RoutedEventArgs e)
        {
            ShouldPrintMerchantReceipt = MerchentReceipt.IsChecked.Value;
        }

        private void CustomerReceipt_Checked(object sender, RoutedEventArgs e)
        {
            ShouldPrintCustomerReceipt = CustomerReceipt.IsChecked.Value;
        }
    }
}

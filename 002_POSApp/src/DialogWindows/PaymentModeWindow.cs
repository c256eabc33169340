using POSApp.Data.DataModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// The payment mode chosen for an order and the receipts to print with it.
    /// </summary>
    public class PaymentModeWindow : Window
    {
        public PaymentDialogResult Result;

        public bool ShouldPrintReciept;

        public bool ShouldPrintMerchantReceipt;

        public bool ShouldPrintCustomerReceipt;

        public CustomPaymentTypes SelectedCustomPaymentType;
    }
}

/*
 * Lists payments that failed through a customer's wallet for the club between the start and end
 * dates, paged with the base class's page and size. A row's command opens its order's receipt in a
 * modal window.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels.Spreedly;
using POSApp.Data.Repository;
using POSApp.DialogWindows;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// Payments that failed through a customer's wallet in the date range; a row opens its
    /// order's receipt.
    /// </summary>
    [Export(typeof(PaymentFailedThroughWalletViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PaymentFailedThroughWalletViewModel : DataGridViewModelBase
    {
        public ICommand OpenReceiptCommand { get; set; }

        public PaymentFailedThroughWalletViewModel()
        {
            // The command parameter is the bound row, typed as the payment record.
            OpenReceiptCommand = new DelegateCommand<FisrtPayPaymentMethod>(OpenReceipt);
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The rows sit under Record.FirstPayPayments; ?. hands ShowRows null when Record is
            // missing.
            CurrentDataLoadRequestHandle = POSDataAccess.GetPaymentsFailedThroughWallet(ApplicationData.Instance.SelectedCourse.Club.ClubId, APIStartDate, APIEndDate, pageToLoad, pageSize, xx => ShowRows<FistPayPaymentMethodResponseBody>(xx, response => response.Record?.FirstPayPayments));
        }

        private void OpenReceipt(FisrtPayPaymentMethod payment)
        {
            // ShowDialog blocks until the receipt window closes.
            new ReceiptPopupView(payment.OrderId, EventAggregator).ShowDialog();
        }
    }
}

/*
 * Hosts the card payment step for an order. The constructor passes the order, the create-order
 * request and response, the pending amount, the receipt printing choices, the manual-pay flag, the
 * payments view model and the charge-now details to a CardConnectPaymentViewV1Model. It also
 * passes this window. That model becomes the DataContext.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;
using System.Windows;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CardConnectPaymentView.xaml
    /// </summary>
    [Export]
    public partial class CardConnectPaymentViewV1 : Window
    {
        [Import]
        public CardConnectPaymentViewV1Model viewModel
        {
            get
            {
                return this.DataContext as CardConnectPaymentViewV1Model;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public CardConnectPaymentViewV1(POSOrder pPOSOrder, CreateOrderResponseBody orderResponse, decimal pPendingAmount, IEventAggregator pEventAggregator, CreateOrderRequestBody pOrder, bool pShouldPrintReceipt,
            bool pIsshouldPrintMarchantReceipt, bool pIsshouldPrintCustomerReceipt, bool pIsManualPay, PaymentsViewModel pPaymentModel, CreateOrderRequestChargeNowDetails createOrderRequestChargeNowDetails)
        {
            this.InitializeComponent();
            // The window is passed along with the payment arguments so the model can reach the
            // window it is shown in.
            CardConnectPaymentViewV1Model paymentViewModel = new CardConnectPaymentViewV1Model(pPOSOrder, orderResponse, this, pPendingAmount, pEventAggregator, pOrder, pShouldPrintReceipt, 
                pIsshouldPrintMarchantReceipt, pIsshouldPrintCustomerReceipt, pIsManualPay, pPaymentModel, createOrderRequestChargeNowDetails);
            this.viewModel = paymentViewModel;
        }
    }
}

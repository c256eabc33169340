/*
 * A payment dialog window that is exported through MEF. Its constructor passes all of its inputs,
 * together with the window itself, to a new CloverConnectPaymentViewV1Model, which becomes the
 * binding source.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CloverConnectPaymentViewV1.xaml
    /// </summary>
    [Export]
    public partial class CloverConnectPaymentViewV1 : Window
    {
        [Import]
        public CloverConnectPaymentViewV1Model viewModel
        {
            // The view model lives in DataContext, so this getter returns null whenever
            // DataContext holds anything else.
            get { return DataContext as CloverConnectPaymentViewV1Model; }
            set { DataContext = value; }
        }

        public CloverConnectPaymentViewV1(POSOrder pPOSOrder, CreateOrderResponseBody orderResponse,decimal pPendingAmount
            , IEventAggregator pEventAggregator,CreateOrderRequestBody pOrder , bool pShouldPrintReceipt 
            ,bool pIsshouldPrintMarchantReceipt, bool pIsshouldPrintCustomerReceipt, PaymentsViewModel pPaymentModel
            ,CreateOrderRequestChargeNowDetails createOrderRequestChargeNowDetails)
        {
            // InitializeComponent runs first so the XAML elements exist before the view model,
            // which receives this window, is assigned and bound.
            InitializeComponent();
            viewModel = new CloverConnectPaymentViewV1Model(pPOSOrder,orderResponse, this, pPendingAmount
                , pEventAggregator,pOrder ,pShouldPrintReceipt 
                ,pIsshouldPrintMarchantReceipt, pIsshouldPrintCustomerReceipt,pPaymentModel
                ,createOrderRequestChargeNowDetails);
        }
    }
}

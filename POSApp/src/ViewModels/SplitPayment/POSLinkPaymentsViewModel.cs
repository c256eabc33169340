using POSApp.Handler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using POSApp.ViewModels.Payment;

namespace POSApp.ViewModels.SplitPayment
{
    /// <summary>
    /// PAX terminal (POSLink) tender of the split payment window. Payments taken on the terminal
    /// are listed in FirstPayResponseCollection; closing the window voids them on the terminal.
    /// </summary>
    [Export(typeof(POSLinkPaymentsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class POSLinkPaymentsViewModel : PaymentBaseViewModel
    {
        public event EventHandler BeforeAdd = null;
        public event EventHandler AfterAdd = null;
        public event EventHandler CancelAdd = null;

        public decimal? TotalPendingAmount { get; set; }

        private ObservableCollection<PaymentByPOSLinkpayments> firstPayResponseCollection = new ObservableCollection<PaymentByPOSLinkpayments>();
        public ObservableCollection<PaymentByPOSLinkpayments> FirstPayResponseCollection
        {
            get { return firstPayResponseCollection; }
            set { firstPayResponseCollection = value; RaisePropertyChanged("FirstPayResponseCollection"); }
        }

        private bool isMagteskSwipe;
        /// <summary>
        /// True while the card reader waits for a swipe.
        /// </summary>
        public bool IsMagteskSwipe
        {
            get { return isMagteskSwipe; }
            set { isMagteskSwipe = value; RaisePropertyChanged("IsMagteskSwipe"); }
        }

        public void StopSwipeDetection()
        {
            IsMagteskSwipe = false;
            CancelAdd?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Voids each terminal payment of the list. Voids that the terminal accepted are returned
        /// in VoidTransaction for the server; the others are counted in failureCount with their
        /// message.
        /// </summary>
        public MessageList VoidPOSLinkTransaction(ObservableCollection<PaymentByPOSLinkpayments> payments)
        {
            var result = new MessageList
            {
                failureCount = 0,
                MessageListArray = new List<string>(),
                VoidTransaction = new List<VoidTransaction>()
            };
            foreach (var payment in payments.Where(p => p.PaymentType?.ToLower() == "poslinkpayments").ToList())
            {
                paxResponsecustom response = POSLinkPaxPaymentsHandler.instance.VoidTransaction(payment.POSLinkPaymentsReferenceNumber, payment.OrderId, payment.POSLinkPaymentsApprovalCode, 1, "Charge");
                if (response != null && response.IsSuccess)
                {
                    result.VoidTransaction.Add(new VoidTransaction
                    {
                        orderid = payment.OrderId,
                        amount = payment.Amount ?? 0,
                        p_refnumber = payment.POSLinkPaymentsReferenceNumber,
                        ResultCode = response.paymentResponse?.ResultCode,
                        ResultMsg = response.paymentResponse?.ResultTxt,
                        TransactionType = "Void"
                    });
                }
                else
                {
                    result.failureCount++;
                    result.MessageListArray.Add(response?.Message ?? ("Void failed for $" + payment.Amount));
                }
            }
            return result;
        }
    }
}

/*
 * Adds the split-payment steps on top of the V1 payment base used by the order screen. A payment
 * is bracketed by BeginPayment and EndPayment, which toggle PaymentReady. The request bodies are
 * built by the V1 methods, and a new OrderDataAccess sends them to the initiate or update payment
 * endpoint, passing the response to the caller's callback. PaymentCompleteEventRaised is the
 * default callback: it merges a successful response into the order or shows the server message,
 * then frees the tender. Messages are marshalled to the UI thread so callbacks from any thread can
 * report them.
 */
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Models;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Xceed.Wpf.Toolkit;
using RestSharp;
using Newtonsoft.Json;
using MahApps.Metro.Controls;
using System.Runtime.CompilerServices;

using POSApp.Data.DataModels.Settings;
using Newtonsoft.Json.Linq;
using QRCoder;

using System.Timers;
using System;
using System.Linq;
using POSApp.Common;
using POSApp.Config;
using POSApp.DataAccessHelper;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.DataModels.Spreedly;

namespace POSApp.ViewModels.Payment
{
    public class PaymentBaseViewModel : PaymentBaseViewModelV1
    {
        public CreditCardPaymentViewModel _creditCardPaymentViewModel { get; set; }

        public QrPaymentViewModel _qrPaymentViewModel { get; set; }
        public string _tyroPaymentReference { get; set; }
        public long? _currentSelectedPaymentMethodId { get; set; }
        public ObservableCollection<global::POSApp.Models.OrderDetails> myOrders { get; set; }

        public IPaymentProcessingView _paymentProcessingView { get; set; }
        public SalesandPaymentView _salesandPaymentview { get; set; }


        public bool GeneratedBartransacionIssue { get; set; }
        public bool IsOutStandingBalanceSelected { get; set; }

        public bool IsLoyaltyPaymentSelected { get; set; }

        public Voucher _CustomerVoucher { get; set; }

        #region CreditCard

        private bool _isRechargeSuccessful;
        /// <summary>
        /// Backed by a plain bool, so the getter always returns true or false, never null.
        /// </summary>
        public bool? IsRechargeSuccessful
        {
            get { return _isRechargeSuccessful; }
            set
            {
                _isRechargeSuccessful = (bool)value;
                RaisePropertyChanged("IsRechargeSuccessful");

            }
        }


        private long _SeatId;

        public long SeatId
        {
            get { return _SeatId; }
            set
            {
                _SeatId = value;
                RaisePropertyChanged("SeatId");
            }
        }

        #endregion






        #region Split payment steps

        private bool paymentReady = true;
        /// <summary>
        /// False while a payment of this tender is on its way; BeginPayment and EndPayment
        /// switch it so a second payment cannot start meanwhile.
        /// </summary>
        public bool PaymentReady
        {
            get { return paymentReady; }
            set
            {
                paymentReady = value;
                RaisePropertyChanged("PaymentReady");
            }
        }

        /// <summary>
        /// Call this before initiating a payment; PaymentCompleteEventRaised calls EndPayment
        /// whatever the outcome.
        /// </summary>
        public void BeginPayment()
        {
            PaymentReady = false;
        }

        public void EndPayment()
        {
            PaymentReady = true;
        }

        public PaymentRequestBody SetPaymentMethodsBeforeComplete(PaymentMethodEnum paymentMethod, decimal amount, CustomerWalletDetails customerWalletDetails = null)
        {
            return SetPaymentMethodsBeforeCompleteV1(paymentMethod, amount, customerWalletDetails);
        }

        public PaymentRequestBody SetPaymentMethodsAfterComplete(object split = null, decimal amount = 0, string status = null, PaymentMethodEnum paymentMethod = default(PaymentMethodEnum), FirstPayAccount firstPayAccount = null, CardConnectAccount cardConnectAccount = null, CloverConnectAccount cloverConnectAccount = null, CustomerWalletDetails customerWalletDetails = null)
        {
            return SetPaymentMethodsAfterCompleteV1(split, amount, status, paymentMethod, firstPayAccount, cardConnectAccount, cloverConnectAccount, customerWalletDetails);
        }

        /// <summary>
        /// A new data access object is made for each call, and the callback receives the server's
        /// answer to the initiate request.
        /// </summary>
        public void InitiatePaymentBeforeComplete(PaymentRequestBody paymentRequestBody, Action<OrderPaymentResponseBody> Callback)
        {
            var paymentAccess = new OrderDataAccess();
            paymentAccess.SavePayment(RestConfig.InitiatePayment, paymentRequestBody, Callback);
        }

        public void UpdatePaymentAfterComplete(PaymentRequestBody paymentRequestBody, Action<OrderPaymentResponseBody> Callback)
        {
            var paymentAccess = new OrderDataAccess();
            paymentAccess.UpdatePayment(RestConfig.UpdatePayment, paymentRequestBody, Callback);
        }

        public void UpdatePaymentDetailsOnPOS(OrderPaymentResponseBody paymentResponse)
        {
            // The value returned by the V1 merge is discarded and not awaited, so this returns
            // before the merge finishes.
            _ = UpdatePaymentDetailsOnPOSV1(paymentResponse);
        }

        /// <summary>
        /// Used after a payment is removed: the response also carries the order's tips, which are
        /// merged the same way.
        /// </summary>
        public void UpdatePaymentDetailsOnPOSWithTip(OrderPaymentResponseBody paymentDetail)
        {
            _ = UpdatePaymentDetailsOnPOSV1(paymentDetail);
        }

        /// <summary>
        /// Default completion of an UpdatePaymentAfterComplete call: the stored payment is merged
        /// into the order, a failure is shown, and the tender is ready for the next payment.
        /// </summary>
        public void PaymentCompleteEventRaised(OrderPaymentResponseBody paymentResponse)
        {
            // Only a status of 1 with a record counts as stored. A null response, or any other
            // status, takes the message path with a fallback text when the message is null or
            // empty.
            if (paymentResponse != null && paymentResponse.Status == 1 && paymentResponse.Record != null)
            {
                UpdatePaymentDetailsOnPOS(paymentResponse);
            }
            else
            {
                HandleResponseMessage(string.IsNullOrEmpty(paymentResponse?.Message) ? "Empty response received from server." : paymentResponse.Message, paymentResponse);
            }
            // Runs in both branches, so a failed payment still lets the next one start.
            EndPayment();
        }

        /// <summary>
        /// The payment of the order with this id, as recorded in POSOrder.PaymentList; null when
        /// there is none.
        /// </summary>
        public PaymentDetails GetPaymentDetailsForId(long paymentId)
        {
            // Null when the order, its payment list or a matching id is missing; with duplicate
            // ids, the first one in the list is returned.
            return POSOrder?.PaymentList?.FirstOrDefault(x => x.PaymentId == paymentId);
        }

        protected void HandleResponseMessage(string message, OrderPaymentResponseBody paymentResponse)
        {
            // Shown through the dispatcher so that a callback arriving off the UI thread can still
            // raise the warning box.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                System.Windows.MessageBox.Show(message, "Payment", MessageBoxButton.OK, MessageBoxImage.Warning);
            }));
        }

        #endregion
    }
}

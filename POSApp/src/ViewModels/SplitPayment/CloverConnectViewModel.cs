/*
 * Runs a card payment through a Clover terminal in three asynchronous steps. First, the entered
 * amount is registered with the server as a pending payment. Next, the returned transaction key
 * and the amount including the convenience fee are sent to the terminal. Finally, the terminal's
 * reply is recorded on the server and added to the list of card payments. Each step passes the
 * next as a callback, and the state between them (the charge amounts, TotalTipApplied,
 * PendingPayment) lives in members of CardConnectViewModel. The failure and completion handlers
 * call EndPayment, and the BeforeAddCC, AfterAddCC, CancelAddCC and AddTipandSignAfterPayment
 * events let the hosting view follow each stage.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.DataAccessHelper;
using POSApp.Handler;
using POSApp.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels.RequestBody;
using Newtonsoft.Json;

namespace POSApp.ViewModels.SplitPayment
{
    /// <summary>
    /// MEF exports this type as non-shared, so each import gets its own instance with its own
    /// payment state.
    /// </summary>
    [Export(typeof(CloverConnectViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CloverConnectViewModel : CardConnectViewModel
    {
        /// <summary>
        /// The sender argument of BeforeAddCC and AfterAddCC carries TotalAmount rather than this
        /// instance; CancelAddCC is raised with null for both arguments.
        /// </summary>
        public event EventHandler BeforeAddCC;
        public event EventHandler AfterAddCC;
        public event EventHandler CancelAddCC;
        /// <summary>
        /// Raised after the server records a successful terminal payment, with the server's reply
        /// and the tip read from the terminal.
        /// </summary>
        public event Action<OrderPaymentResponseBody, decimal?> AddTipandSignAfterPayment;
        #region Bind Property  

        public ICommand AddCashForCloverConnectCommand { get; set; }

        private CloverConnectAccount cardConnectAccount;
        public CloverConnectAccount CloverConnectAccount
        {
            get => cardConnectAccount;
            set
            {
                cardConnectAccount = value;
                RaisePropertyChanged("cloverConnectAccount");
            }
        }

        #endregion

        public CloverConnectViewModel()
        {
            // The account is read once at construction and later passed to
            // SetPaymentMethodsAfterComplete with each completed payment.
            CloverConnectAccount = CommonFunctions.GetCloverConnectAccountForSale();
            AddCashForCloverConnectCommand = new DelegateCommand(OnAddAmountForCloverConnect);
        }
        public void OnAddAmountForCloverConnect()
        {
            // Nothing happens unless PaymentReady is true.
            if (PaymentReady)
            {
                // Amount must be positive and at most TotalPendingAmount. For example, with 50.00
                // pending, 50.00 proceeds, 60.00 gets the pending-amount message, and 0 or an
                // empty amount gets the enter-amount prompt.
                if (Amount != null && Amount > 0 && Amount <= TotalPendingAmount)
                {
                    BeginPayment();

                    MessageFromCloverConnectEventRaised("Authorizing Transaction...", null);

                    // POSOrder is refreshed here and read again in
                    // CloverConnectPaymentCompleteEvent for the order ID of the recorded payment.
                    POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();


                    var paymentBody = SetPaymentMethodsBeforeComplete(PaymentMethodEnum.CloverConnectPayment, Amount.Value);

                    // When the fee setting for the card kind in use is off, the body is flagged as
                    // a payment without convenience fees. A setting that converts to false counts
                    // as off.
                    if ((!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) && IsCreditPayment)
                        || (!Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard) && IsDebitPayment))
                    {
                        paymentBody.isSelectedCloverConnectDebitCreditWithoutConvenienceFees = true;
                    }

                    // The server's reply arrives in StartCloverConnectPaymentEventRaised.
                    InitiatePaymentBeforeComplete(paymentBody, StartCloverConnectPaymentEventRaised);
                }
                else if (Amount != null && Amount > 0)
                {
                    HandleResponseMessage("Amount cannot be greater than pending amount.");
                }
                else
                {
                    MessageBox.Show("Please Enter Amount");
                }
            }
        }

        private void MessageFromCloverConnectEventRaised(Object response, EventArgs args)
        {
            ResponseMessage = response.ToString();
        }



        /// <summary>
        /// A failed reply or one without a record ends the payment without charging the terminal.
        /// </summary>
        private void StartCloverConnectPaymentEventRaised(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse is not null && paymentResponse.Status == 1 && paymentResponse.Record is not null)
            {
                if (BeforeAddCC != null)
                {
                    // Listeners are told the terminal step is starting; TotalAmount does not yet
                    // include this payment.
                    BeforeAddCC(TotalAmount, null);
                }
                UpdatePaymentDetailsOnPOS(paymentResponse);
                // The terminal is charged with the server's convenience fee added. For example,
                // 20.00 plus a fee of 0.60 sends amount "20.60", while
                // CreditCardChargeWithoutConvenience keeps 20.00 for recording.
                CreditCardChargeWithoutConvenience = paymentResponse.Record.Amount;

                CreditCardChargeWithConvenience = CreditCardChargeWithoutConvenience + paymentResponse.Record.CreditCardConvenienceFee;

                // The server's transaction key is sent as both the external payment ID and the
                // transaction key.
                var cloverConnectAuthRequest = new CloverConnectAuthRequest()
                {
                    externalPaymentId = paymentResponse.Record.TransactionKey,
                    TransactionKey = paymentResponse.Record.TransactionKey,
                    final = false,
                    capture = true,
                    deviceOptions = new deviceOptions()
                    {
                        cardNotPresent = true,
                        cardEntryMethods = CloverConnectPaymentHandler.cardEntryMethods
                    },
                    amount = CreditCardChargeWithConvenience.ToString()
                };
                var cloverConnectDataAccess = new CloverConnectDataAccess();
                // EndPayment is left to these two callbacks, so the payment stays in progress
                // until one of them runs.
                cloverConnectDataAccess.AuthMachine(cloverConnectAuthRequest, CloverConnectPaymentCompleteEvent, CloverConnectPaymentErrorEvent);

            }
            else
            {
                MessageFromCloverConnectEventRaised(paymentResponse?.Message ?? "Unknown error occurred", null);
                EndPayment();
            }
        }

        private void CloverConnectPaymentCompleteEvent(CloverConnectResponsecustom paymentResponse)
        {
            // Divisor for the terminal's tip value; a tipAmount of "250" becomes 2.5.
            Decimal cardConnect_cap = 100;

            try
            {
                if (paymentResponse != null)
                {
                    var amountPaid = CreditCardChargeWithoutConvenience;
                    // The result is compared to MachineSuccess ignoring case; a match gives
                    // "success", any other result gives "failed".
                    string status = paymentResponse?.paymentResponse?.payment?.result?.ToLower() == CLoverTransactionStatus.MachineSuccess?.ToLower() ? "success" : "failed";

                    string CardholderName = "";

                    if (paymentResponse?.paymentResponse?.payment?.cardTransaction != null)
                    {
                        CardholderName = paymentResponse?.paymentResponse?.payment?.cardTransaction?.cardholderName;
                    }
                    else
                    {
                        CardholderName = paymentResponse?.paymentResponse?.payment?.cardTransaction?.cardholderName;
                    }

                    // Defaults to card present; only a manual PIN-pad entry is marked
                    // card-not-present.
                    String cardPresentType = CloverConnectCardPresentTypes.CP;

                    if (paymentResponse?.paymentResponse?.payment?.cardTransaction?.entryType == "PINPAD_MANUAL_ENTRY")
                    {
                        cardPresentType = CloverConnectCardPresentTypes.CNP;
                    }


                    Decimal? tipAmount = null;

                    // A tip that does not parse as a decimal stays null, and only a positive tip
                    // is scaled.
                    if (Decimal.TryParse(paymentResponse?.paymentResponse?.payment?.tipAmount, out _))
                    {
                        tipAmount = Convert.ToDecimal(paymentResponse?.paymentResponse?.payment?.tipAmount);
                    }

                    if (tipAmount > 0)
                    {
                        tipAmount = tipAmount / cardConnect_cap;
                    }

                    var cloverConnectPayment = new CloverConnectPaymentResponse
                    {
                        CloverConnectSTIN = "CloverConnectToken:" + (paymentResponse?.paymentResponse?.payment?.cardTransaction?.token),
                        CloverConnectJsonResponse = JsonConvert.SerializeObject(paymentResponse?.paymentResponse),
                        CloverConnectApprovalCode = paymentResponse?.paymentResponse?.payment?.cardTransaction?.authCode,
                        CloverConnectRetref = paymentResponse?.paymentResponse?.payment?.cardTransaction?.referenceId,
                        CardType = CloverConnectPaymentHandler.GetCardBrand(paymentResponse?.paymentResponse?.payment?.cardTransaction?.cardType),
                        CardholderName = CardholderName,
                        PaymentStatus = status,
                        AmountPaid = amountPaid,
                        CardPresentType = cardPresentType,
                        tipAmount = tipAmount
                    };

                    TotalTipApplied = tipAmount;

                    // amountPaid excludes the convenience fee. TotalTipApplied is set before this
                    // call because CloverPaymentCompleteEventRaised reads it and then clears it.
                    var paymentBody = SetPaymentMethodsAfterComplete(cloverConnectPayment, amountPaid, status, PaymentMethodEnum.CloverConnectPayment, null,null, CloverConnectAccount);
                    UpdatePaymentAfterComplete(paymentBody, CloverPaymentCompleteEventRaised);

                    if (paymentResponse != null)
                    {
                        if (paymentResponse?.paymentResponse?.payment?.result?.ToLower() == CLoverTransactionStatus.MachineSuccess?.ToLower())
                        {
                            // The entry is built and added to CardConnectResponseCollection on the
                            // UI thread. Invoke waits for it to finish, so the Sum below sees the
                            // new entry.
                            Application.Current.Dispatcher.Invoke((Action)(() =>
                            {
                                if (PendingPayment == null)
                                {
                                    PendingPayment = new PaymentByCardConnect();
                                    // FullName is set only when PendingPayment is created here; an
                                    // existing PendingPayment keeps its PaymentId and takes its
                                    // name from PaymentByCard as it stands.
                                    PaymentByCard.FullName = CardholderName;
                                    PendingPayment.PaymentId = paymentBody.PaymentMethodID;
                                }
                                PendingPayment.OrderId = POSOrder.ID;
                                PendingPayment.Amount = paymentBody.Amount;
                                PendingPayment.Name = PaymentByCard.FullName;
                                PendingPayment.CardType = paymentBody.CardType;
                                PendingPayment.CardConnectApprovalCode = paymentBody.CloverConnectApprovalCode;
                                PendingPayment.CardConnectJsonResponse = paymentBody.CloverConnectJsonResponse;
                                PendingPayment.CardConnectSTIN = paymentBody.CloverConnectSTIN;
                                PendingPayment.CardConnectReferenceNumber = paymentBody.CloverConnectRetref;
                                PendingPayment.PaymentType = paymentBody.PaymentType.ToString();
                                CardConnectResponseCollection.Add(PendingPayment);
                            }));

                            // TotalAmount is recomputed from every recorded card payment; for
                            // example, an earlier 30.00 plus this 20.00 gives 50.00.
                            TotalAmount = CardConnectResponseCollection.Sum(x => x.Amount);
                            Amount = 0;
                            if (AfterAddCC != null)
                            {
                                AfterAddCC(TotalAmount, null);
                            }

                            // The card fields and the pending entry are reset so the next split
                            // payment starts empty.
                            PaymentByCard = new CardInfoViewModel();
                            PendingPayment = null;
                            LoadIframe();
                            MessageFromCloverConnectEventRaised("Transaction successful", null);
                        }
                        else
                        {
                            // A non-success terminal result ends with CancelAddCC, although it has
                            // already been sent to the server above with status "failed".
                            if (CancelAddCC != null)
                            {
                                CancelAddCC(null, null);
                            }
                            MessageFromCloverConnectEventRaised(paymentResponse?.Message ?? "Transaction failed", null);
                        }
                    }

                }
                else
                {
                    if (CancelAddCC != null)
                    {
                        CancelAddCC(null, null);
                    }
                    MessageFromCloverConnectEventRaised("Unknown error occurred", null);
                }
            }

            catch (Exception btn)
            {
                // Any exception above cancels, clears the status text and shows the exception
                // message; the finally block still ends the payment.
                if (CancelAddCC != null)
                {
                    CancelAddCC(null, null);
                }
                MessageFromCloverConnectEventRaised((" "), null);
                MessageBox.Show(btn.Message, "Error in Transaction");
            }
            finally
            {
                EndPayment();
            }
        }


        /// <summary>
        /// Receives the server's reply to the recorded terminal payment. The POS update runs on the
        /// UI thread and is awaited before the tip-and-sign event, so listeners see the updated
        /// details.
        /// </summary>
        public async void CloverPaymentCompleteEventRaised(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse is not null && paymentResponse.Record is not null)
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdatePaymentDetailsOnPOSWithTip(paymentResponse);
                }));

                // Fires only for a record with status "success", passing the tip saved before the
                // update; the tip is cleared afterwards whatever the status.
                if (AddTipandSignAfterPayment != null && paymentResponse.Record.Status == "success")
                {
                    AddTipandSignAfterPayment(paymentResponse, TotalTipApplied);
                }
                TotalTipApplied = null;
            }
            else if (paymentResponse is not null && !String.IsNullOrEmpty(paymentResponse.Message))
            {
                MessageBox.Show(paymentResponse.Message);
            }
            // Runs on every path, including a null reply.
            EndPayment();
        }

        private void CloverConnectPaymentErrorEvent(CloverConnectResponsecustom paymentResponse)
        {
            string errorMessage = "Internal Server Error Occurred";
            // The reply's Message is used if it is non-empty, otherwise errorResponse.message,
            // otherwise the default text; a null reply gets the default.
            var outMsg = paymentResponse?.Message != "" && paymentResponse?.Message != null ?
                  paymentResponse?.Message : !String.IsNullOrEmpty(paymentResponse?.errorResponse?.message) ?
                  paymentResponse?.errorResponse.message : errorMessage;

            // Dropping PendingPayment discards any partly built entry so the next attempt starts
            // fresh.
            PendingPayment = null;
            if (CancelAddCC != null)
            {
                CancelAddCC(null, null);
            }

            ApplicationModules.Logging.ApplicationLogger.Error("CloverConnectViewModel - CloverConnectPaymentErrorEvent");
            ApplicationModules.Logging.ApplicationLogger.Error("outMsg");

            MessageFromCloverConnectEventRaised(outMsg, null);

            EndPayment();
        }
    }

    
}

/*
 * Handles paying part of an order with credit vouchers on a split-payment screen. A voucher number
 * (typed, swiped or picked in a search window) and an amount are checked against the pending
 * amount and then sent to the server's availability check. If the voucher covers the amount, a
 * payment is opened, then completed once the server answers, and added as a row to Amounts.
 * Deleting a row reports that payment as failed and subtracts it from the running total.
 * BeginPayment starts each attempt, EndPayment closes the paths that finish it, and AfterAdd
 * passes the new total as its sender to listeners.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.DataAccessHelper;
using POSApp.DialogWindows;
using POSApp.Handler;
using POSApp.ViewModels.Payment;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.SplitPayment
{
    public class VoucherViewModel : PaymentBaseViewModel, IPaymentInterface
    {
        /// <summary>
        /// Bound to the add button; it starts a voucher payment through InitiateVoucherPayment.
        /// </summary>
        public ICommand AddCashCommand { get; set; }
        /// <summary>
        /// Takes the SplitPaymentByVoucher row as its command parameter; any other parameter type
        /// is ignored by OnDeleteVoucher.
        /// </summary>
        public ICommand DeleteCashCommand { get; set; }
        public ICommand SearchVoucherCommand { get; set; }
        /// <summary>
        /// Raised with the new TotalAmount passed as the sender and null event args, after a row is
        /// added or removed.
        /// </summary>
        public event EventHandler AfterAdd;
        public event EventHandler InitiatePayment;
        /// <summary>
        /// Raised with true as the sender before the search window opens and with false after it
        /// closes.
        /// </summary>
        public event EventHandler SearchVoucherEvent;

        private ObservableCollection<SplitPaymentByVoucher> amounts;
        /// <summary>
        /// Stays null until the first row is added; after that each add recomputes it as the sum of
        /// Amounts.
        /// </summary>
        private decimal? totalAmount = null;

        private decimal? amount;
        private string voucherNo;
        private string voucherId;
        private string errorMessage;
        /// <summary>
        /// Voucher chosen from a search or a single lookup match; AvailabilityEventRaised clears it
        /// at its end, so the next attempt looks the number up again unless a voucher is picked.
        /// </summary>
        private POSApp.Data.DataModels.Voucher selectedVoucher;
        private POSApp.Data.DataModels.POSOrder pOSOrder;

        public decimal? Amt
        {
            get { return amount; }
            set
            {
                amount = value;
                RaisePropertyChanged("Amt");
            }
        }
        public POSApp.Data.DataModels.Voucher SelectedVoucher
        {
            get { return selectedVoucher; }
            set
            {
                selectedVoucher = value;
                RaisePropertyChanged("SelectedVoucher");
            }
        }
        public string VoucherNo
        {
            get { return voucherNo; }
            set
            {
                voucherNo = value;
                RaisePropertyChanged("VoucherNo");
            }
        }
        public string VoucherId
        {
            get { return voucherId; }
            set
            {
                voucherId = value;
                RaisePropertyChanged("VoucherId");
            }
        }
        public POSApp.Data.DataModels.POSOrder POSOrder
        {
            get { return pOSOrder; }
            set
            {
                pOSOrder = value;
                RaisePropertyChanged("POSOrder");
            }
        }
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        public ObservableCollection<SplitPaymentByVoucher> Amounts
        {
            get
            {
                return amounts;
            }
            set
            {
                amounts = value;
                RaisePropertyChanged("Amounts");
            }
        }
        public decimal? TotalAmount
        {
            get { return totalAmount; }
            set
            {
                totalAmount = value;
                RaisePropertyChanged("TotalAmount");
            }
        }
        /// <summary>
        /// Upper bound for Amt, set by the owner of this view model. The checks against it are
        /// lifted nullable comparisons, so when either value is null, Amt &lt;= TotalPendingAmount
        /// is false and the attempt is refused or skipped.
        /// </summary>
        public decimal? TotalPendingAmount { get; set; }
        /// <summary>
        /// Starts with an empty list and wires the three commands; the delete command is generic so
        /// the clicked row can be passed in.
        /// </summary>
        public VoucherViewModel()
        {
            Amounts = new ObservableCollection<SplitPaymentByVoucher>();
            AddCashCommand = new DelegateCommand(InitiateVoucherPayment);
            DeleteCashCommand = new DelegateCommand<object>(OnDeleteVoucher);
            SearchVoucherCommand = new DelegateCommand(InitiateSearch);
        }

        /// <summary>
        /// Reverses one applied voucher row. It starts an attempt, reports the row's payment as
        /// Failed to the server, then removes the row locally and announces the new total.
        /// </summary>
        private void OnDeleteVoucher(object obj)
        {


            var item = obj as SplitPaymentByVoucher;
            if (PaymentReady && item != null)
            {
                BeginPayment();
                // Loads the stored payment details for the row's PaymentId, so the following
                // request refers to that payment.
                PaymentDetails = GetPaymentDetailsForId(item.PaymentId);
                // The row's full amount is sent with a Failed status for the same credit voucher
                // payment method, together with the row's voucher identifiers.
                var paymentRequestBody = SetPaymentMethodsAfterComplete(amount: item.Amount.Value, status: CommonConstants.PaymentMethodStatus.Failed, paymentMethod: PaymentMethodEnum.CreditVoucherPayment);
                paymentRequestBody.VoucherNumber = item.VoucherNumber;
                paymentRequestBody.CreditVoucherId =Convert.ToInt64(item.CreditVoucherId);
                paymentRequestBody.ClubVoucherNumber =item.ClubVoucherNumber;
                UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);
                // The row is removed and the total lowered straight away, without waiting for the
                // server's reply. For example, a total of 80 with a 30 row deleted leaves 50.
                Amounts.Remove(item);
                TotalAmount = TotalAmount - item.Amount;

                if (AfterAdd != null)
                {
                    AfterAdd(TotalAmount, null);
                }
            }
        }

        /// <summary>
        /// Entry point from the add command. With an amount and voucher number present and the
        /// amount within the pending amount, it goes straight to the availability check when a
        /// voucher was already picked; otherwise it looks the number up first.
        /// </summary>
        public void InitiateVoucherPayment()
        {
            if (PaymentReady)
            {
                BeginPayment();
                if (Amt != null && !string.IsNullOrEmpty(VoucherNo))
                {
                    // For example, with 40 pending an amount of 40 passes and 40.01 is refused.
                    if (Amt <= TotalPendingAmount)
                    {
                        if (SelectedVoucher != null)
                        {
                            ValidateAmountWithSelectedVoucher();
                        }
                        else
                        {
                            SearchWithVoucherNumberAndInititatePayment();
                        }
                    }
                    else
                    {
                        ErrorMessage = string.Empty;
                        HandleResponseMessage("Amount cannot be greater than pending amount.", paymentResponse: null);
                        EndPayment();
                    }
                }
                else
                {
                    // Missing input clears both fields so the user starts over.
                    MessageBox.Show("Please enter all details", "Warning", MessageBoxButton.OK);
                    VoucherNo = null;
                    Amt = null;
                    EndPayment();
                }
            }
        }
        /// <summary>
        /// Repeats the input checks because it is also reached from the search window and the
        /// lookup callback, not only from InitiateVoucherPayment. The result of the check arrives
        /// in AvailabilityEventRaised.
        /// </summary>
        public void ValidateAmountWithSelectedVoucher()
        {
            if (Amt != null && !string.IsNullOrEmpty(VoucherNo) && selectedVoucher != null)
            {
                if (Amt <= TotalPendingAmount)
                {
                    // Without a selected course there is no club id to send, so it stops here.
                    var clubRecord = ApplicationData.Instance.SelectedCourse;
                    if (clubRecord == null)
                    {
                        return;
                    }
                    OrderDataAccess oda = new OrderDataAccess();
                    long clubId = clubRecord.Club.ClubId;

                    Dictionary<string, object> postBody = new Dictionary<string, object>();
                    postBody.Add("clubId", clubId);
                    postBody.Add("voucherNumber", this.VoucherNo);
                    postBody.Add("amount", this.Amt);
                    postBody.Add("voucherId", this.selectedVoucher.Id);
                    // Sends club id, voucher number, amount and voucher id to the credit voucher
                    // availability endpoint; the reply goes to AvailabilityEventRaised.
                    oda.CheckPaymentAvalibilty(RestConfig.CreditVoucherCheckAvailability, postBody, AvailabilityEventRaised);
                }
                else
                {
                    ErrorMessage = string.Empty;
                    HandleResponseMessage("Amount cannot be greater than pending amount.", paymentResponse: null);
                    EndPayment();
                }
            }
            else
            {
                MessageBox.Show("Please enter all details", "Warning", MessageBoxButton.OK);
                VoucherNo = null;
                Amt = null;
                EndPayment();
            }

        }

        /// <summary>
        /// Looks the typed number up among the club's credit vouchers and continues on its own only
        /// when exactly one match comes back.
        /// </summary>
        private void SearchWithVoucherNumberAndInititatePayment()
        {
            if (string.IsNullOrWhiteSpace(VoucherNo))
            {
                MessageBox.Show("Please Enter Valid Voucher Number");
                return; //Nothing Entered;
            }
            // The response handler runs outside the UI thread, so the work that touches bound
            // properties or shows alerts is sent to the dispatcher.
            POSDataAccess.GetCreditVoucherListData((VoucherNo, ApplicationData.Instance.SelectedCourse.Club.ClubId, 1, 10), (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var voucherResponse = JsonConvert.DeserializeObject<CreditVoucherResponseBody>(xx.Content);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Zero matches end the attempt. One match becomes SelectedVoucher and goes
                        // to the availability check. Several matches end the attempt and open the
                        // search window so the user can pick one.
                        if (voucherResponse.Record.Count() == 0)
                        {
                            AlertManager.ShowAlert("Voucher Not found");
                            EndPayment();
                        }

                        if (voucherResponse.Record.Count() == 1)
                        {
                            SelectedVoucher = voucherResponse.Record.FirstOrDefault();
                            ValidateAmountWithSelectedVoucher();
                        }

                        if (voucherResponse.Record.Count() > 1)
                        {
                            AlertManager.ShowAlert("Multiple Vouchers match criteria. Please select one.");
                            EndPayment();
                            InitiateSearch();
                        }
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    EndPayment();

                }
            });
        }

        /// <summary>
        /// Makes the same checks and availability request as ValidateAmountWithSelectedVoucher, but
        /// uses the voucher passed in instead of SelectedVoucher and starts the attempt itself with
        /// BeginPayment.
        /// </summary>
        public void InitiatePaymentWithPreSelectedVoucher(CreditVoucher voucher)
        {
            if (PaymentReady)
            {
                BeginPayment();
                if (Amt != null && !string.IsNullOrEmpty(VoucherNo) && voucher !=null )
                {
                    if (Amt <= TotalPendingAmount)
                    {
                        var clubRecord = ApplicationData.Instance.SelectedCourse;
                        if (clubRecord == null)
                        {
                            return;
                        }
                        OrderDataAccess oda = new OrderDataAccess();
                        long clubId = clubRecord.Club.ClubId;

                        Dictionary<string, object> postBody = new Dictionary<string, object>();
                        postBody.Add("clubId", clubId);
                        postBody.Add("voucherNumber", this.VoucherNo);
                        postBody.Add("amount", this.Amt);
                        postBody.Add("voucherId", voucher.Id);
                        oda.CheckPaymentAvalibilty(RestConfig.CreditVoucherCheckAvailability, postBody, AvailabilityEventRaised);
                    }
                    else
                    {
                        ErrorMessage = string.Empty;
                        HandleResponseMessage("Amount cannot be greater than pending amount.", paymentResponse: null);
                        EndPayment();
                    }
                }
                else
                {
                    MessageBox.Show("Please enter all details", "Warning", MessageBoxButton.OK);
                    VoucherNo = null;
                    Amt = null;
                    EndPayment();
                }
            }
        }

        /// <summary>
        /// Handles the server's reply to the payment opened in AvailabilityEventRaised. With a
        /// record and an amount, it updates the local payment details and at once reports the
        /// payment complete as Success. It then adds the row on the UI thread.
        /// </summary>
        private void StartPaymentEventRaised(OrderPaymentResponseBody paymentRespone)
        {
            if (paymentRespone != null && paymentRespone.Record != null)
            {
                if (Amt != null)
                {
                    UpdatePaymentDetailsOnPOS(paymentResponse: paymentRespone);
                    SplitPaymentByVoucher obj = new SplitPaymentByVoucher
                    {
                        Amount = Amt,
                        VoucherNumber = VoucherNo,
                        CreditVoucherId= VoucherId,
                        PaymentId = paymentRespone.Record.Id
                    };
                    // obj carries the voucher number, voucher id and server payment id into the
                    // completion request.
                    var paymentRequestBody = SetPaymentMethodsAfterComplete(split: obj, amount: (decimal)Amt, status: CommonConstants.PaymentMethodStatus.Success, paymentMethod: PaymentMethodEnum.CreditVoucherPayment);
                    UpdatePaymentAfterComplete(paymentRequestBody, PaymentCompleteEventRaised);
                    
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Amounts.Add(new SplitPaymentByVoucher { Amount = Amt, VoucherNumber = VoucherNo , CreditVoucherId= VoucherId, PaymentId = paymentRespone.Record.Id });
                        // The total is recomputed from all rows rather than incremented, so it
                        // always matches the list; for example, rows of 20 and 15 give 35.
                        TotalAmount = Amounts.Sum(a => a.Amount);
                        // Inputs are cleared inside the same dispatched action, after the new row
                        // has read Amt and VoucherNo.
                        VoucherNo = null;
                        Amt = null;
                        if (AfterAdd != null)
                        {
                            AfterAdd(TotalAmount, null);
                        }
                    }));
                }
                else
                {
                    EndPayment();
                }
            }
            else if (paymentRespone != null && !string.IsNullOrEmpty(paymentRespone.Message))
            {
                // A reply without a record but with a message shows the server's text before
                // ending the attempt.
                MessageBox.Show(paymentRespone.Message);
                EndPayment();
            }
            else
            {
                EndPayment();
            }
        }

        /// <summary>
        /// Fills VoucherNo from a swiped card without starting a payment. Track 2 is tried first:
        /// it keeps the part before '=' and drops leading spaces and ';', so ';1234=5678?' gives
        /// '1234'. Otherwise masked track 1 keeps the part before '^' without '%B', so
        /// '%B1234^NAME' gives '1234'. If neither is usable, VoucherNo becomes empty.
        /// </summary>
        public void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            var data = sender as SwipeCardData;
            string voucherIdf = "";
            if (data.IsHIDSwipeUsable())
            {
                voucherIdf = data.Track2.Split('=')[0];
                voucherIdf = voucherIdf.TrimStart();
                voucherIdf = voucherIdf.Replace(";", "");
            }
            else if (data.IsHIDSwipeUsableMasked())
            {
                voucherIdf = data.Track1Masked.Split('^')[0];
                voucherIdf = voucherIdf.TrimStart();
                voucherIdf = voucherIdf.Replace("%B", "");
            }
            VoucherNo = voucherIdf;
        }

        /// <summary>
        /// Decides what to do with the availability reply. With one voucher in the list, its
        /// balance is compared with the requested amount. With several, the user is asked to
        /// search. With no list, the record's own balance is used. SelectedVoucher is cleared at
        /// the end.
        /// </summary>
        private void AvailabilityEventRaised(CreditVoucherAvailabilityResponse creditVoucherAvailabilityResponse)
        {
            if (creditVoucherAvailabilityResponse?.Record != null)
            {
                if (Amt != null)
                {
                    if (creditVoucherAvailabilityResponse.Record.creditVouchers != null && creditVoucherAvailabilityResponse.Record.creditVouchers.Count == 1)
                    {
                        decimal balanceAmt = Convert.ToDecimal(creditVoucherAvailabilityResponse.Record.creditVouchers.FirstOrDefault().VoucherBalance);
                        // A short balance lowers Amt to it and tells the user, but no payment
                        // starts; a new attempt then requests the lowered amount. For example,
                        // asking 50 from a balance of 30 sets Amt to 30.
                        if (balanceAmt < Amt)
                        {
                            Amt = balanceAmt;
                            this.ErrorMessage = "Voucher balance is insufficient";
                            this.ErrorMessage = this.ErrorMessage + ". A maximum amount of $" + balanceAmt.ToString() + " can be charged";
                        }
                        else
                        {
                            // Voucher number and id are taken from the server's record, so the
                            // later row and completion request use those values.
                            POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();

                            VoucherNo = creditVoucherAvailabilityResponse.Record.creditVouchers.FirstOrDefault().VoucherNumber;
                            VoucherId = creditVoucherAvailabilityResponse.Record.creditVouchers.FirstOrDefault().Id.ToString();
                            var paymentRequestBody = SetPaymentMethodsBeforeComplete(paymentMethod: PaymentMethodEnum.CreditVoucherPayment, amount: (decimal)Amt);
                            paymentRequestBody.CreditVoucherId = creditVoucherAvailabilityResponse.Record.creditVouchers.FirstOrDefault().Id;
                            // Opens the payment before completion; StartPaymentEventRaised
                            // finishes it when the reply arrives.
                            InitiatePaymentBeforeComplete(paymentRequestBody, StartPaymentEventRaised);
                            ErrorMessage = string.Empty;
                        }
                        EndPayment();
                    }
                    else if (creditVoucherAvailabilityResponse.Record.creditVouchers != null && creditVoucherAvailabilityResponse.Record.creditVouchers.Count > 1)
                    {
                        try
                        {
                            // Invoke waits until the message box is closed on the UI thread; if
                            // dispatching throws, the attempt is still ended.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                MessageBox.Show("More than one voucher found. Please use search to select one voucher", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                EndPayment();
                            });
                        }
                        catch (Exception ex)
                        {
                            EndPayment();
                        }
                    }
                    else
                    {

                        // Used when no voucher list came back. A positive balance no higher than
                        // Amt caps Amt at that balance and shows the server's message; for
                        // example, 25 against 40 sets Amt to 25. Anything else, including a zero
                        // balance, clears the inputs.
                        if (creditVoucherAvailabilityResponse.Record.VoucherBalance > 0 && creditVoucherAvailabilityResponse.Record.VoucherBalance <= Amt)
                        {
                            Amt = creditVoucherAvailabilityResponse.Record.VoucherBalance;
                            this.ErrorMessage = creditVoucherAvailabilityResponse.Message;
                            this.ErrorMessage = this.ErrorMessage + ". A maximum amount of $" + creditVoucherAvailabilityResponse.Record.VoucherBalance.ToString() + " can be charged";
                        }
                        else
                        {
                            VoucherNo = null;
                            Amt = null;
                            this.ErrorMessage = creditVoucherAvailabilityResponse.Message;
                        }
                        EndPayment();

                    }

                }
                else
                {
                    // With no amount to charge, only the server's message is shown.
                    ErrorMessage = creditVoucherAvailabilityResponse.Message;
                    EndPayment();
                }
            }
            else
            {
                ErrorMessage = creditVoucherAvailabilityResponse?.Message;
                EndPayment();
            }
            SelectedVoucher = null;
        }
        /// <summary>
        /// Opens the customer voucher search as a modal window, seeded with the current number. A
        /// picked voucher replaces SelectedVoucher and VoucherNo.
        /// </summary>
        private void InitiateSearch()
        {


            if (SearchVoucherEvent != null)
            {
                SearchVoucherEvent(true, null);
            }
            var window = new SearchVoucherByCustomerWindow(VoucherNo, "");
            window.ShowDialog();

            if (window != null)
            {
                if (window.SelectedVoucher != null)
                {
                    SelectedVoucher = window.SelectedVoucher;
                    VoucherNo = window.SelectedVoucher?.VoucherNumber;
                    // With Amt null this comparison is false, so picking a voucher only fills the
                    // fields and no check is sent.
                    if (Amt <= TotalPendingAmount)
                    {
                        ValidateAmountWithSelectedVoucher();
                    }
                }

                if (SearchVoucherEvent != null)
                {
                    SearchVoucherEvent(false, null);
                }
            }




        }
    }
    /// <summary>
    /// One voucher payment row in Amounts. PaymentId links it to the server payment, so
    /// OnDeleteVoucher can mark that payment failed.
    /// </summary>
    public class SplitPaymentByVoucher : ViewModelBase
    {
        private decimal? amount;
        private string voucherNumber;
        private long clubVoucherNumber;
        private string creditVoucherId;

        public decimal? Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                RaisePropertyChanged("Amount");
            }
        }
        public string VoucherNumber
        {
            get { return voucherNumber; }
            set
            {
                voucherNumber = value;
                RaisePropertyChanged("VoucherNumber");
            }
        }
        public long ClubVoucherNumber
        {
            get { return clubVoucherNumber; }
            set
            {
                clubVoucherNumber = value;
                RaisePropertyChanged("ClubVoucherNumber");
            }
        }
        /// <summary>
        /// Kept as text; OnDeleteVoucher converts it to a long for the request.
        /// </summary>
        public string CreditVoucherId
        {
            get { return creditVoucherId; }
            set
            {
                creditVoucherId = value;
                RaisePropertyChanged("CreditVoucherId");
            }
        }
        public long PaymentId { get; set; }
    }
}

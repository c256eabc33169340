/*
 * Handles membership-account portions of a split payment. Adding checks that an amount and a
 * member id are entered and that the amount fits TotalPendingAmount. It then asks the server
 * through OrderDataAccess whether the club can charge that member, and the reply comes back
 * through a callback. From AddCashCommand, AvailabilityEventRaised1 adds a row with payment id 0
 * on the UI thread. OnAddMembershipId1 instead chains AvailabilityEventRaised and
 * StartPaymentEventRaised to start and complete a server payment, then adds a row with the
 * server's payment id. Rejections and failures call EndPayment from the base class, and each added
 * or deleted row raises AfterAdd when it has listeners.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Config;
using POSApp.DataAccessHelper;
using POSApp.DialogWindows;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.RequestBody;
using POSApp.Data.DataModels.Sales;
using POSApp.ViewModels.Payment;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.SplitPayment
{
    public class MembershipIdViewModel : PaymentBaseViewModel
    {
        private ObservableCollection<SplitPaymentByMembershipId> amounts;
        private decimal? totalAmount;
        private decimal? amount;
        private string id;
        /// <summary>
        /// Amount sent with the latest availability check, kept apart from Amt, which the user can
        /// edit while the reply is pending.
        /// </summary>
        private decimal? requestedAmount;
        /// <summary>
        /// Member id sent with that same check.
        /// </summary>
        private string requestedMembershipId;

        public ICommand AddCashCommand { get; set; }

        public ICommand DeleteCashCommand { get; set; }

        /// <summary>
        /// Opens the customer picker to fill Id.
        /// </summary>
        public ICommand SearchCustomerCommand { get; set; }

        public decimal? Amt
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
                this.RaisePropertyChanged("Amt");
            }
        }
        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
                this.RaisePropertyChanged("Id");
            }
        }
        public event EventHandler AfterAdd;

        public ObservableCollection<SplitPaymentByMembershipId> Amounts
        {
            get
            {
                return this.amounts;
            }
            set
            {
                this.amounts = value;
                this.RaisePropertyChanged("Amounts");
            }
        }

        public decimal? TotalAmount
        {
            get
            {
                return this.totalAmount;
            }
            set
            {
                this.totalAmount = value;
                this.RaisePropertyChanged("TotalAmount");
            }
        }

        public decimal? TotalPendingAmount { get; set; }

        /// <summary>
        /// Also set from the constructor argument; SearchCustomer hands it to the customer dialog.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The order is read only to prefill Id here and is not kept.
        /// </summary>
        public MembershipIdViewModel(POSOrder aPOSOrder, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            this.Amounts = new ObservableCollection<SplitPaymentByMembershipId>();

            this.AddCashCommand = new DelegateCommand(new Action(this.OnAddMembershipId));
            this.DeleteCashCommand = new DelegateCommand<object>(new Action<object>(this.OnDeleteMembershipId));
            this.SearchCustomerCommand = new DelegateCommand(SearchCustomer);

            // Prefills the member id from the order's customer only when the order has a payment
            // list with no successful "membership_id" entry. An order without a customer gets no
            // prefill.
            if (aPOSOrder.PaymentMethods2 != null && !aPOSOrder.PaymentMethods2.Any(x => x.Type == "membership_id" && x.Status == CommonConstants.PaymentMethodStatus.Success) && aPOSOrder.Customer?.MembershipId != null)
                id = aPOSOrder.Customer.MembershipId;
        }

        public void SearchCustomer()
        {
            // Both null arguments are passed as they are; ShowDialog blocks until the dialog
            // closes.
            AddSelectCustomerPopupView customerPopupView = new AddSelectCustomerPopupView(null, null, EventAggregator);
            customerPopupView.ShowDialog();
            // Id comes from the selected course member's membership, so it can end up null even
            // when a customer was chosen.
            if (customerPopupView.Customer != null)
                Id = customerPopupView.SelectedCourseMember?.CourseMemberShip?.MembershipId;
        }

        private void OnDeleteMembershipId(object obj)
        {
            // Rows of other types are ignored. A removed row's amount is subtracted from the
            // total, so 90 minus 40 gives 50, and a null on either side gives null.
            SplitPaymentByMembershipId paymentByCoupon = obj as SplitPaymentByMembershipId;
            if (paymentByCoupon != null)
            {
                this.Amounts.Remove(paymentByCoupon);
                decimal? amount1 = paymentByCoupon.Amount;
                decimal? totalAmount = TotalAmount;
                decimal? nullable1 = amount1;
                decimal? nullable2 = totalAmount.HasValue & nullable1.HasValue ? new decimal?(totalAmount.GetValueOrDefault() - nullable1.GetValueOrDefault()) : new decimal?();
                TotalAmount = nullable2;
                if (this.AfterAdd == null)
                    return;
                this.AfterAdd((object)this.TotalAmount, (EventArgs)null);
            }
        }

        /// <summary>
        /// Variant that calls BeginPayment before validating. A successful check continues to
        /// AvailabilityEventRaised, which starts a server payment instead of adding a row straight
        /// away.
        /// </summary>
        private void OnAddMembershipId1()
        {
            if (!this.PaymentReady)
                return;
            BeginPayment();
            if (this.Amt.HasValue && !string.IsNullOrEmpty(this.Id))
            {
                // A null TotalPendingAmount makes this lifted comparison false, so the entry is
                // rejected.
                if (this.Amt.Value <= TotalPendingAmount)
                {
                    Record selectedCourse = ApplicationData.Instance.SelectedCourse;
                    if (selectedCourse == null)
                        return;
                    OrderDataAccess orderDataAccess = new OrderDataAccess();
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("clubId", (object)selectedCourse.Club.ClubId);
                    parameters.Add("membershipid", (object)this.Id);
                    parameters.Add("amount", (object)this.Amt);
                    // The reply goes to AvailabilityEventRaised.
                    orderDataAccess.CheckPaymentAvalibilty(RestConfig.MembershipAbilityToChargeToMemberAccount, parameters, new Action<CreditVoucherAvailabilityResponse>(this.AvailabilityEventRaised));
                }
                else
                {
                    this.HandleResponseMessage("Amount cannot be greater than pending amount.", null);
                    EndPayment();
                    return;
                }
            }
            else
            {
                string text = "Please enter all details";
                string caption = "Warning";
                MessageBoxButton button = MessageBoxButton.OK;
                int num = (int)MessageBox.Show(text, caption, button);
                this.Amt = new decimal?();
                EndPayment();
            }
        }

        private void OnAddMembershipId()
        {
            if (!this.PaymentReady)
                return;
            if (this.Amt.HasValue && !string.IsNullOrEmpty(this.Id))
            {
                // With pending 120, an amount of 120 goes through, while 150 shows the
                // pending-amount error.
                if (this.Amt.Value <= TotalPendingAmount)
                {
                    Record selectedCourse = ApplicationData.Instance.SelectedCourse;
                    if (selectedCourse == null)
                        return;
                    // The request carries the club id of the selected course together with the
                    // member id and amount; without a selected course, no request is sent.
                    OrderDataAccess orderDataAccess = new OrderDataAccess();
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("clubId", (object)selectedCourse.Club.ClubId);
                    parameters.Add("membershipid", (object)this.Id);
                    parameters.Add("amount", (object)this.Amt);
                    // The result arrives in AvailabilityEventRaised1; the values sent here are kept
                    // so the row added matches what was checked.
                    this.requestedAmount = this.Amt;
                    this.requestedMembershipId = this.Id;
                    orderDataAccess.CheckPaymentAvalibilty(RestConfig.MembershipAbilityToChargeToMemberAccount, parameters, new Action<CreditVoucherAvailabilityResponse>(this.AvailabilityEventRaised1));
                }
                else
                {
                    this.HandleResponseMessage("Amount cannot be greater than pending amount.", null);
                    EndPayment();
                }
            }
            else
            {
                string text = "Please enter all details";
                string caption = "Warning";
                MessageBoxButton button = MessageBoxButton.OK;
                int num = (int)MessageBox.Show(text, caption, button);
                // Unlike OnAddMembershipId1, both Id and Amt are cleared here.
                this.Id = (string)null;
                this.Amt = new decimal?();
                EndPayment();
            }
        }

        /// <summary>
        /// Callback of InitiatePaymentBeforeComplete. A reply with a record marks the payment
        /// successful on the server through UpdatePaymentAfterComplete, whose result goes to
        /// PaymentCompleteEventRaised, and then adds the row on the UI thread with the server's
        /// payment id. A reply without a record shows its message, if any, and ends the payment.
        /// </summary>
        private void StartPaymentEventRaised(OrderPaymentResponseBody paymentResponse)
        {
            if (paymentResponse != null && paymentResponse.Record != null)
            {
                // Amt may have been cleared since the check was sent; with no amount there is
                // nothing to record.
                if (!Amt.HasValue)
                {
                    EndPayment();
                    return;
                }

                UpdatePaymentDetailsOnPOS(paymentResponse);
                SplitPaymentByMembershipId next = new SplitPaymentByMembershipId();
                next.Amount = this.Amt;
                next.MembershipId = this.Id;
                next.PaymentId = paymentResponse.Record.Id;
                Record selectedCourse = ApplicationData.Instance.SelectedCourse;
                if (selectedCourse == null)
                    return;
                // The row built above, carrying the server's payment id, is handed to the
                // completion request along with the amount and the success status.
                PaymentRequestBody paymentMethodsAfterComplete = this.SetPaymentMethodsAfterComplete((object)next, this.Amt.Value, CommonConstants.PaymentMethodStatus.Success, PaymentMethodEnum.MembershipPayment, null, null, null, null);
                paymentMethodsAfterComplete.CourseID = selectedCourse.Club.ClubId;
                this.UpdatePaymentAfterComplete(paymentMethodsAfterComplete, new Action<OrderPaymentResponseBody>(this.PaymentCompleteEventRaised));
                // Amt and Id are read when the queued action runs, not when it is queued, and are
                // cleared inside it after the row is added.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Amounts.Add(new SplitPaymentByMembershipId()
                    {
                        Amount = Amt,
                        MembershipId = Id,
                        PaymentId = paymentResponse.Record.Id
                    });
                    TotalAmount = Amounts.Sum<SplitPaymentByMembershipId>((Func<SplitPaymentByMembershipId, decimal?>)(a => a.Amount));
                    Id = (string)null;
                    this.Amt = new decimal?();
                    if (AfterAdd != null)
                        AfterAdd((object)TotalAmount, (EventArgs)null);

                }));
            }
            else
            {
                if (paymentResponse != null && !string.IsNullOrEmpty(paymentResponse.Message))
                    MessageBox.Show(paymentResponse.Message);
                EndPayment();
            }
        }
        /// <summary>
        /// Callback of the check sent by OnAddMembershipId1. Status 1 with Availabilty true means
        /// the charge is allowed: a membership payment for Amt with the member id is started,
        /// replying to StartPaymentEventRaised. Otherwise Id and Amt are cleared and the server's
        /// message is shown. A null reply or a missing Amt just ends the payment.
        /// </summary>
        private void AvailabilityEventRaised(CreditVoucherAvailabilityResponse membershipAvailabilityResponse)
        {
            if (membershipAvailabilityResponse != null)
            {
                decimal? amt = this.Amt;
                if (amt.HasValue)
                {
                    if (membershipAvailabilityResponse.Status == 1 && membershipAvailabilityResponse.Record.Availabilty)
                    {
                        // POSOrder is replaced with the order from ApplicationData before the
                        // request body is built.
                        this.POSOrder = ApplicationData.Instance.GetPosOrderFromIndex();
                        PaymentMethodEnum paymentMethod = PaymentMethodEnum.MembershipPayment;
                        amt = this.Amt;
                        PaymentRequestBody paymentMethodsBeforeComplete = this.SetPaymentMethodsBeforeComplete(paymentMethod, amt.Value, null);
                        paymentMethodsBeforeComplete.MemberShipID = this.Id;
                        this.InitiatePaymentBeforeComplete(paymentMethodsBeforeComplete, new Action<OrderPaymentResponseBody>(this.StartPaymentEventRaised));
                        return;
                    }
                    else
                    {
                        this.Id = (string)null;
                        amt = new decimal?();
                        this.Amt = amt;
                        int num = (int)MessageBox.Show(membershipAvailabilityResponse.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        EndPayment();
                        return;
                    }
                }
            }
            EndPayment();
        }
        /// <summary>
        /// Callback of the check sent by OnAddMembershipId. It still requires the current Amt to
        /// have a value, but the row it adds uses the amount and id stored when the check was sent.
        /// The row gets payment id 0 because no server payment is made here. A denial clears the
        /// entries and shows the server's message.
        /// </summary>
        private void AvailabilityEventRaised1(CreditVoucherAvailabilityResponse membershipAvailabilityResponse)
        {
            if (membershipAvailabilityResponse != null)
            {
                decimal? amt = this.Amt;
                if (amt.HasValue)
                {
                    // Short-circuit evaluation means Record is read only when Status is 1.
                    if (membershipAvailabilityResponse.Status == 1 && membershipAvailabilityResponse.Record.Availabilty)
                    {
                        // Runs on the UI thread because the list is bound to the view. The amount
                        // and id sent with the check are used.
                        decimal? approvedAmount = this.requestedAmount;
                        string approvedMembershipId = this.requestedMembershipId;
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            Amounts.Add(new SplitPaymentByMembershipId()
                            {
                                Amount = approvedAmount,
                                MembershipId = approvedMembershipId,
                                PaymentId = 0L
                            });
                            // The total is the sum of all rows, so an earlier 30 plus this 20
                            // gives 50.
                            TotalAmount = Amounts.Sum<SplitPaymentByMembershipId>((Func<SplitPaymentByMembershipId, decimal?>)(a => a.Amount));
                            Id = (string)null;
                            this.Amt = new decimal?();
                            if (AfterAdd != null)
                                AfterAdd((object)TotalAmount, (EventArgs)null);

                        }));
                        return;
                    }
                    else
                    {
                        this.Id = (string)null;
                        amt = new decimal?();
                        this.Amt = amt;
                        int num = (int)MessageBox.Show(membershipAvailabilityResponse.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        EndPayment();
                        return;
                    }
                }
            }
            EndPayment();
        }
    }
    /// <summary>
    /// Row for one membership charge; PaymentId is the server's id on the StartPaymentEventRaised
    /// path and 0 on the AvailabilityEventRaised1 path.
    /// </summary>
    public class SplitPaymentByMembershipId : ViewModelBase
    {
        private decimal? amount;
        private string membershipId;

        public decimal? Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                RaisePropertyChanged("Amount");
            }
        }
        public string MembershipId
        {
            get
            {
                return this.membershipId;
            }
            set
            {
                this.membershipId = value;
                this.RaisePropertyChanged("MembershipId");
            }
        }
        public long PaymentId { get; set; }

    }
}

/*
 * A view model for a dialog that collects a signature and a tip for the card payments of one
 * order. The constructor takes the order detail and the payments already applied. It keeps the
 * order's other payments, prepares payment methods from a JSON deep copy of the order, and builds
 * tip suggestions from the current terminal location. Several flags feed computed Enable*
 * properties, and every flag setter re-raises those names so bound controls re-evaluate.
 * GetOrderDetails2 fetches the order again and applies its payment methods on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using System.Windows;
using POSApp.Data.DataModels.Sales;
using POSApp.DialogWindows;
using System.ComponentModel.Composition;
using POSApp.Data.Repository;
using System.Configuration;
using POSApp.Data.DataModels.Settings;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using RestSharp;
using System.Net;

namespace POSApp.ViewModels
{
    [Export(typeof(AddSignitureWithTipViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class AddSignitureWithTipViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor assigns all four commands; AddTipCommand and SaveSignatureCommand both
        /// run AddSignatureAndTip.
        /// </summary>
        public ICommand AddTipCommand { get; set; }
        public ICommand ChangeTipCommand { get; set; }
        public ICommand FinalizeCommand { get; set; }
        public ICommand SaveSignatureCommand { get; set; }
        /// <summary>
        /// Built in the constructor from initialOrderDetail through UpdateWithResponse.
        /// </summary>
        private POSOrder customerOrder;
        private OriginalPaymentMethods originalPaymentMethods;
        public CustomerOrder TipOrder { get { return GetPropertyValue<CustomerOrder>(); } set { SetPropertyValue(value); } }

        public bool? _ShouldSignAndTipOnSinglePayment;
        /// <summary>
        /// EnablePaymentMethodSelection treats null as false and returns false only when this is
        /// true.
        /// </summary>
        public bool? ShouldSignAndTipOnSinglePayment
        {
            get
            {
                return _ShouldSignAndTipOnSinglePayment;
            }
            set
            {
                _ShouldSignAndTipOnSinglePayment = value;
                RaisePropertyChanged("ShouldTipOnSinglePayment");
            }
        }

        public bool? _FinalizePaymentswhileCapturing;
        /// <summary>
        /// When true, EnableTipUI returns false; null counts as false there.
        /// </summary>
        public bool? FinalizePaymentswhileCapturing
        {
            get
            {
                return _FinalizePaymentswhileCapturing;
            }
            set
            {
                _FinalizePaymentswhileCapturing = value;
                // The Enable* properties are computed getters with no storage, so each one must be
                // raised here. Without it, bound controls keep their previous enabled state after
                // this flag changes.
                RaisePropertyChanged(nameof(FinalizePaymentswhileCapturing));
                RaisePropertyChanged(nameof(SignAndTipIsProcessingOnExternalMachine));
                RaisePropertyChanged(nameof(EnableSubmitButton));
                RaisePropertyChanged(nameof(EnableChangeTipButton));
                RaisePropertyChanged(nameof(EnableTipAndSignUI));
                RaisePropertyChanged(nameof(EnableTipUI));
                RaisePropertyChanged(nameof(EnablePaymentMethodSelection));
                RaisePropertyChanged(nameof(EnableFinalSaveButton));
            }
        }

        /// <summary>
        /// Taken from the constructor's pPaymentMethodID together with
        /// ShouldSignAndTipOnSinglePayment.
        /// </summary>
        public long? SignAndTipOnSinglePaymentMethodID;

        public bool _IsAddEnable;
        /// <summary>
        /// The constructor sets this and IsSaveEnable to true. All six Enable* getters need both to
        /// be true, so clearing either one disables every dependent control.
        /// </summary>
        public bool IsAddEnable
        {
            get
            {
                return _IsAddEnable;
            }
            set
            {
                _IsAddEnable = value;
                RaisePropertyChanged(nameof(IsAddEnable));
                RaisePropertyChanged(nameof(EnableSubmitButton));
                RaisePropertyChanged(nameof(EnableChangeTipButton));
                RaisePropertyChanged(nameof(EnableTipAndSignUI));
                RaisePropertyChanged(nameof(EnableTipUI));
                RaisePropertyChanged(nameof(EnablePaymentMethodSelection));
                RaisePropertyChanged(nameof(EnableFinalSaveButton));
            }
        }

        public bool _IsSaveEnable;
        public bool IsSaveEnable
        {
            get
            {
                return _IsSaveEnable;
            }
            set
            {
                _IsSaveEnable = value;
                RaisePropertyChanged(nameof(IsSaveEnable));
                RaisePropertyChanged(nameof(EnableSubmitButton));
                RaisePropertyChanged(nameof(EnableChangeTipButton));
                RaisePropertyChanged(nameof(EnableTipAndSignUI));
                RaisePropertyChanged(nameof(EnableTipUI));
                RaisePropertyChanged(nameof(EnablePaymentMethodSelection));
                RaisePropertyChanged(nameof(EnableFinalSaveButton));
            }
        }


        public bool _ShouldSignAndTipExternalMachine;
        /// <summary>
        /// True selects external-machine mode. It disables Submit and the tip and sign UI, and lets
        /// Change Tip turn on.
        /// </summary>
        public bool ShouldSignAndTipExternalMachine
        {
            get
            {
                return _ShouldSignAndTipExternalMachine;
            }
            set
            {
                _ShouldSignAndTipExternalMachine = value;
                RaisePropertyChanged(nameof(ShouldSignAndTipExternalMachine));
                RaisePropertyChanged(nameof(EnableSubmitButton));
                RaisePropertyChanged(nameof(EnableChangeTipButton));
                RaisePropertyChanged(nameof(EnableTipAndSignUI));
                RaisePropertyChanged(nameof(EnableTipUI));
                RaisePropertyChanged(nameof(EnablePaymentMethodSelection));
                RaisePropertyChanged(nameof(EnableFinalSaveButton));
            }
        }



        private bool _SignAndTipIsProcessingOnExternalMachine;
        /// <summary>
        /// While true, it disables Change Tip, payment method selection, the tip and sign UI, the
        /// tip UI and the final save. EnableSubmitButton does not read it.
        /// </summary>
        public bool SignAndTipIsProcessingOnExternalMachine
        {
            get
            {
                return _SignAndTipIsProcessingOnExternalMachine;
            }
            set
            {
                _SignAndTipIsProcessingOnExternalMachine = value;
                RaisePropertyChanged(nameof(SignAndTipIsProcessingOnExternalMachine));
                RaisePropertyChanged(nameof(EnableSubmitButton));
                RaisePropertyChanged(nameof(EnableChangeTipButton));
                RaisePropertyChanged(nameof(EnableTipAndSignUI));
                RaisePropertyChanged(nameof(EnableTipUI));
                RaisePropertyChanged(nameof(EnablePaymentMethodSelection));
                RaisePropertyChanged(nameof(EnableFinalSaveButton));
            }
        }


        public bool _shouldPrintReceipt;
        /// <summary>
        /// Set last in the constructor from pshouldPrintReceipt.
        /// </summary>
        public bool shouldPrintReceipt
        {
            get
            {
                return _shouldPrintReceipt;
            }
            set
            {
                _shouldPrintReceipt = value;
                RaisePropertyChanged(nameof(shouldPrintReceipt));
            }
        }

        /// <summary>
        /// Example: IsAddEnable true, IsSaveEnable true and ShouldSignAndTipExternalMachine false
        /// gives true. Setting the external flag to true gives false.
        /// </summary>
        public bool EnableSubmitButton
        {
            get
            {
                if (IsAddEnable && IsSaveEnable && (!ShouldSignAndTipExternalMachine ))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// This needs ShouldSignAndTipExternalMachine to be true, and EnableSubmitButton needs it
        /// to be false. So Submit and Change Tip are never enabled at the same time.
        /// </summary>
        public bool EnableChangeTipButton
        {
            get
            {
                if (IsAddEnable && IsSaveEnable && ShouldSignAndTipExternalMachine && !SignAndTipIsProcessingOnExternalMachine)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Example: both enables true, not processing and ShouldSignAndTipOnSinglePayment null
        /// gives true. The same state with that flag set to true gives false.
        /// </summary>
        public bool EnablePaymentMethodSelection
        {
            get
            {
                if (IsAddEnable && IsSaveEnable && !SignAndTipIsProcessingOnExternalMachine)
                {
                    if (ShouldSignAndTipOnSinglePayment != null && (bool)ShouldSignAndTipOnSinglePayment)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Same test as EnableSubmitButton, plus no external processing in progress.
        /// </summary>
        public bool EnableTipAndSignUI
        {
            get
            {
                if (IsAddEnable && IsSaveEnable && (!ShouldSignAndTipExternalMachine) && !SignAndTipIsProcessingOnExternalMachine)
                {
                    return true;
                }
                else 
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Narrows EnableTipAndSignUI further. Tip entry is also off when
        /// FinalizePaymentswhileCapturing is true, so signing can remain available while tipping is
        /// not.
        /// </summary>
        public bool EnableTipUI
        {
            get
            {
                if (IsAddEnable && IsSaveEnable && (!ShouldSignAndTipExternalMachine) && !SignAndTipIsProcessingOnExternalMachine)
                {
                    if (FinalizePaymentswhileCapturing!=null && Convert.ToBoolean(FinalizePaymentswhileCapturing))
                    {
                        return false;
                    }
                    else 
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Unlike EnableSubmitButton, this ignores external-machine mode and is blocked only while
        /// external processing runs.
        /// </summary>
        public bool EnableFinalSaveButton
        {
            get
            {
                if (IsAddEnable && IsSaveEnable && !SignAndTipIsProcessingOnExternalMachine)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        private List<TipSuggestioninUi> _tipSuggestions;
        /// <summary>
        /// Stays null unless the terminal location has at least one tip suggestion; the constructor
        /// fills it.
        /// </summary>
        public List<TipSuggestioninUi> TipSuggestions
        {
            get
            {
                return _tipSuggestions;
            }
            set
            {
                _tipSuggestions = value;
                RaisePropertyChanged(nameof(TipSuggestions));
            }
        }

        public Visibility _TippingInterfaceVisibility;
        /// <summary>
        /// The constructor sets this to Visible only when ApplicationData.Instance.ShowTips equals
        /// 0, otherwise to Collapsed.
        /// </summary>
        public Visibility TippingInterfaceVisibility
        {
            get
            {
                return _TippingInterfaceVisibility;
            }
            set
            {
                _TippingInterfaceVisibility = value;
                RaisePropertyChanged(nameof(TippingInterfaceVisibility));
            }
        }

        private List<PaymentMethods2> _RecentPayments;
        /// <summary>
        /// Holds the payments passed in as already applied. The constructor removes their Ids from
        /// the order's payments to form RecentPayments.
        /// </summary>
        public List<PaymentMethods2> AlreadyAppliedPayments
        {
            get
            {
                return _AlreadyAppliedPayments;
            }
            set
            {
                _AlreadyAppliedPayments = value;
                RaisePropertyChanged(nameof(AlreadyAppliedPayments));
            }
        }
        private List<PaymentMethods2> _AlreadyAppliedPayments;
        /// <summary>
        /// Example: order payment Ids 1, 2 and 3 with applied Id 2 give RecentPayments 1 and 3. It
        /// is an empty list when no applied list is passed, and null when the order or its
        /// PaymentMethods2 is null.
        /// </summary>
        public List<PaymentMethods2> RecentPayments
        {
            get
            {
                return _RecentPayments;
            }
            set
            {
                _RecentPayments = value;
                RaisePropertyChanged(nameof(RecentPayments));
            }
        }
        /// <summary>
        /// This is the caller's object, not the JSON copy that is handed to PreparePaymentMethods.
        /// </summary>
        private OrderDetail initialOrderDetail;

        public bool? _IsIntendedAsAPartialPayment;
        public bool? IsIntendedAsAPartialPayment
        {
            get
            {
                return _IsIntendedAsAPartialPayment;
            }
            set
            {
                _IsIntendedAsAPartialPayment = value;
                RaisePropertyChanged(nameof(IsIntendedAsAPartialPayment));
            }
        }

        /// <summary>
        /// The dialog instance passed to the constructor.
        /// </summary>
        public AddSignitureWithTip addSignitureWithTip;

        /// <summary>
        /// Marked for import but also assigned from the constructor argument.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public AddSignitureWithTipViewModel(IEventAggregator eventAggregator, AddSignitureWithTip addSignitureWithTip, OrderDetail aOrderDetail, bool pshouldPrintReceipt, List<PaymentMethods2> pAlreadyAppliedPayments, bool? pIsIntendedAsAPartialPayment, bool? pShouldTipOnSinglePayment, long? pPaymentMethodID)
        {
            // These are assigned before IsAddEnable and IsSaveEnable, so the Enable* notifications
            // raised by those setters already see the single-payment flag.
            ShouldSignAndTipOnSinglePayment = pShouldTipOnSinglePayment;
            SignAndTipOnSinglePaymentMethodID = pPaymentMethodID;
            IsAddEnable = true;
            IsSaveEnable = true;
            this.EventAggregator = eventAggregator;
            this.AddTipCommand = new DelegateCommand(AddSignatureAndTip);
            this.ChangeTipCommand = new DelegateCommand(ChangeTip);
            this.FinalizeCommand = new DelegateCommand(OnFinalize);
            this.SaveSignatureCommand = new DelegateCommand(AddSignatureAndTip);
            this.AlreadyAppliedPayments = pAlreadyAppliedPayments;
            if (AlreadyAppliedPayments!=null)
            {
                // Ids of the applied payments, used to exclude those entries from the order's
                // payment list.
                var lst = AlreadyAppliedPayments?.Select(d=> d.Id)?.ToList();
                this.RecentPayments = aOrderDetail?.PaymentMethods2?.Where(x => !lst.Contains(x.Id))?.ToList();
            }
            else
            {
                this.RecentPayments = new List<PaymentMethods2>();
            }
            this.addSignitureWithTip = addSignitureWithTip;
            PaymentTypeListForAddTips = new List<TipApplied>();
            IsIntendedAsAPartialPayment = pIsIntendedAsAPartialPayment;
            // A serialize-then-deserialize round trip builds a separate object graph. Anything
            // PreparePaymentMethods changes on its argument therefore does not reach aOrderDetail.
            OrderDetail PreviousOrderDetailsForCustomer_CreditCard_1 = JsonConvert.DeserializeObject<OrderDetail>(Newtonsoft.Json.JsonConvert.SerializeObject(aOrderDetail));
            PreparePaymentMethods(PreviousOrderDetailsForCustomer_CreditCard_1);
            // The title is "Submit & Finalize" with at most one original payment method, and
            // "Submit" with two or more. OriginalPaymentMethods must be non-null here, because
            // Count() on null throws ArgumentNullException.
            SubmitButtonTitle = "Submit & Finalize";
            if (OriginalPaymentMethods.Count() > 1)
            {
                SubmitButtonTitle = "Submit";
            }
            this.initialOrderDetail = aOrderDetail;
            customerOrder = new POSOrder();
            customerOrder.UpdateWithResponse(initialOrderDetail);
            LoadAllUsers();
            // Collapsed by default, then shown only in the ShowTips case below.
            TippingInterfaceVisibility = Visibility.Collapsed;
            if (ApplicationData.Instance.ShowTips == 0)
            {
                TippingInterfaceVisibility = Visibility.Visible;
            }

            // Sorting by percentage descending puts the highest percentages first. Amount-only
            // entries, whose percentage is not positive, come after them.
            List<TipSuggestion> tipSuggestions = ApplicationData.Instance.CurrentTerminal.TerminalLocation.TipSuggestions.OrderByDescending(x => x.TipPercentage).ToList();
            if (tipSuggestions.Count() > 0)
            {
                TipSuggestions = new List<TipSuggestioninUi>();
                foreach (var item in tipSuggestions)
                {
                    TipSuggestioninUi ui = new TipSuggestioninUi();
                    // A positive percentage wins over an amount when both are set. Entries with
                    // neither value positive are skipped.
                    if(item.TipPercentage > 0)
                    {
                        // The label rounds up while Suggestion keeps the raw value. For example,
                        // 17.5 is shown as "18 %" and stored as "17.5".
                        ui.VisualSuggestion = Math.Ceiling(item.TipPercentage) + " %";
                        ui.TipType = item.TipType.ToString();
                        ui.Suggestion = item.TipPercentage.ToString();
                        TipSuggestions.Add(ui);
                    }
                    else if(item.TipAmount > 0)
                    {
                        ui.VisualSuggestion = "$" + item.TipAmount;
                        ui.TipType = item.TipType.ToString();
                        ui.Suggestion = item.TipAmount.ToString();
                        TipSuggestions.Add(ui);
                    }
                }
                // Custom and No Tip are appended last with no TipType, only when the location had
                // at least one suggestion. Example: 20, 15 and an amount of 5 give "20 %", "15 %",
                // "$5", Custom, No Tip.
                TipSuggestioninUi customSuggestion = new TipSuggestioninUi();
                customSuggestion.VisualSuggestion = "Custom";
                customSuggestion.Suggestion = "Custom";
                TipSuggestions.Add(customSuggestion);

                TipSuggestioninUi noTipSuggestion = new TipSuggestioninUi();
                noTipSuggestion.VisualSuggestion = "No Tip";
                noTipSuggestion.Suggestion = "No Tip";
                TipSuggestions.Add(noTipSuggestion);
            }

            // Starts empty for each dialog instance.
            SignedForOriginalPaymentMethodIds = new List<long>();
            this.shouldPrintReceipt = pshouldPrintReceipt;
        }

        private List<TipApplied> _PaymentTypeListForAddTips;
        public List<TipApplied> PaymentTypeListForAddTips
        {
            get
            {
                return _PaymentTypeListForAddTips;
            }
            set
            {
                _PaymentTypeListForAddTips = value;
                RaisePropertyChanged(nameof(PaymentTypeListForAddTips));
            }
        }

        public List<long> SignedForOriginalPaymentMethodIds;

        public ObservableCollection<CourseUser> CourseUserList { get { return GetPropertyValue<ObservableCollection<CourseUser>>(); } set { SetPropertyValue(value); } }
        /// <summary>
        /// Must be populated before the constructor reads its Count to pick SubmitButtonTitle.
        /// </summary>
        public ObservableCollection<OriginalPaymentMethods> OriginalPaymentMethods { get { return GetPropertyValue<ObservableCollection<OriginalPaymentMethods>>(); } set { SetPropertyValue(value); } }

        public CourseUser SelectedUserForTip { get { return GetPropertyValue<CourseUser>(); } set { SetPropertyValue(value); } }
        public OriginalPaymentMethods SelectedPaymentMethodForTip { get { return GetPropertyValue<OriginalPaymentMethods>(); } set { SetPropertyValue(value); } }

        /// <summary>
        /// Nullable, so "no value entered" stays distinct from a zero tip.
        /// </summary>
        public decimal? Tip { get { return GetPropertyValue<decimal?>(); } set { SetPropertyValue(value); } }
        public bool HasSignSaved { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
        public bool HasTipSaved { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
        public bool IsBusy { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
        public string ErrorMessage { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }

        public string SubmitButtonTitle { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }

        bool issuccess;
        /// <summary>
        /// The setter is private; in this code only a successful GetOrderDetails2 response sets it
        /// to true.
        /// </summary>
        public bool Issuccess
        {
            get
            {
                return issuccess;

            }
            private set
            {
                issuccess = value;
                RaisePropertyChanged(nameof(Issuccess));
            }
        }

        public bool IsSigned { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
        public bool IsTipApplied { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
        /// <summary>
        /// Plain fields, so changing them raises no property notification.
        /// </summary>
        public bool ShouldSignAndTipOnCloverMachine;
        public bool ShouldSignAndTipOnCardConnectMachine;
        /// <summary>
        /// The try covers only the call to POSDataAccess.GetOrderDetails2. The work queued with
        /// BeginInvoke runs later on the UI thread, outside this try.
        /// </summary>
        void GetOrderDetails2(POSOrder order)
        {
            try
            {
                POSDataAccess.GetOrderDetails2(order.ID.ToString(), (xx) =>
                {
                    // Unauthorized is checked first and handled directly in the callback without a
                    // dispatcher hop.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The response is parsed on the UI thread because
                        // UpdatePreparedPaymentMethods and Issuccess feed bound properties.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            OrderDetailResponseBody myresp = JsonConvert.DeserializeObject<OrderDetailResponseBody>(xx.Content);
                            // On Status 1 the order is taken from Record.Order. Any other status
                            // shows the server's Message in a box titled with the AppDisplayName
                            // setting and leaves Issuccess unchanged.
                            if (myresp.Status == 1)
                            {
                                OrderDetail newOrderDetail = myresp.Record.Order;
                                UpdatePreparedPaymentMethods(newOrderDetail);

                                Issuccess = true;
                            }
                            else
                            {
                                MessageBox.Show(myresp.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }));
                    }
                    else
                    {
                        // Any status other than OK or Unauthorized goes to
                        // HandleUnprocessableResponseErrorMessage on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            HandleUnprocessableResponseErrorMessage(true, null);
                        }));
                    }
                });
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
    }
}

/*
 * Coordinates a split-payment window in which the rest of an order is paid through several tender
 * tabs at once. The constructor creates one view model per tender, subscribes to their BeforeAdd,
 * AfterAdd and CancelAdd events, and seeds every tab with the remaining balance. Each AfterAdd
 * replaces that tender's running total, and CalculateTotal then sums the totals, recomputes the
 * remainder and pushes it back to every tab. BeforeAdd and CancelAdd toggle CanClose around
 * terminal transactions, and the tab index setter starts and stops MagTek swipe readers. The close
 * command either closes directly or, when payments are recorded, asks for confirmation, voids Pax
 * terminal payments, requests a server reversal and clears local state in the response callback.
 */
using log4net;
using MahApps.Metro.SimpleChildWindow;
using Newtonsoft.Json;
using POSApp.ApplicationModules.Logging;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Handler;
using POSApp.Models;
using POSApp.ViewModels.SplitPayment;
using POSLink;
using RestSharp;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Diagnostics.Eventing.Reader;
using System.Drawing.Imaging;
using System.IO.Ports;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using static System.ComponentModel.TypeConverter;

namespace POSApp.ViewModels
{
    public class SplitPaymentModeWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The flag deletion chosen for the split payment being placed.
        /// </summary>
        public static DeleteMembershipFlagOptions selectedDeleteOption;
        /// <summary>
        /// Backing field for the selected tender tab. The setter's branches depend on the exact
        /// index numbers used by the view's tab control.
        /// </summary>
        private int paymentTabsControlIndex;
        /// <summary>
        /// Full net total of the order as given to the constructor. It is not the remaining
        /// balance, which is held in pendingAmount.
        /// </summary>
        private decimal? payableAmount;
        private decimal? totalPaidAmount;
        /// <summary>
        /// Derived once in the constructor as payable minus pending, and not changed afterwards by
        /// anything in this class.
        /// </summary>
        private decimal? totalAlreadyPaidAmount;
        private string checkNumber;
        /// <summary>
        /// Remaining balance. It is set in the constructor and recomputed by CalculateTotal, but
        /// left unchanged when the result would be negative.
        /// </summary>
        private decimal? pendingAmount;
        /// <summary>
        /// One running total per tender type. CalculateTotal adds all fourteen of these fields into
        /// TotalPaidAmount, so each must be non-null for the sum to be non-null.
        /// </summary>
        private decimal? totalCashPaid;
        private decimal? totalCheckPaid;
        private decimal? totalCardPaid;
        private decimal? totalCloverConnectPaid;
        private decimal? totalVoucherPaid;
        private decimal? totalCouponPaid;
        private decimal? totalMemberShipIdPaid;
        private decimal? totalFirstPayPaid;
        private decimal? totalCardConnectPaid;
        private decimal? totalSoundPaymentsPaid;
        private decimal? totalPaxPaymentsPaid;
        private decimal? totalCustomPaid;
        private decimal? totalCustomerPayByWalletPaid;
        private decimal? totalEventChargePaid;
        /// <summary>
        /// One view model per tender tab, fifteen in all. The constructor creates every one, and
        /// SetPendingAmountForAll writes the same remainder into all of them, so none may be null
        /// once construction has finished.
        /// </summary>
        private CustomPaymentViewModel customPaymentViewModel;
        private CustomerPayByWalletViewModel _CustomerPayByWalletViewModel;
        private CashViewModel cashViewModel;
        private CheckViewModel checkViewModel;
        private CardViewModel cardViewModel;
        private VoucherViewModel voucherViewModel;
        private CouponViewModel couponViewModel;
        private MembershipIdViewModel membershipIdViewModel;
        private CloverConnectViewModel cloverConnectViewModel;
        private CardConnectViewModel cardConnectViewModel;
        private FirstPayViewModel firstPayViewModel;
        private FirstPayCloverConnectViewModel firstPaycloverConnectViewModel;
        private SoundPaymentsViewModel soundPaymentsViewModel;
        private POSLinkPaymentsViewModel posLinkPaymentsViewModel;
        private EventChargeViewModel eventChargeViewModel;
        private decimal totalNetAmount;
        private ObservableCollection<PaymentDetail> paymentDetails;
        public decimal? totalAmount;
        private string v;
        /// <summary>
        /// Backing field for CanClose. The constructor sets it directly, so no change notification
        /// is raised for the initial true.
        /// </summary>
        private bool _canClose;
        private bool _IsVisibleCustomerPayByWallet;
        private POSOrder pOSOrder;
        private int? _RegisterTabNumber;
        /// <summary>
        /// Public backing field for IsSplitPayBusy. Writing the field directly bypasses the change
        /// notification that the property raises.
        /// </summary>
        public bool _IsSplitPayBusy;
        /// <summary>
        /// Decided once in the constructor. When true, OnCloseCommand skips the whole
        /// check-and-void path and just closes.
        /// </summary>
        public bool AllowsPartialPayment = false;

        /// <summary>
        /// Created in InitCommand. The command parameter must be the SplitPaymentModeWindow that is
        /// to be closed.
        /// </summary>
        public ICommand CloseWindowCommand { get; set; }

        /// <summary>
        /// MagTek reader handle shared by the tab-6 branch of the tab setter and by the voucher
        /// search handler. Each of them replaces it with a new instance, while the card tab and any
        /// other tab close the current one.
        /// </summary>
        public MTSCRAHandler mTSCRAHandler { get; set; }
        public int PaymentTabsControlIndex
        {
            get => paymentTabsControlIndex;

            // The tab index is hard-coded. Index 2 is the card tab and index 6 opens a MagTek
            // reader wired to voucher swipes. Reordering the tabs in the view changes which branch
            // runs.
            set
            {
                paymentTabsControlIndex = value;
                if (value == 2)
                {
                    // The card view model learns whether its tab is active. Entering the card tab
                    // also closes any reader that was opened for voucher swipes. The tab-6 branch
                    // does not touch IsCardTabSelected, so going straight from tab 2 to tab 6
                    // leaves it true.
                    cardViewModel.IsCardTabSelected = true;
                    if (mTSCRAHandler != null) mTSCRAHandler.CloseCardSwipe();
                }
                else if (value == 6)
                {
                    // A new handler is created on each visit to tab 6. Any previous instance is
                    // not closed here first.
                    mTSCRAHandler = new MTSCRAHandler();
                    // The swipe event is routed to the voucher view model, so a card swiped while
                    // this tab is shown is handled as a voucher.
                    mTSCRAHandler.CardSwipeDetectedEventHandler += new MTSCRAHandler.CardSwipeEventHandler(voucherViewModel.VoucherSwipeDetected);
                    mTSCRAHandler.InitiateCardSwipe(true);
                }
                else
                {
                    // On any tab other than 2 and 6, the card flag is cleared and every active
                    // MagTek listener is stopped. These are the shared reader and the FirstPay,
                    // Sound Payments and POSLink swipe detectors, and each detector is stopped
                    // only if its IsMagteskSwipe flag is set.
                    cardViewModel.IsCardTabSelected = false;
                    if (mTSCRAHandler != null) mTSCRAHandler.CloseCardSwipe();
                    if (firstPayViewModel.IsMagteskSwipe) firstPayViewModel.StopSwipeDetection();
                    if (soundPaymentsViewModel.IsMagteskSwipe) soundPaymentsViewModel.StopSwipeDetection();
                    if (posLinkPaymentsViewModel.IsMagteskSwipe) posLinkPaymentsViewModel.StopSwipeDetection();
                }
                // Any tab change re-enables closing, which also releases the block set by a
                // BeforeAdd that has not finished.
                CanClose = true;
            }
        }
        /// <summary>
        /// Bound net total. CalculateTotal subtracts both this window's payments and the earlier
        /// payments from it.
        /// </summary>
        public decimal? PayableAmount
        {
            get => payableAmount;

            set
            {
                payableAmount = value;
                this.RaisePropertyChanged("PayableAmount");
            }
        }
        /// <summary>
        /// Recomputed from scratch by CalculateTotal on every AfterAdd rather than incremented, so
        /// it always equals the sum of the current per-tender totals.
        /// </summary>
        public decimal? TotalPaidAmount
        {
            get => totalPaidAmount;

            set
            {
                totalPaidAmount = value;
                this.RaisePropertyChanged("TotalPaidAmount");
            }
        }

        public decimal? TotalAlreadyPaidAmount
        {
            get => totalAlreadyPaidAmount;

            set
            {
                totalAlreadyPaidAmount = value;
                this.RaisePropertyChanged("TotalAlreadyPaidAmount");
            }
        }

        public string CheckNumber
        {
            get => checkNumber;

            set
            {
                checkNumber = value;
                this.RaisePropertyChanged("CheckNumber");
            }
        }
        /// <summary>
        /// Bound remainder. Every time it is set, in the constructor or in CalculateTotal,
        /// SetPendingAmountForAll is called next with the same value.
        /// </summary>
        public decimal? PendingAmount
        {
            get => pendingAmount;

            set
            {
                pendingAmount = value;
                this.RaisePropertyChanged("PendingAmount");
            }
        }
        /// <summary>
        /// Each tender total raises PropertyChanged on every set, even when the value has not
        /// changed, unlike CanClose and IsSplitPayBusy, which check for a change first.
        /// </summary>
        public decimal? TotalCashPaid
        {
            get => totalCashPaid;

            set
            {
                totalCashPaid = value;
                this.RaisePropertyChanged("TotalCashPaid");
            }
        }
        public decimal? TotalCheckPaid
        {
            get => totalCheckPaid;

            set
            {
                totalCheckPaid = value;
                this.RaisePropertyChanged("TotalCheckPaid");
            }
        }
        /// <summary>
        /// Written by the manual card tab's AfterAdd and also by the FirstPay Clover Connect view
        /// model's AfterAddCC event.
        /// </summary>
        public decimal? TotalCardPaid
        {
            get => totalCardPaid;

            set
            {
                totalCardPaid = value;
                this.RaisePropertyChanged("TotalCardPaid");
            }
        }
        public decimal? TotalCloverConnectPaid
        {
            get => totalCloverConnectPaid;

            set
            {
                totalCloverConnectPaid = value;
                this.RaisePropertyChanged("TotalCloverConnectPaid");
            }
        }

        public decimal? TotalVoucherPaid
        {
            get => totalVoucherPaid;

            set
            {
                totalVoucherPaid = value;
                this.RaisePropertyChanged("TotalVoucherPaid");
            }
        }

        public decimal? TotalCouponPaid
        {
            get => totalCouponPaid;

            set
            {
                totalCouponPaid = value;
                this.RaisePropertyChanged("TotalCouponPaid");
            }
        }

        public decimal? TotalMemberShipIdPaid
        {
            get => totalMemberShipIdPaid;

            set
            {
                totalMemberShipIdPaid = value;
                this.RaisePropertyChanged("TotalMemberShipIdPaid");
            }
        }
        /// <summary>
        /// Written by the FirstPay view model and also by the FirstPay Clover Connect view model's
        /// plain AfterAdd event.
        /// </summary>
        public decimal? TotalFirstPayPaid
        {
            get => totalFirstPayPaid;

            set
            {
                totalFirstPayPaid = value;
                this.RaisePropertyChanged("TotalFirstPayPaid");
            }
        }
        /// <summary>
        /// Written by the Card Connect AfterAdd and by the Clover Connect plain AfterAdd, so
        /// whichever event arrives last sets the value kept here.
        /// </summary>
        public decimal? TotalCardConnectPaid
        {
            get => totalCardConnectPaid;

            set
            {
                totalCardConnectPaid = value;
                this.RaisePropertyChanged("TotalCardConnectPaid");
            }
        }
        public decimal? TotalSoundPaymentsPaid
        {
            get => totalSoundPaymentsPaid;

            set
            {
                totalSoundPaymentsPaid = value;
                this.RaisePropertyChanged("TotalSoundPaymentsPaid");
            }
        }
        /// <summary>
        /// Total for the POSLink tender. OnCloseCommand treats the POSLink response collection as
        /// the source of Pax transactions to void.
        /// </summary>
        public decimal? TotalPaxPaymentsPaid
        {
            get => totalPaxPaymentsPaid;

            set
            {
                totalPaxPaymentsPaid = value;
                this.RaisePropertyChanged("TotalPaxPaymentsPaid");
            }
        }

        public decimal? TotalCustomPaid
        {
            get => totalCustomPaid;

            set
            {
                totalCustomPaid = value;
                this.RaisePropertyChanged("TotalCustomPaid");
            }
        }

        public decimal? TotalCustomerPayByWalletPaid
        {
            get => totalCustomerPayByWalletPaid;

            set
            {
                totalCustomerPayByWalletPaid = value;
                this.RaisePropertyChanged("TotalCustomerPayByWalletPaid");
            }
        }

        public decimal? TotalEventChargePaid
        {
            get => totalEventChargePaid;

            set
            {
                totalEventChargePaid = value;
                this.RaisePropertyChanged("TotalEventChargePaid");
            }
        }

        /// <summary>
        /// The tender view models are exposed for binding. The constructor assigns each one through
        /// its property, so each raises PropertyChanged once during construction.
        /// </summary>
        public CustomPaymentViewModel CustomPaymentViewModel
        {
            get => customPaymentViewModel;

            set
            {
                customPaymentViewModel = value;
                this.RaisePropertyChanged("CustomPaymentViewModel");
            }
        }

        public CustomerPayByWalletViewModel CustomerPayByWalletViewModel
        {
            get => _CustomerPayByWalletViewModel;

            set
            {
                _CustomerPayByWalletViewModel = value;
                this.RaisePropertyChanged("CustomerPayByWalletViewModel");
            }
        }

        public CashViewModel CashViewModel
        {
            get => cashViewModel;

            set
            {
                cashViewModel = value;
                this.RaisePropertyChanged("CashViewModel");
            }
        }
        public CheckViewModel CheckViewModel
        {
            get => checkViewModel;

            set
            {
                checkViewModel = value;
                this.RaisePropertyChanged("CheckViewModel");
            }
        }

        public CardViewModel CardViewModel
        {
            get => cardViewModel;

            set
            {
                cardViewModel = value;
                this.RaisePropertyChanged("CardViewModel");
            }
        }

        public VoucherViewModel VoucherViewModel
        {
            get => voucherViewModel;

            set
            {
                voucherViewModel = value;
                this.RaisePropertyChanged("VoucherViewModel");
            }
        }

        public CouponViewModel CouponViewModel
        {
            get => couponViewModel;

            set
            {
                couponViewModel = value;
                this.RaisePropertyChanged("CouponViewModel");
            }
        }

        public MembershipIdViewModel MembershipIdViewModel
        {
            get => membershipIdViewModel;

            set
            {
                membershipIdViewModel = value;
                this.RaisePropertyChanged("MembershipIdViewModel");
            }
        }

        public CloverConnectViewModel CloverConnectViewModel
        {
            get => cloverConnectViewModel;

            set
            {
                cloverConnectViewModel = value;
                this.RaisePropertyChanged("CloverConnectViewModel");
            }
        }

        public CardConnectViewModel CardConnectViewModel
        {
            get => cardConnectViewModel;

            set
            {
                cardConnectViewModel = value;
                this.RaisePropertyChanged("CardConnectViewModel");
            }
        }
        public FirstPayViewModel FirstPayViewModel
        {
            get => firstPayViewModel;

            set
            {
                firstPayViewModel = value;
                this.RaisePropertyChanged("FirstPayViewModel");
            }
        }

        public FirstPayCloverConnectViewModel FirstPayCloverConnectViewModel
        {
            get => firstPaycloverConnectViewModel;

            set
            {
                firstPaycloverConnectViewModel = value;
                this.RaisePropertyChanged("FirstPayCloverConnectViewModel");
            }
        }
        public SoundPaymentsViewModel SoundPaymentsViewModel
        {
            get => soundPaymentsViewModel;

            set
            {
                soundPaymentsViewModel = value;
                this.RaisePropertyChanged("SoundPaymentsViewModel");
            }
        }

        public POSLinkPaymentsViewModel POSLinkPaymentsViewModel
        {
            get => posLinkPaymentsViewModel;

            set
            {
                posLinkPaymentsViewModel = value;
                this.RaisePropertyChanged("POSLinkPaymentsViewModel");
            }
        }

        public EventChargeViewModel EventChargeViewModel
        {
            get => eventChargeViewModel;

            set
            {
                eventChargeViewModel = value;
                this.RaisePropertyChanged("EventChargeViewModel");
            }
        }


        public ObservableCollection<PaymentDetail> PaymentDetails
        {
            get => paymentDetails;

            set
            {
                paymentDetails = value;
                this.RaisePropertyChanged("PaymentDetails");
            }
        }

        /// <summary>
        /// Assigned from aPOSOrder.PaymentMethods2 as the last step of construction.
        /// </summary>
        public List<PaymentMethods2> AlreadyAppliedPayments { get; set; }
        public bool PaymentComplete { get; set; }

        public ICommand PayCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Closing is blocked while a terminal transaction is in progress (BeforeAdd) and allowed
        /// again on cancel, after a recalculation, or on a tab change.
        /// </summary>
        public bool CanClose
        {
            get => _canClose;

            set
            {
                // The equality check means repeated identical sets raise no notification. An
                // example is CalculateTotal setting true after every tender while closing is
                // already allowed.
                if (_canClose != value)
                {
                    _canClose = value;
                    this.RaisePropertyChanged("CanClose");

                }
            }
        }

        public bool IsVisibleCustomerPayByWallet
        {
            get => _IsVisibleCustomerPayByWallet;

            set
            {
                _IsVisibleCustomerPayByWallet = value;
                this.RaisePropertyChanged("IsVisibleCustomerPayByWallet");
            }
        }
        /// <summary>
        /// The order being paid. The constructor clears its fee flags and hands the same instance
        /// to the voucher, membership and event-charge view models, and a successful reversal
        /// clears its PaymentList.
        /// </summary>
        public POSOrder POSOrder
        {
            get => pOSOrder;

            set
            {
                pOSOrder = value;
                this.RaisePropertyChanged("POSOrder");
            }
        }

        public int? RegisterTabNumber
        {
            get => _RegisterTabNumber;

            set
            {
                _RegisterTabNumber = value;
                this.RaisePropertyChanged("RegisterTabNumber");
            }
        }

        /// <summary>
        /// Set to true while the void-on-close reversal is in flight. It is cleared again on every
        /// path of the server callback and when a Pax terminal void fails.
        /// </summary>
        public bool IsSplitPayBusy
        {
            get => _IsSplitPayBusy;

            set
            {
                if (_IsSplitPayBusy != value)
                {
                    _IsSplitPayBusy = value;
                    this.RaisePropertyChanged("IsSplitPayBusy");
                }
            }
        }

        /// <summary>
        /// Marked for import, but the constructor also assigns it from its argument before any view
        /// model that needs it is created.
        /// </summary>
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// pendingAmount is what remains on the order when the window opens. The gap between it and
        /// totalNetAmount is treated as already paid.
        /// </summary>
        public SplitPaymentModeWindowViewModel(decimal totalNetAmount, decimal pendingAmount, int aRegisterTabNumber, POSOrder aPOSOrder, Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator)
        {
            this._canClose = true;
            // Must be assigned before MembershipIdViewModel is created further down, because that
            // constructor receives it.
            this.EventAggregator = eventAggregator;
            this.TotalCheckPaid = default(decimal);
            this.TotalCashPaid = default(decimal);
            this.TotalCardPaid = default(decimal);
            this.TotalCouponPaid = default(decimal);
            this.TotalMemberShipIdPaid = default(decimal);
            this.TotalVoucherPaid = default(decimal);
            this.TotalFirstPayPaid = default(decimal);
            this.TotalCardConnectPaid = default(decimal);
            // TotalPaidAmount is zeroed alongside the tender totals so it reads 0 until the first
            // AfterAdd.
            this.TotalPaidAmount = default(decimal);
            this.TotalSoundPaymentsPaid = default(decimal);
            this.TotalPaxPaymentsPaid = default(decimal);
            this.TotalCustomPaid = default(decimal);
            this.TotalCustomerPayByWalletPaid = default(decimal);
            this.TotalCloverConnectPaid = default(decimal);
            this.TotalEventChargePaid = default(decimal);
            // aPOSOrder must not be null, because the flag resets below and the final
            // PaymentMethods2 read dereference it directly.
            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;

            // All "without convenience fees" selections are reset so no choice from an earlier
            // payment screen carries over into this one.
            POSOrder.isSelectedManualCardWithoutConvenienceFees = false;
            POSOrder.isSelectedCardConnectDebitCreditWithoutConvenienceFees = false;
            POSOrder.isSelectedCloverConnectDebitCreditWithoutConvenienceFees = false;
            POSOrder.isSelectedFirstPayDebitCreditWithoutConvenienceFees = false;
            POSOrder.isSelectedSoundPaymentsDebitCreditWithoutConvenienceFees = false;
            POSOrder.isSelectedPOSLinkPaxsDebitCreditWithoutConvenienceFees = false;

            // Cash, check, voucher, coupon, membership, custom and event-charge tenders have no
            // BeforeAdd subscription, so adding them never blocks closing.
            this.CashViewModel = new CashViewModel();
            this.CashViewModel.AfterAdd += this.CashViewModel_AfterAddCash;
            this.cashViewModel.InitiatePayment += this.InitiatePaymentEventRaised;

            this.CheckViewModel = new CheckViewModel();
            this.CheckViewModel.AfterAdd += this.CheckViewModel_AfterAdd;
            this.CheckViewModel.InitiatePayment += this.InitiatePaymentEventRaised;

            this.CardViewModel = new CardViewModel();
            // The card tab has a BeforeAdd but no CancelAdd subscription. A card transaction that
            // is abandoned keeps closing blocked until a recalculation or a tab change sets
            // CanClose again.
            this.CardViewModel.BeforeAdd += PaymentTransaction_BeforeAdd;
            this.CardViewModel.AfterAdd += this.CardViewModel_AfterAdd;
            this.CardViewModel.InitiatePayment += this.InitiatePaymentEventRaised;

            this.VoucherViewModel = new VoucherViewModel();
            // Voucher, membership and event charge are the only tenders given the order itself;
            // the other view models are created without it.
            this.voucherViewModel.POSOrder = aPOSOrder;
            this.VoucherViewModel.AfterAdd += this.VoucherViewModel_AfterAdd;
            this.VoucherViewModel.InitiatePayment += this.InitiatePaymentEventRaised;
            // The voucher tab's search toggle turns the MagTek reader on and off through
            // VoucherViewModel_SearchVoucherEvent.
            this.VoucherViewModel.SearchVoucherEvent += this.VoucherViewModel_SearchVoucherEvent;

            this.CouponViewModel = new CouponViewModel();
            this.CouponViewModel.AfterAdd += this.CouponViewModel_AfterAdd;

            // Relies on POSOrder and EventAggregator having already been assigned above.
            MembershipIdViewModel = new MembershipIdViewModel(POSOrder, EventAggregator);
            this.MembershipIdViewModel.AfterAdd += this.MembershipIdViewModel_AfterAdd;

            this.FirstPayViewModel = new FirstPayViewModel();
            // FirstPay follows the full terminal pattern: BeforeAdd blocks closing, AfterAdd
            // records the amount and releases the block, and CancelAdd releases it without
            // recording anything.
            this.FirstPayViewModel.BeforeAdd += PaymentTransaction_BeforeAdd;
            this.FirstPayViewModel.AfterAdd += this.FirstPayViewModel_AfterAdd;
            this.FirstPayViewModel.CancelAdd += PaymentTransaction_CancelAdd;

            this.FirstPayCloverConnectViewModel = new FirstPayCloverConnectViewModel();
            this.FirstPayCloverConnectViewModel.BeforeAddCC += PaymentTransaction_BeforeAdd;
            this.FirstPayCloverConnectViewModel.AfterAddCC += this.FirstPayCloverConnectViewModel_AfterAdd;
            this.FirstPayCloverConnectViewModel.CancelAddCC += PaymentTransaction_CancelAdd;
            // This view model raises both the CC-suffixed events and the plain ones. Both sets are
            // wired, so either flow blocks and then releases closing.
            this.FirstPayCloverConnectViewModel.BeforeAdd += PaymentTransaction_BeforeAdd;
            this.FirstPayCloverConnectViewModel.AfterAdd += this.FirstPayViewModel_AfterAdd;
            this.FirstPayCloverConnectViewModel.CancelAdd += PaymentTransaction_CancelAdd;
            // Only the FirstPay Clover Connect and Clover Connect view models are wired to open
            // the tip-and-signature dialog after a payment.
            this.FirstPayCloverConnectViewModel.AddTipandSignAfterPayment += AddTipAndSignature;

            this.CardConnectViewModel = new CardConnectViewModel();
            this.CardConnectViewModel.BeforeAdd += PaymentTransaction_BeforeAdd;
            this.CardConnectViewModel.AfterAdd += this.CardConnectViewModel_AfterAdd;
            this.CardConnectViewModel.CancelAdd += PaymentTransaction_CancelAdd;

            this.CloverConnectViewModel = new CloverConnectViewModel();
            // Clover Connect is wired like the FirstPay Clover Connect view model, with both the
            // CC-suffixed events and the plain ones subscribed.
            this.CloverConnectViewModel.BeforeAddCC += PaymentTransaction_BeforeAdd;
            this.CloverConnectViewModel.AfterAddCC += this.CloverConnectViewModel_AfterAdd;
            this.CloverConnectViewModel.CancelAddCC += PaymentTransaction_CancelAdd;
            this.CloverConnectViewModel.BeforeAdd += PaymentTransaction_BeforeAdd;
            // Clover Connect's plain AfterAdd shares the CardConnect handler; both only set
            // TotalCardConnectPaid.
            this.CloverConnectViewModel.AfterAdd += this.CardConnectViewModel_AfterAdd;
            this.CloverConnectViewModel.CancelAdd += PaymentTransaction_CancelAdd;
            this.CloverConnectViewModel.AddTipandSignAfterPayment += AddTipAndSignature;

            this.SoundPaymentsViewModel = new SoundPaymentsViewModel();
            this.SoundPaymentsViewModel.BeforeAdd += PaymentTransaction_BeforeAdd;
            this.SoundPaymentsViewModel.AfterAdd += this.SoundPaymentsViewModel_AfterAdd;
            this.SoundPaymentsViewModel.CancelAdd += PaymentTransaction_CancelAdd;

            this.POSLinkPaymentsViewModel = new POSLinkPaymentsViewModel();
            this.POSLinkPaymentsViewModel.BeforeAdd += PaymentTransaction_BeforeAdd;
            this.POSLinkPaymentsViewModel.AfterAdd += this.POSLinkPaymentsViewModel_AfterAdd;
            this.POSLinkPaymentsViewModel.CancelAdd += PaymentTransaction_CancelAdd;

            this.CustomPaymentViewModel = new CustomPaymentViewModel();
            this.CustomPaymentViewModel.AfterAdd += this.CustomPaymentViewModel_AfterAdd;
            this.CustomPaymentViewModel.InitiatePayment += this.InitiatePaymentEventRaised;

            // The FP account is looked up once here, and only whether it is null matters for the
            // wallet tab.
            var settingsFP = CommonFunctions.GetFPAccountForTerminal();
            // The wallet tab is shown only when terminal-specific First American integration is
            // off or has no FP account, and the customer has at least one wallet. Otherwise the
            // flag stays false.
            if (ApplicationData.Instance.Settings.TerminalSpecificFirstAmericanIntegration == null || Convert.ToBoolean(ApplicationData.Instance.Settings.TerminalSpecificFirstAmericanIntegration) == false || (Convert.ToBoolean(ApplicationData.Instance.Settings.TerminalSpecificFirstAmericanIntegration) == true && settingsFP == null))
            {
                if (aPOSOrder?.Customer?.CustomerWallets != null && aPOSOrder != null)
                {
                    if (aPOSOrder.Customer?.CustomerWallets != null && aPOSOrder.Customer?.CustomerWallets?.Count > 0)
                    {
                        this.IsVisibleCustomerPayByWallet = true;
                    }
                }
            }
            else
            {
                this.IsVisibleCustomerPayByWallet = false;
            }

            // The wallet view model is created and wired even when its tab is hidden, so
            // SetPendingAmountForAll and OnCloseCommand can always reach it.
            this.CustomerPayByWalletViewModel = new CustomerPayByWalletViewModel();
            this.CustomerPayByWalletViewModel.BeforeAdd += PaymentTransaction_BeforeAdd;
            this.CustomerPayByWalletViewModel.AfterAdd += this.CustomerPayByWalletViewModel_AfterAdd;
            this.CustomerPayByWalletViewModel.CancelAdd += PaymentTransaction_CancelAdd;
            // Decided once at construction from the settings and the order, so a later change to
            // the setting has no effect on an open window.
            this.AllowsPartialPayment = false;
            // Partial payment requires the global setting as text "true", and an order that is
            // neither a tee-sheet quick pay nor one that triggers a follow-up check-in. A null
            // POSOrder compares unequal to false, which keeps partial payment off.
            if (ApplicationData.Instance.Settings.AllowPartialPaymentsforOrders?.ToString()?.ToLower() == "true")
            {
                if (POSOrder?.ISQuickPayFromTeeSheet == false)
                {
                    if (POSOrder?.TriggersFollowupCheckinOrder == false)
                    {
                        this.AllowsPartialPayment = true;
                    }
                }
            }

            EventChargeViewModel = new EventChargeViewModel();
            eventChargeViewModel.POSOrder = aPOSOrder;
            this.EventChargeViewModel.AfterAdd += this.EventChargeViewModel_AfterAdd;
            this.EventChargeViewModel.InitiatePayment += this.InitiatePaymentEventRaised;

            // The tender view models must already exist here, because SetPendingAmountForAll
            // writes to every one of them.
            this.InitCommand();
            // PayableAmount holds the full net total, and PendingAmount the part still owed when
            // the window opens.
            this.PayableAmount = totalNetAmount;
            this.PendingAmount = pendingAmount;
            // Example: payable 100, pending 40, so 60 is counted as already paid.
            this.TotalAlreadyPaidAmount = this.PayableAmount - this.PendingAmount;
            // Every tab starts capped at the remaining balance, which is 40 in the example above
            // rather than the full 100.
            this.SetPendingAmountForAll(this.PendingAmount);
            AlreadyAppliedPayments = aPOSOrder.PaymentMethods2;
        }

        #region Payment Transaction Events
        /// <summary>
        /// Shared by every terminal tender, so that closing is blocked while any one transaction is
        /// running.
        /// </summary>
        private void PaymentTransaction_BeforeAdd(object sender, EventArgs e)
        {
            CanClose = false;
        }

        /// <summary>
        /// Undoes PaymentTransaction_BeforeAdd when a terminal transaction is cancelled. A
        /// successful transaction releases the block through CalculateTotal instead.
        /// </summary>
        private void PaymentTransaction_CancelAdd(object sender, EventArgs e)
        {
            CanClose = true;
        }

        #endregion Payment Transaction Events

        #region Transaction Events
        /// <summary>
        /// Each terminal handler writes to its own tender total, so the latest event's amount replaces
        /// that total's previous value rather than adding to it. The sender is cast to decimal and must be a
        /// boxed decimal.
        /// </summary>
        private void SoundPaymentsViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalSoundPaymentsPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void POSLinkPaymentsViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalPaxPaymentsPaid = (decimal)sender;
            this.CalculateTotal();
        }
        private void FirstPayViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalFirstPayPaid = (decimal)sender;
            this.CalculateTotal();
        }

        /// <summary>
        /// The FirstPay Clover Connect AfterAddCC amount goes into TotalCardPaid, which
        /// CardViewModel_AfterAdd also sets, so the later of the two events decides the value.
        /// </summary>
        private void FirstPayCloverConnectViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalCardPaid = (decimal)sender;
            this.CalculateTotal();
        }
        private void CardConnectViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalCardConnectPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void CloverConnectViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalCloverConnectPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void MembershipIdViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalMemberShipIdPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void CouponViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalCouponPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void VoucherViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalVoucherPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void CardViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalCardPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void CheckViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalCheckPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void CashViewModel_AfterAddCash(object sender, EventArgs e)
        {
            TotalCashPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void CustomPaymentViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalCustomPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void CustomerPayByWalletViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalCustomerPayByWalletPaid = (decimal)sender;
            this.CalculateTotal();
        }

        private void EventChargeViewModel_AfterAdd(object sender, EventArgs e)
        {
            TotalEventChargePaid = (decimal)sender;
            this.CalculateTotal();
        }
        #endregion Transaction Events

        /// <summary>
        /// TotalPaidAmount covers only tenders added in this window. Amounts paid before it opened
        /// are in TotalAlreadyPaidAmount. Each term is nullable, so a single null total makes the
        /// whole sum null; the constructor sets them all to zero to prevent that.
        /// </summary>
        private void CalculateTotal()
        {
            // Example: cash 20 and card 5, with every other total at 0, give TotalPaidAmount = 25,
            // which is the figure used in the pending example below.
            this.TotalPaidAmount =
                this.TotalCashPaid +
                this.TotalCheckPaid +
                this.TotalCardPaid +
                this.TotalVoucherPaid +
                this.TotalCouponPaid +
                this.TotalMemberShipIdPaid +
                this.TotalFirstPayPaid +
                this.TotalCustomPaid +
                this.TotalSoundPaymentsPaid +
                this.TotalCustomerPayByWalletPaid +
                this.TotalPaxPaymentsPaid +
                this.TotalCardConnectPaid +
                this.TotalCloverConnectPaid +
                this.TotalEventChargePaid;

            // When the guard trips, PendingAmount and CanClose are left as they were and only a
            // message is shown. This guard counts this window's payments and those made before it opened.
            if (this.PayableAmount - (this.TotalPaidAmount + this.TotalAlreadyPaidAmount) < 0)
            {
                // Example: payable 100, 60 already paid and 50 entered here give 100 - 110 = -10.
                // The message is shown, PendingAmount stays at its last value, and TotalPaidAmount
                // already holds 50, so the next recalculation starts from that.
                this.HandleResponseMessage("Pending amount can not be negative.");
                return;
            }
            // Example: payable 100, already paid 60 before opening, 25 paid here, so pending = 100
            // - (25 + 60) = 15.
            this.PendingAmount =
                this.PayableAmount - (this.TotalPaidAmount + this.TotalAlreadyPaidAmount);

            // Every tab is re-capped at the new remainder, for example 15 after the example above.
            SetPendingAmountForAll(this.PendingAmount);
            // The closing block set by BeforeAdd is lifted only after a successful recalculation.
            CanClose = true;
        }

        /// <summary>
        /// Every tender view model gets the same pending amount, so each tab caps or pre-fills
        /// against one shared remainder.
        /// </summary>
        private void SetPendingAmountForAll(decimal? pendingAmount)
        {
            // In a chained assignment each target receives the assigned value itself, not what its
            // getter returns afterwards, so every view model gets exactly pendingAmount. When
            // pendingAmount is null, they all get null.
            this.CashViewModel.TotalPendingAmount =
                this.CheckViewModel.TotalPendingAmount =
                this.VoucherViewModel.TotalPendingAmount =
                this.CouponViewModel.TotalPendingAmount =
                this.CardViewModel.TotalPendingAmount =
                this.MembershipIdViewModel.TotalPendingAmount =
                this.FirstPayViewModel.TotalPendingAmount =
                this.SoundPaymentsViewModel.TotalPendingAmount =
                this.POSLinkPaymentsViewModel.TotalPendingAmount =
                this.CustomPaymentViewModel.TotalPendingAmount =
                this.CustomerPayByWalletViewModel.TotalPendingAmount =
                this.CardConnectViewModel.TotalPendingAmount =
                this.CloverConnectViewModel.TotalPendingAmount =
                this.FirstPayCloverConnectViewModel.TotalPendingAmount = this.EventChargeViewModel.TotalPendingAmount = pendingAmount;
        }

        /// <summary>
        /// The InitiatePayment events of the cash, check, card, voucher, custom and event-charge
        /// view models are all routed here, and nothing is done in response.
        /// </summary>
        private void InitiatePaymentEventRaised(object sender, EventArgs e)
        {
        }

        private void PaymentCompletedEventRaised(OrderPaymentResponseBody paymentResponse)
        {
        }

        /// <summary>
        /// A sender of true means the voucher search is active and the reader is released.
        /// Otherwise a fresh reader is started and listens for voucher swipes.
        /// </summary>
        private void VoucherViewModel_SearchVoucherEvent(object sender, EventArgs e)
        {
            if ((bool)sender)
            {
                if (mTSCRAHandler != null) mTSCRAHandler.CloseCardSwipe();
            }
            else
            {
                // The existing reader is replaced without CloseCardSwipe being called on it, just
                // as in the tab-6 branch of the tab setter.
                mTSCRAHandler = new MTSCRAHandler();
                mTSCRAHandler.CardSwipeDetectedEventHandler += new MTSCRAHandler.CardSwipeEventHandler(voucherViewModel.VoucherSwipeDetected);
                mTSCRAHandler.InitiateCardSwipe(true);
            }
        }

        /// <summary>
        /// Only CloseWindowCommand is created here. Prism's generic DelegateCommand passes the
        /// bound command parameter to OnCloseCommand, so the binding must supply the window.
        /// </summary>
        private void InitCommand()
        {
            this.CloseWindowCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<SplitPaymentModeWindow>(this.OnCloseCommand);
        }

        /// <summary>
        /// Closing takes one of four paths. Server-side tenders lead to a confirmation, a Pax void
        /// and a reversal request, with the window closed in the callback. Only local tenders lead
        /// to a confirmation and a local clear. With nothing recorded the window simply closes. A
        /// null window or CanClose being false does nothing at all.
        /// </summary>
        public void OnCloseCommand(SplitPaymentModeWindow window)
        {
            var AllowPartial = ApplicationData.Instance.Settings.AllowPartialPaymentsforOrders?.ToString()?.ToLower().Equals("true");
            #region change in code for void transaction exception on close button of window
            // This branch voids in-progress tenders before closing, and runs only when closing is
            // allowed, the order is not marked complete, and partial payment is off. When partial
            // payment is on, or the order is complete, the window closes below without voiding
            // anything.
            if (window != null && CanClose && !PaymentComplete && AllowsPartialPayment == false)
            {
                // Switching to tab 0 goes through the setter's "other tab" branch, which stops the
                // MagTek reader and any swipe detection before the window closes.
                PaymentTabsControlIndex = 0;
                // Any exception raised in this block closes the window through the Dispatcher and
                // shows the exception message.
                try
                {
                    // Card terminal, wallet, voucher and event-charge tenders are checked here
                    // because they go through the server reversal. Each response collection may be
                    // null, so each check counts null as "no payments".
                    if ((FirstPayViewModel.FirstPayResponseCollection != null ? FirstPayViewModel.FirstPayResponseCollection.Any() : false) ||
                            (SoundPaymentsViewModel.FirstPayResponseCollection != null ? SoundPaymentsViewModel.FirstPayResponseCollection.Any() : false) ||
                            this.VoucherViewModel.Amounts.Any() || (CustomerPayByWalletViewModel.CustomerWalletFirstPayResponseCollection != null ? CustomerPayByWalletViewModel.CustomerWalletFirstPayResponseCollection.Any() : false) ||
                            (POSLinkPaymentsViewModel.FirstPayResponseCollection != null ? POSLinkPaymentsViewModel.FirstPayResponseCollection.Any() : false) || (cardConnectViewModel.CardConnectResponseCollection != null ? cardConnectViewModel.CardConnectResponseCollection.Any() : false) ||
                            (cloverConnectViewModel.CardConnectResponseCollection != null ? cloverConnectViewModel.CardConnectResponseCollection.Any() : false)
                            || (FirstPayCloverConnectViewModel.FirstPayResponseCollection != null ? FirstPayCloverConnectViewModel.FirstPayResponseCollection.Any() : false)
                            || this.EventChargeViewModel.Amounts.Any()
                            )
                    {
                        // Answering No leaves the window open, with every tender and the busy flag
                        // untouched.
                        if (MessageBox.Show("WARNING!!!  If you close this Split Pay Window, your payments will be voided to prevent the double charge. Are you sure you wish to proceed ?", "Active Payments", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                        {
                            IsSplitPayBusy = true;
                            MessageList messageListForVoidPaxPaymentTransactions = new MessageList();
                            messageListForVoidPaxPaymentTransactions.VoidTransaction = new List<VoidTransaction>();
                            messageListForVoidPaxPaymentTransactions.failureCount = 0;
                            // Pax (POSLink) transactions are voided on their terminals first, and
                            // the resulting VoidTransaction list becomes the payment_info for the
                            // server reversal. If no Pax payments exist, the list stays empty and
                            // is still sent.
                            if (POSLinkPaymentsViewModel.FirstPayResponseCollection != null && POSLinkPaymentsViewModel.FirstPayResponseCollection.Any())
                            {
                                // Only entries whose PaymentType matches POSLinkPayments, compared
                                // case-insensitively, decide whether to void, but the void call is
                                // given the whole collection.
                                var _Pax = POSLinkPaymentsViewModel.FirstPayResponseCollection.AsEnumerable().Where(a => a.PaymentType.ToLower() == "POSLinkPayments".ToLower()).ToList();
                                if (_Pax != null && _Pax.Count > 0)
                                {
                                    // For all Pax paymentTransaction in a order void paymentTransaction on separate terminals
                                    messageListForVoidPaxPaymentTransactions = POSLinkPaymentsViewModel.VoidPOSLinkTransaction(POSLinkPaymentsViewModel.FirstPayResponseCollection);
                                    // If any terminal void fails, the server reversal is skipped
                                    // and the window stays open. The busy flag is cleared so the
                                    // cashier can try again.
                                    if (messageListForVoidPaxPaymentTransactions.failureCount > 0)
                                    {
                                        IsSplitPayBusy = false;
                                        // The per-terminal failure messages are listed one per
                                        // line under the heading.
                                        MessageBox.Show("Order cannot be voided !" + Environment.NewLine + string.Join(Environment.NewLine, messageListForVoidPaxPaymentTransactions.MessageListArray));
                                        return;
                                    }

                                 }
                            }

                            #region change in request structure for reverse(void) payment
                            // The callback may run off the UI thread, which is why window closing
                            // and collection clearing are marshalled through the Dispatcher below.
                            POSDataAccess.ReversePayment(new
                            {
                                order_id = POSOrder.ID,
                                payment_info = messageListForVoidPaxPaymentTransactions.VoidTransaction
                            }, xx =>
                            {
                                // The busy flag is cleared first so that every exit path below
                                // leaves the screen usable.
                                IsSplitPayBusy = false;
                                // On 401 the window closes and the user is logged out. No local
                                // tender list is cleared on this path.
                                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        window.Close();
                                    });
                                    // Logout runs after the window has closed, so the split-pay
                                    // window is not left open behind the login flow.
                                    LogoutonUnAuthorizedAccess();
                                    return;
                                }
                                else if (xx.StatusCode == HttpStatusCode.OK)
                                {
                                    Response response = null;
                                    try
                                    {
                                        // If the body cannot be parsed, response stays null and
                                        // the code falls through to the unprocessable-response
                                        // path. The window is then closed a second time and two
                                        // messages are shown.
                                        response = JsonConvert.DeserializeObject<Response>(xx.Content);
                                    }
                                    catch (Exception ex)
                                    {
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            window.Close();
                                        });
                                        MessageBox.Show(ex.Message);
                                    }

                                    if (response != null)
                                    {
                                        // Local tender lists are cleared only when the server
                                        // reports Status 1 and at least one tender is still
                                        // recorded. Otherwise the callback ends without closing
                                        // the window.
                                        if (response.Status == 1 && (CardViewModel.Cards.Any() || CashViewModel.Amounts.Any() || EventChargeViewModel.Amounts.Any()
                                                 || ((FirstPayViewModel.FirstPayResponseCollection != null ? FirstPayViewModel.FirstPayResponseCollection.Any() : false) || CheckViewModel.Amounts.Any() || VoucherViewModel.Amounts.Any() || MembershipIdViewModel.Amounts.Any() || CustomPaymentViewModel.Amounts.Any()
                                                 || (SoundPaymentsViewModel.FirstPayResponseCollection != null ? SoundPaymentsViewModel.FirstPayResponseCollection.Any() : false)
                                                 || (POSLinkPaymentsViewModel.FirstPayResponseCollection != null ? POSLinkPaymentsViewModel.FirstPayResponseCollection.Any() : false)
                                                 || (CustomerPayByWalletViewModel.CustomerWalletFirstPayResponseCollection != null ? CustomerPayByWalletViewModel.CustomerWalletFirstPayResponseCollection.Any() : false)
                                                 || (cardConnectViewModel.CardConnectResponseCollection != null ? cardConnectViewModel.CardConnectResponseCollection.Any() : false)
                                                 || (cloverConnectViewModel.CardConnectResponseCollection != null ? cloverConnectViewModel.CardConnectResponseCollection.Any() : false)
                                                 || (FirstPayCloverConnectViewModel.FirstPayResponseCollection != null ? FirstPayCloverConnectViewModel.FirstPayResponseCollection.Any() : false)
                                                   )
                                            ))
                                        {
                                            // Once the server confirms, every tender list is
                                            // cleared, including tenders with no server-side
                                            // reversal such as cash and check.
                                            Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                // Null-conditional clears tolerate response
                                                // collections that were never created. A plain Clear
                                                // call is used only for POSOrder.PaymentList.
                                                CardViewModel.Cards?.Clear();
                                                FirstPayViewModel.FirstPayResponseCollection?.Clear();
                                                SoundPaymentsViewModel.FirstPayResponseCollection?.Clear();
                                                POSLinkPaymentsViewModel.FirstPayResponseCollection?.Clear();
                                                CashViewModel.Amounts?.Clear();
                                                CheckViewModel.Amounts?.Clear();
                                                VoucherViewModel.Amounts?.Clear();
                                                MembershipIdViewModel.Amounts?.Clear();
                                                CustomPaymentViewModel.Amounts?.Clear();
                                                CustomerPayByWalletViewModel.CustomerWalletFirstPayResponseCollection?.Clear();
                                                // The order's PaymentList is cleared together with
                                                // the tender lists, so the order carries no reversed
                                                // payments once the window closes.
                                                POSOrder.PaymentList.Clear();
                                                cardConnectViewModel.CardConnectResponseCollection?.Clear();
                                                cloverConnectViewModel.CardConnectResponseCollection?.Clear();
                                                FirstPayCloverConnectViewModel.FirstPayResponseCollection?.Clear();
                                                EventChargeViewModel.Amounts?.Clear();
                                                // The reload is queued with BeginInvoke so it runs
                                                // after this Invoke block, including the window
                                                // close, has finished. The shared order list and the
                                                // selected order are then updated from the server
                                                // copy.
                                                Application.Current.Dispatcher.BeginInvoke(
                                                    new Action(
                                                        () => {
                                                            var updatedOrder = POSApp.Data.DataModels.POSOrder.Get(POSOrder.ID);
                                                            // If the shared order list has not been loaded, the
                                                            // order is still fetched again but nothing is
                                                            // updated with it.
                                                            if (ApplicationData.Instance.AllPOSOrders != null)
                                                            {
                                                                // The cached order is looked up by ID and updated in
                                                                // place, so other views holding that instance see
                                                                // the refreshed payments.
                                                                var PO = ApplicationData.Instance.AllPOSOrders?.Where(x => x.ID == POSOrder.ID)?.FirstOrDefault();
                                                                PO?.UpdateWithResponse(updatedOrder);

                                                                // The selected order is refreshed first, and then
                                                                // the order view model is pointed at the cached
                                                                // instance that has just been updated.
                                                                ApplicationData.Instance.OrderViewModel.RefreshSelectedOrder();
                                                                ApplicationData.Instance.OrderViewModel.POSOrder = ApplicationData.Instance.AllPOSOrders?.Where(x => x.ID == POSOrder.ID)?.FirstOrDefault();
                                                            }
                                                        }
                                                        )
                                                    );
                                                // The close runs in the same Invoke as the clearing,
                                                // so the tender lists are already empty when the
                                                // window closes.
                                                window.Close();
                                            });
                                            return;
                                        }
                                        else if (response.Status != 1)
                                        {
                                            // With a status other than 1, the message is shown and
                                            // the window stays open with its tenders intact. The
                                            // busy flag was already cleared at the top of the
                                            // callback.
                                            this.HandleResponseMessage("Order cannot be voided !");
                                        }
                                    }
                                    else
                                    {
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            window.Close();
                                        });
                                        this.HandleUnprocessableResponseErrorMessage(true);
                                        return;
                                    }
                                }
                                else
                                {
                                    // Any status other than 401 or 200 closes the window and shows
                                    // the unprocessable-response message, leaving every local
                                    // tender list as it was.
                                    Application.Current.Dispatcher.Invoke(() =>
                                    {
                                        window.Close();
                                    });
                                    this.HandleUnprocessableResponseErrorMessage(true);
                                }
                            });
                            #endregion
                        }
                    }
                    else if (CardViewModel.Cards.Any() || CashViewModel.Amounts.Any() || ((FirstPayViewModel.FirstPayResponseCollection != null ? FirstPayViewModel.FirstPayResponseCollection.Any() : false) || CheckViewModel.Amounts.Any() || VoucherViewModel.Amounts.Any() || MembershipIdViewModel.Amounts.Any() || CustomPaymentViewModel.Amounts.Any()
                                                 || (SoundPaymentsViewModel.FirstPayResponseCollection != null ? SoundPaymentsViewModel.FirstPayResponseCollection.Any() : false) || (CustomerPayByWalletViewModel.CustomerWalletFirstPayResponseCollection != null ? CustomerPayByWalletViewModel.CustomerWalletFirstPayResponseCollection.Any() : false)))
                    {
                        // This branch is reached only when none of the first branch's collections
                        // has entries, so only manual cards, cash, check, membership or custom
                        // amounts can make it true.
                        if (MessageBox.Show("WARNING!!!  If you close this Split Pay Window, your payments will be voided to prevent the double charge. Are you sure you wish to proceed ?", "Active Payments", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                        {
                            // No server call is made here. The recorded amounts are only discarded
                            // locally before the window closes.
                            CardViewModel.Cards?.Clear();
                            FirstPayViewModel.FirstPayResponseCollection?.Clear();
                            SoundPaymentsViewModel.FirstPayResponseCollection?.Clear();
                            CashViewModel.Amounts?.Clear();
                            CheckViewModel.Amounts?.Clear();
                            VoucherViewModel.Amounts?.Clear();
                            MembershipIdViewModel.Amounts?.Clear();
                            CustomPaymentViewModel.Amounts?.Clear();
                            CustomerPayByWalletViewModel.CustomerWalletFirstPayResponseCollection?.Clear();
                            window.Close();
                        }
                    }
                    else
                    {
                        // None of the checked collections has entries, so the window closes
                        // without a prompt.
                        window.Close();
                    }
                }
                catch(Exception ex)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        window.Close();
                    });
                    MessageBox.Show(ex.Message);
                }

            }
            #endregion
            else if (window != null && CanClose)
            {
                // With partial payment on or the order complete, the tabs are reset, which stops
                // swipe listeners, and the window closes with all tenders kept.
                PaymentTabsControlIndex = 0;
                window.Close();
            }
        }
        /// <summary>
        /// The tip-and-signature dialog opens only for a successful response, on terminals with the
        /// setting enabled, and for the listed payment types. It is queued on the UI thread and
        /// shown modally over the main window.
        /// </summary>
        public void AddTipAndSignature(OrderPaymentResponseBody paymentResponse, decimal? pTipAmountBeforePayment)
        {
            #region Tip and signature
            // A null response or record gives a null status, which skips the dialog.
            if (paymentResponse?.Record?.Status == "success")
            {
                // Only an explicit true enables the dialog. A false or missing terminal setting
                // skips it.
                if (ApplicationData.Instance.CurrentTerminal.EnableSignatureAndTipAfterPayment == true)
                {
                    // Both arrays hold the same types, so a match in either one gives the same
                    // result.
                    string[] PaymentMethodsWhichShouldShowTipAndSignatureScreenAfterCompletePayment = new[]
                                        {
                                            "membership_id",
                                            "credit_voucher",
                                            "firstpay",
                                            "soundpayments",
                                            "poslinkpayments",
                                            "cardconnect",
                                            "cloverconnect",
                                            "custom"
                                        };
                    string[] PaymentMethodsWhichShouldShowTipAndSignatureScreenAfterComplete = new[]
                                        {
                                            "membership_id",
                                            "credit_voucher",
                                            "firstpay",
                                            "soundpayments",
                                            "poslinkpayments",
                                            "cardconnect",
                                            "cloverconnect",
                                            "custom"
                                        };
                    // The type match is exact and case-sensitive. A type such as "FirstPay" would
                    // not match "firstpay" and would open no dialog.
                    if ((PaymentMethodsWhichShouldShowTipAndSignatureScreenAfterCompletePayment.Contains(paymentResponse?.Record?.Type)) || PaymentMethodsWhichShouldShowTipAndSignatureScreenAfterComplete.Contains(paymentResponse?.Record?.Type))
                    {
                        // BeginInvoke returns at once, so this method returns to the raising view
                        // model before the dialog opens.
                        Application.Current.Dispatcher.BeginInvoke(
                                        new Action(() =>
                                        {
                                            ApplicationLogger.Info("launching SplitPaymentModeWindowViewModel - AddSignitureWithTip");
                                            long? paymentId = paymentResponse?.Record?.Id;
                                            // The order is reloaded by ID so the dialog works on
                                            // current server data rather than this window's copy.
                                            AddSignitureWithTip addSignitureWithTip = new AddSignitureWithTip(EventAggregator, POSOrder.Get(POSOrder.ID), false, null, false, true, paymentId) { Owner = Application.Current.MainWindow };
                                            // The dialog is modal and owned by the main window, so
                                            // the main window cannot be used until it closes.
                                            addSignitureWithTip.ShowDialog();
                                        })
                                    );
                    }
                }
            }

            #endregion
        }
    }

}

/*
 * View model behind a popup that refunds one order across several payment methods at once. The
 * constructor keeps the order id and owning window, then InitCommand builds the custom
 * payment-type radio list and wires the bound commands. Properties raise change notifications for
 * the view. Setting one of the Is*Payment flags to true calls StopSwipeDetection, picks a
 * MultiRefundTypeValues entry for RefundType and usually clears the matching identifier fields.
 * ValidateAndCreateMultiPayArray must run before OnMultiPaymentOption. It checks the entered
 * amounts and identifiers in PaymentTypeListForAddTips and RefundOptionsForMultiPayment and fills
 * MultiPayArray. OnMultiPaymentOption then sends that array with the totals and line items through
 * RefundMultiOrderPayment.
 */
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using MTSCRANET;
using RestSharp;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.ViewModels.SplitPayment;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Register;
using POSApp.Events;
using POSApp.Handler;
using POSLink;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using PusherClient;
using System.Collections.ObjectModel;
using POSApp.Extensions;
using Microsoft.Web.WebView2.Core;
using Northwoods.GoXam;
using System.Windows.Media;
using Newtonsoft.Json;
using Brushes = System.Windows.Media.Brushes;
using System.ComponentModel;
using System.Drawing;

namespace POSApp.ViewModels
{
    [Export(typeof(MultiRefundOrderPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MultiRefundOrderPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Handler property.
        /// </summary>
        public MTSCRAHandler mTSCRAHandler { get; set; }

        #region Variables
        private MTSCRA mTSCRA;
        private List<MTSCRA> m_SCRAList;
        private ObservableCollection<AlreadyRefundItemsForMultiPay> refundedItems;
        /// <summary>
        /// Nullable, but the constructor always assigns it. It is sent as orderId in the request
        /// built by OnMultiPaymentOption.
        /// </summary>
        private long? OrderId;
        private OrderDetail order;
        private ObservableCollection<OrderDetailMenuItem> orderedItems;
        private ObservableCollection<MultiRefundOrderDetails> menuItemsCollection;
        private double totalitems;
        private double totalcost;
        private double refundAmount;
        private decimal refundTax;
        private decimal refundServiceCharge;
        /// <summary>
        /// Starts at zero rather than null. It is sent as loyaltyPoint in the refund request and
        /// shown by SplitTotalText when the refund is loyalty-only.
        /// </summary>
        private decimal? loyaltyPoint = default(decimal);
        private double totalrefund;
        private int checkedItemsCount;
        private string description;
        private string notes;
        private bool showPaymentPopup;
        private string cardNum;
        private bool isCashPayment;
        private bool isCreditVoucherPayment;
        private bool isCreditCardPayment;
        private bool isMembershipIdPayment;
        private bool isGiftVoucherPayment;
        private bool isLoyaltyPayment;
        private bool isCheckPayment;
        private string refundType;
        private string _membershipId;
        private string creditVoucherNumber;
        private string checkNo;
        private ObservableCollection<OrderDetail> refundedOrdersItems;
        private ObservableCollection<OrderRefundItem> refundedOrders;
        private bool isBusy;
        private bool isCheckAll;
        /// <summary>
        /// While true, OnUnCheckAllItems does nothing. OnCheckAllItems sets it back to false before
        /// checking items.
        /// </summary>
        private bool isUncheckFromEvent;
        private ObservableCollection<TeeBooking> teeBookingsList;
        private ObservableCollection<OrderLineItem> eventItems;
        private ObservableCollection<MembershipPayment> membershipPayments;
        private ObservableCollection<TeeGroupBookingCheckin> teegroupBookings;
        private bool isLoyaltyApplicable;
        private bool isConvenienceFeeApplicable;
        private bool isConvenienceFeeApplicableDebit;

        private bool isRaincheckVoucherPayment;
        private string raincheckVoucherNumber;
        private bool isEventChargePayment;
        private string eventChargeEventId;
        /// <summary>
        /// Public field that backs IsTswTransaction. Writing the field directly skips the change
        /// notification the property raises.
        /// </summary>
        public bool isTswTransaction = false;
        /// <summary>
        /// Public field that backs IsRaincheckFromTeeSheet. A direct write to it raises no change
        /// notification.
        /// </summary>
        public bool isRaincheckFromTeeSheet = false;

        //Multi pay
        private decimal splitAmountTotal = default(decimal);
        /// <summary>
        /// Filled by ValidateAndCreateMultiPayArray with one entry per payment line whose amount is
        /// zero or more. It is cleared when validation fails at the end of that method, and sent as
        /// multiPayArray in the refund request.
        /// </summary>
        private List<IntendedRefundPaymentMethods> multiPayArray;
        /// <summary>
        /// Refund destinations that are not tied to an original payment.
        /// ValidateAndCreateMultiPayArray gives their entries OriginalPaymentMethodId 0 and uses
        /// their Type without mapping it.
        /// </summary>
        private List<SplitRefundPayment> _RefundOptionsForMultiPayment;

        private Visibility hideCreditCardNum;
        private bool uiInstructionIsEnable;
        private POSOrder customerOrder;
        private OrderDetail initialOrderDetail;
        /// <summary>
        /// Set by ValidateAndCreateMultiPayArray. It is true once any check there has shown a
        /// message and stopped the walk.
        /// </summary>
        private bool showError;
        private ObservableCollection<teeBookingItemDetails> teeBookingOrderItem;
        private ObservableCollection<teeGroupBookingItemDetails> teeGroupBookingOrderItem;
        #endregion

        /// <summary>
        /// Refund status popup.
        /// </summary>
        private RefundProcessPopup refundProcessPopup;

        /// <summary>
        /// Refundable order window.
        /// </summary>
        public MultiRefundOrderPopup refundOrderPopup;

        #region Constructor

        /// <summary>
        /// Stores the order id and the window, then builds the commands. No data is loaded here.
        /// </summary>
        public MultiRefundOrderPopupViewModel(long orderId, MultiRefundOrderPopup refundOrderPopup)
        {
            OrderId = orderId;
            this.refundOrderPopup = refundOrderPopup;
            InitCommand();
        }

        #endregion

        #region Properties

        public ObservableCollection<AlreadyRefundItemsForMultiPay> RefundedItems
        {
            get
            {
                return refundedItems;
            }
            set
            {
                refundedItems = value;
                RaisePropertyChanged("RefundedItems");
            }
        }

        public OrderDetail Order
        {
            get { return order; }
            set
            {
                order = value;
                RaisePropertyChanged("Order");
            }
        }

        public ObservableCollection<OrderDetailMenuItem> OrderedItems
        {
            get { return orderedItems; }
            set
            {
                orderedItems = value;
                RaisePropertyChanged("OrderedItems");
            }
        }

        public ObservableCollection<MultiRefundOrderDetails> MenuItemsCollection
        {
            get { return menuItemsCollection; }
            set
            {
                menuItemsCollection = value;
                RaisePropertyChanged("MenuItemsCollection");
            }
        }

        public double Totalitems
        {
            get
            {
                return totalitems;
            }
            set
            {
                totalitems = value;
                RaisePropertyChanged("Totalitems");
            }
        }

        public double Totalcost
        {
            get
            {
                return totalcost;
            }
            set
            {
                totalcost = value;
                RaisePropertyChanged("Totalcost");
            }
        }

        public double RefundAmount
        {
            get
            {
                return refundAmount;
            }
            set
            {
                refundAmount = value;
                RaisePropertyChanged("RefundAmount");
            }
        }

        public decimal RefundTax
        {
            get
            {
                return refundTax;
            }
            set
            {
                refundTax = value;
                RaisePropertyChanged("RefundTax");
            }
        }

        public decimal RefundServiceCharge
        {
            get
            {
                return refundServiceCharge;
            }
            set
            {
                refundServiceCharge = value;
                RaisePropertyChanged("RefundServiceCharge");
            }
        }

        /// <summary>
        /// Also notifies SplitTotalText, because that text shows these points for a loyalty-only
        /// refund.
        /// </summary>
        public decimal? LoyaltyPoint
        {
            get
            {
                return loyaltyPoint;
            }
            set
            {
                loyaltyPoint = value;
                RaisePropertyChanged("LoyaltyPoint");
                RaisePropertyChanged("SplitTotalText");
            }
        }

        public double Totalrefund
        {
            get
            {
                return totalrefund;
            }
            set
            {
                totalrefund = value;
                RaisePropertyChanged("Totalrefund");
            }
        }

        public int CheckedItemsCount
        {
            get
            {
                return checkedItemsCount;
            }
            set
            {
                checkedItemsCount = value;
                RaisePropertyChanged("CheckedItemsCount");
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged("description");
            }
        }

        public string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
                RaisePropertyChanged("Notes");
            }
        }

        public bool ShowPaymentPopup
        {
            get
            {
                return showPaymentPopup;
            }
            set
            {
                showPaymentPopup = value;
                RaisePropertyChanged("ShowPaymentPopup");
            }
        }

        public string CardNum
        {
            get
            {
                return cardNum;
            }
            set
            {
                cardNum = value;
                RaisePropertyChanged("CardNum");
            }
        }

        /// <summary>
        /// Only a true value triggers the side effects. Setting false just stores and notifies, so
        /// RefundType keeps whatever was last chosen.
        /// </summary>
        public bool IsCashPayment
        {
            get
            {
                return isCashPayment;
            }
            set
            {
                isCashPayment = value;
                if (isCashPayment)
                {
                    StopSwipeDetection();
                    RefundType = MultiRefundTypeValues.Cash;
                }
                RaisePropertyChanged("IsCashPayment");
            }
        }

        /// <summary>
        /// Unlike most flags, this one also calls InitiateCardSwipe after StopSwipeDetection. It
        /// clears _MembershipId and CreditVoucherNumber, so each new selection starts with empty
        /// inputs.
        /// </summary>
        public bool IsCreditVoucherPayment
        {
            get
            {
                return isCreditVoucherPayment;
            }
            set
            {
                isCreditVoucherPayment = value;
                if (isCreditVoucherPayment)
                {
                    StopSwipeDetection();
                    InitiateCardSwipe();
                    RefundType = MultiRefundTypeValues.RefundVoucher;
                    _MembershipId = string.Empty;
                    CreditVoucherNumber = string.Empty;
                }
                RaisePropertyChanged("IsCreditVoucherPayment");
            }
        }

        /// <summary>
        /// Leaves the identifier fields untouched, unlike the membership and voucher flags.
        /// </summary>
        public bool IsCreditCardPayment
        {
            get
            {
                return isCreditCardPayment;
            }
            set
            {
                isCreditCardPayment = value;
                if (isCreditCardPayment)
                {
                    StopSwipeDetection();
                    RefundType = MultiRefundTypeValues.CreditCard;
                }
                RaisePropertyChanged("IsCreditCardPayment");
            }
        }

        /// <summary>
        /// Clears _MembershipId and CreditVoucherNumber when selected, so an id typed for an
        /// earlier method is not carried over.
        /// </summary>
        public bool IsMembershipIdPayment
        {
            get
            {
                return isMembershipIdPayment;
            }
            set
            {
                isMembershipIdPayment = value;
                if (isMembershipIdPayment)
                {
                    StopSwipeDetection();
                    RefundType = MultiRefundTypeValues.Membership;
                   _MembershipId = string.Empty;
                    CreditVoucherNumber = string.Empty;
                }
                RaisePropertyChanged("IsMembershipIdPayment");
            }
        }

        public bool IsGiftVoucherPayment
        {
            get
            {
                return isGiftVoucherPayment;
            }
            set
            {
                isGiftVoucherPayment = value;
                if (isGiftVoucherPayment)
                {
                    StopSwipeDetection();
                    RefundType = MultiRefundTypeValues.GiftVoucher;
                    _MembershipId = string.Empty;
                    CreditVoucherNumber = string.Empty;
                }
                RaisePropertyChanged("IsGiftVoucherPayment");
            }
        }

        /// <summary>
        /// Selecting loyalty clears the identifiers. Together with PaymentTypeListForAddTips, it
        /// decides IsLoyaltyOnlyOrder.
        /// </summary>
        public bool IsLoyaltyPayment
        {
            get
            {
                return isLoyaltyPayment;
            }
            set
            {
                isLoyaltyPayment = value;
                if (isLoyaltyPayment)
                {
                    StopSwipeDetection();
                    RefundType = MultiRefundTypeValues.Loyalty;
                    _MembershipId = string.Empty;
                    CreditVoucherNumber = string.Empty;
                }
                RaisePropertyChanged("IsLoyaltyPayment");
            }
        }

        /// <summary>
        /// Leaves CheckNo as it was. The check number required later is read from each entry's own
        /// identifier in ValidateAndCreateMultiPayArray.
        /// </summary>
        public bool IsCheckPayment
        {
            get
            {
                return isCheckPayment;
            }
            set
            {
                isCheckPayment = value;
                if (isCheckPayment)
                {
                    StopSwipeDetection();
                    RefundType = MultiRefundTypeValues.Check;
                }
                RaisePropertyChanged("IsCheckPayment");
            }
        }

        public string RefundType
        {
            get
            {
                return refundType;
            }
            set
            {
                refundType = value;
                RaisePropertyChanged("RefundType");
            }
        }

        public string _MembershipId
        {
            get
            {
                return _membershipId;
            }
            set
            {
                _membershipId = value;
                RaisePropertyChanged("_MembershipId");
            }
        }

        public string CreditVoucherNumber
        {
            get
            {
                return creditVoucherNumber;
            }
            set
            {
                creditVoucherNumber = value;
                RaisePropertyChanged("CreditVoucherNumber");
            }
        }
        public string CheckNo
        {
            get
            {
                return checkNo;
            }
            set
            {
                checkNo = value;
                RaisePropertyChanged("CheckNo");
            }
        }

        public ObservableCollection<OrderDetail> RefundedOrdersItems
        {
            get { return refundedOrdersItems; }
            set
            {
                refundedOrdersItems = value;
                RaisePropertyChanged("RefundedOrdersItems");
            }
        }

        public ObservableCollection<OrderRefundItem> RefundedOrders
        {
            get { return refundedOrders; }
            set
            {
                refundedOrders = value;
                RaisePropertyChanged("RefundedOrders");
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// OnCheckAllItems resets this to false when it finds nothing left to check.
        /// </summary>
        public bool IsCheckAll
        {
            get { return isCheckAll; }
            set
            {
                isCheckAll = value;
                RaisePropertyChanged("IsCheckAll");
            }
        }

        public bool IsUncheckFromEvent
        {
            get { return isUncheckFromEvent; }
            set
            {
                isUncheckFromEvent = value;
                RaisePropertyChanged("IsUncheckFromEvent");
            }
        }

        public ObservableCollection<TeeBooking> TeeBookingsList
        {
            get { return teeBookingsList; }
            set
            {
                teeBookingsList = value;
                RaisePropertyChanged("TeeBookingsList");
            }
        }

        public ObservableCollection<OrderLineItem> EventItems
        {
            get { return eventItems; }
            set
            {
                eventItems = value;
                RaisePropertyChanged("EventItems");
            }
        }

        public ObservableCollection<MembershipPayment> MembershipPayments
        {
            get { return membershipPayments; }
            set
            {
                membershipPayments = value;
                RaisePropertyChanged("MembershipPayments");
            }
        }

        public ObservableCollection<TeeGroupBookingCheckin> TeegroupBookings
        {
            get { return teegroupBookings; }
            set
            {
                teegroupBookings = value;
                RaisePropertyChanged("TeegroupBookings");
            }
        }

        public bool IsLoyaltyApplicable
        {
            get { return isLoyaltyApplicable; }
            set
            {
                isLoyaltyApplicable = value;
                RaisePropertyChanged("isLoyaltyApplicable");
            }
        }

        public bool IsConvenienceFeeApplicable
        {
            get { return isConvenienceFeeApplicable; }
            set
            {
                isConvenienceFeeApplicable = value;
                RaisePropertyChanged("IsConvenienceFeeApplicable");
            }
        }

        public bool IsConvenienceFeeApplicableDebit
        {
            get { return isConvenienceFeeApplicableDebit; }
            set
            {
                isConvenienceFeeApplicableDebit = value;
                RaisePropertyChanged("IsConvenienceFeeApplicableDebit");
            }
        }

        /// <summary>
        /// Mirrors IsCreditVoucherPayment: it calls StopSwipeDetection and then InitiateCardSwipe.
        /// It clears RaincheckVoucherNumber instead of CreditVoucherNumber.
        /// </summary>
        public bool IsRaincheckVoucherPayment
        {
            get
            {
                return isRaincheckVoucherPayment;
            }
            set
            {
                isRaincheckVoucherPayment = value;
                if (isRaincheckVoucherPayment)
                {
                    StopSwipeDetection();
                    InitiateCardSwipe();
                    RefundType = MultiRefundTypeValues.RaincheckVoucher;
                    _MembershipId = string.Empty;
                    RaincheckVoucherNumber = string.Empty;
                }
                RaisePropertyChanged("IsRaincheckVoucherPayment");
            }
        }

        public string RaincheckVoucherNumber
        {
            get
            {
                return raincheckVoucherNumber;
            }
            set
            {
                raincheckVoucherNumber = value;
                RaisePropertyChanged("RaincheckVoucherNumber");
            }
        }

        /// <summary>
        /// Only clears EventChargeEventId. An event id is required later for Event_Charge entries
        /// in ValidateAndCreateMultiPayArray.
        /// </summary>
        public bool IsEventChargePayment
        {
            get
            {
                return isEventChargePayment;
            }
            set
            {
                isEventChargePayment = value;
                if (isEventChargePayment)
                {
                    StopSwipeDetection();
                    RefundType = MultiRefundTypeValues.EventCharge;
                    EventChargeEventId = string.Empty;                    
                }
                RaisePropertyChanged("IsEventChargePayment");
            }
        }

        public string EventChargeEventId
        {
            get
            {
                return eventChargeEventId;
            }
            set
            {
                eventChargeEventId = value;
                RaisePropertyChanged("EventChargeEventId");
            }
        }

        public bool IsTswTransaction
        {
            get { return isTswTransaction; }
            set
            {
                isTswTransaction = value;
                RaisePropertyChanged("IsTswTransaction");
            }
        }

        public bool IsRaincheckFromTeeSheet
        {
            get
            {
                return isRaincheckFromTeeSheet;
            }
            set
            {
                isRaincheckFromTeeSheet = value;
                RaisePropertyChanged("IsRaincheckFromTeeSheet");
            }
        }

        /// <summary>
        /// Also notifies SplitTotalText, which formats this value when the refund is not
        /// loyalty-only.
        /// </summary>
        public decimal SplitAmountTotal
        {
            get { return splitAmountTotal; }
            set
            {
                splitAmountTotal = value;
                RaisePropertyChanged("SplitAmountTotal");
                RaisePropertyChanged("SplitTotalText");
            }
        }

        /// <summary>
        /// Read-only text with two formats. If IsLoyaltyPayment is set and the only entry is of
        /// type loyalty, LoyaltyPoint 12.5 shows as "12.5", 10 shows as "10", and null shows as "0"
        /// through the "0.##" format. Otherwise SplitAmountTotal is printed as is, for example
        /// 25.50m as "25.50" in a culture that uses a dot.
        /// </summary>
        public string SplitTotalText
        {
            get
            {
                if (!IsLoyaltyOnlyOrder)
                {
                    return SplitAmountTotal.ToString();
                }
                else
                {
                    return LoyaltyPoint.GetValueOrDefault().ToString("0.##");
                }
            }
        }

        /// <summary>
        /// Replaced with a new list at the start of each ValidateAndCreateMultiPayArray call, so
        /// anything bound to it sees a change notification.
        /// </summary>
        public List<IntendedRefundPaymentMethods> MultiPayArray
        {
            get { return multiPayArray; }
            set
            {
                multiPayArray = value;
                RaisePropertyChanged("MultiPayArray");
            }
        }

        public List<SplitRefundPayment> RefundOptionsForMultiPayment
        {
            get { return _RefundOptionsForMultiPayment; }
            set
            {
                _RefundOptionsForMultiPayment = value;
                RaisePropertyChanged("RefundOptionsForMultiPayment");
            }
        }

        public Visibility HideCreditCardNum
        {
            get { return hideCreditCardNum; }
            set
            {
                hideCreditCardNum = value;
                RaisePropertyChanged("HideCreditCardNum");
            }
        }

        public bool UiInstructionIsEnabled
        {
            get { return uiInstructionIsEnable; }
            set
            {
                uiInstructionIsEnable = value;
                RaisePropertyChanged("UiInstructionIsEnabled");
            }
        }

        #endregion

        #region Commands And Events

        /// <summary>
        /// Commands bound by the view. All are created in InitCommand, so they are available as
        /// soon as the constructor returns.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand RefundOrderCommand { get; set; }

        public ICommand CheckOrderCommand { get; set; }

        public ICommand UncheckOrderCommand { get; set; }

        public ICommand ClosePaymentPopupCommand { get; set; }

        public ICommand CheckAllItemsCommand { get; set; }

        public ICommand UnCheckAllItemsCommand { get; set; }

        #endregion

        #region Imports and Exports

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public event EventHandler AfterRefund;
        #endregion

        #region Methods

        /// <summary>
        /// CustomPaymentTypeSetup runs first, so the radio list exists before the view binds to it.
        /// PaymentTypeListForAddTips starts as an empty list, so the first loop of
        /// ValidateAndCreateMultiPayArray finds nothing rather than a null.
        /// </summary>
        private void InitCommand()
        {
            //Set up CustomPaymentType
            CustomPaymentTypeSetup();

            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            RefundOrderCommand = new DelegateCommand(OnRefundOrder);
            CheckOrderCommand = new DelegateCommand<object>(OnCheckOrder);
            UncheckOrderCommand = new DelegateCommand<object>(OnUncheckOrder);
            ClosePaymentPopupCommand = new DelegateCommand(OnClosePaymentPopup);
            CheckAllItemsCommand = new DelegateCommand(OnCheckAllItems);
            UnCheckAllItemsCommand = new DelegateCommand(OnUnCheckAllItems);
            PaymentTypeListForAddTips = new List<SplitRefundPayment>();
        }

        List<int> noOfHoles;
        /// <summary>
        /// Returns 0 through 18 (19 entries) when the argument is 18. Any other value, such as 9 or
        /// 27, gives 0 through 9 (10 entries). Each call replaces noOfHoles.
        /// </summary>
        public List<int> FillDropDown(int holeIs18)
        {
            noOfHoles = new List<int>();
            for (int i = 0; i <= (holeIs18 == 18 ? 18 : 9); i++)
                noOfHoles.Add(i);
            return noOfHoles;
        }

        List<CustomPaymentTypesRadioButtonList> customPaymentTypeRadioButtonList;
        public List<CustomPaymentTypesRadioButtonList> CustomPaymentTypeRadioButtonList
        {
            get { return customPaymentTypeRadioButtonList; }
            set
            {
                customPaymentTypeRadioButtonList = value;
                RaisePropertyChanged("CustomPaymentTypeRadioButtonList");
            }
        }
        /// <summary>
        /// Builds radio entries from ApplicationData.Instance.CustomPaymentTypes. When that list is
        /// null or empty, CustomPaymentTypeRadioButtonList is left as it was, which is null on the
        /// first call. Each type not marked deleted becomes an unchecked, visible entry with no
        /// identifier.
        /// </summary>
        public void CustomPaymentTypeSetup()
        {
            var paymentTypes = ApplicationData.Instance.CustomPaymentTypes;
            if (paymentTypes != null && paymentTypes.Count > 0)
            {
                var filtered_CustomTypeList = paymentTypes.Where(x => x.IsDeleted == false).ToList();
                CustomPaymentTypeRadioButtonList = new List<CustomPaymentTypesRadioButtonList>();
                foreach (var item in filtered_CustomTypeList)
                {
                    CustomPaymentTypeRadioButtonList.Add(new CustomPaymentTypesRadioButtonList()
                    {
                        Id = item.Id,
                        Name = item.Name,
                        IsChecked = false,
                        CustomPaymentIdentifier = null,
                        IsVisible = true
                    });
                }
            }
        }

        /// <summary>
        /// Passes every item of every group to OnUncheckOrder, including items already marked
        /// Returned. Any exception is swallowed, so a failure part way leaves the earlier items
        /// unchecked and the later ones unchanged.
        /// </summary>
        private void OnUnCheckAllItems()
        {
            try
            {
                if (!IsUncheckFromEvent)
                {
                    if (MenuItemsCollection != null && MenuItemsCollection.Count > 0)
                    {
                        for (int i = 0; i < MenuItemsCollection.Count; i++)
                        {
                            ObservableCollection<MultiOrderedItemDetails> orderItem = MenuItemsCollection[i].OrderItem;
                            if (orderItem != null && orderItem.Count > 0)
                            {
                                for (int j = 0; j < orderItem.Count; j++)
                                {
                                    OnUncheckOrder(orderItem[j]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets IsChecked directly on each item whose ItemStatus is not exactly "Returned" (the
        /// comparison is case-sensitive). It does not go through OnCheckOrder. isChecked records
        /// whether at least one item was checked.
        /// </summary>
        private void OnCheckAllItems()
        {
            bool isChecked = false;
            IsUncheckFromEvent = false;
            if (MenuItemsCollection != null && MenuItemsCollection.Count > 0)
            {
                foreach (MultiRefundOrderDetails item in MenuItemsCollection)
                {
                    ObservableCollection<MultiOrderedItemDetails> orderItem = item.OrderItem;
                    if (orderItem != null && orderItem.Count > 0)
                    {
                        foreach (MultiOrderedItemDetails itemDetails in orderItem)
                        {
                            if (itemDetails.ItemStatus != "Returned")
                            {
                                itemDetails.IsChecked = true;
                                isChecked = true;
                            }
                        }
                    }
                }
            }

            // An empty collection forces isChecked to true, so only the "No items for refund"
            // message shows. Without that, the "already refunded" message would follow it.
            if (MenuItemsCollection != null && MenuItemsCollection.Count == 0)
            {
                isChecked = true;
                IsCheckAll = false;
                HandleResponseMessage("No items for refund", null);
            }
            // Reached when every item is Returned, for example three items all marked Returned. It
            // is also reached when MenuItemsCollection is null, because both checks above are
            // skipped and isChecked stays false.
            if (!isChecked)
            {
                IsCheckAll = false;
                HandleResponseMessage("Items are already refunded", null);
            }
        }

        List<SplitRefundPayment> _PaymentTypeListForAddTips;
        /// <summary>
        /// Entries stand for the order's original payments. Each Id becomes
        /// OriginalPaymentMethodId, each Amount caps its refund, and AlreadyRefunded adjusts that
        /// cap. It also notifies SplitTotalText because IsLoyaltyOnlyOrder reads this list.
        /// </summary>
        public List<SplitRefundPayment> PaymentTypeListForAddTips
        {
            get { return _PaymentTypeListForAddTips; }
            set
            {
                _PaymentTypeListForAddTips = value;
                RaisePropertyChanged("PaymentTypeListForAddTips");
                RaisePropertyChanged("SplitTotalText");
            }
        }

        bool shouldRefundReceiptPrint;
        public bool ShouldRefundReceiptPrint
        {
            get { return shouldRefundReceiptPrint; }
            set
            {
                shouldRefundReceiptPrint = value;
                RaisePropertyChanged("ShouldRefundReceiptPrint");
            }
        }

        /// <summary>
        /// True only when loyalty is the selected method and the list holds exactly one entry, of
        /// type "loyalty". Two entries, or a lone entry of any other type, give false.
        /// </summary>
        private bool IsLoyaltyOnlyOrder
        {
            get
            {
                return IsLoyaltyPayment && PaymentTypeListForAddTips != null && PaymentTypeListForAddTips.Count == 1 && PaymentTypeListForAddTips[0].Type == "loyalty";
            }
        }

        public AddSignitureWithTip addSignitureWithTip;
        public List<long> SignedForOriginalPaymentMethodIds;

        /// <summary>
        /// Two passes build MultiPayArray. First come the original payments in
        /// PaymentTypeListForAddTips, with their type mapped through ChangePaymentType. Then come
        /// the extra options in RefundOptionsForMultiPayment, whose Type is used as is. The first
        /// failing check shows a MessageBox, sets showError and breaks out of the current loop, so
        /// later entries are not examined.
        /// </summary>
        public void ValidateAndCreateMultiPayArray()
        {
            MultiPayArray = new List<IntendedRefundPaymentMethods>();

            showError = false;
            foreach (var m in PaymentTypeListForAddTips)
            {
                if (m.Type == "loyalty") // dont add it to array .... will be handle outside since it is not a payment method
                    continue;

                string refundType = ChangePaymentType(m.Type);

                // All five voucher titles are sent under the type ChangePaymentType gives for
                // "Gift Voucher". Their identifier is nulled, so CreatePaymentObject later returns
                // an empty ExpandoObject for them.
                if (m.Title == "Gift Voucher" || m.Title == "Award Voucher" || m.Title == "CreditBook Voucher" || m.Title == "Raincheck Voucher" || m.Title == "Refund Voucher")
                {
                    refundType = ChangePaymentType("Gift Voucher");
                    m.RefundIdentifier = null;
                }

                // A null or empty amount skips the entry entirely. Text that is not a number makes
                // Convert.ToDecimal throw, and this method does not catch it.
                if (!string.IsNullOrEmpty(m.RefundAmount1))
                {
                    decimal refundAmount = Convert.ToDecimal(m.RefundAmount1);


                    // Negative amounts are skipped without a message. Zero passes and still adds
                    // an entry, which satisfies the at-least-one rule below.
                    if (refundAmount >= 0)
                    {

                        if (refundAmount > 0)
                        {
                            // Compares the refund minus AlreadyRefunded with the paid Amount. With
                            // Amount 50 and AlreadyRefunded 20, a refund of 40 gives 20 and
                            // passes, while 75 gives 55 and fails.
                            if ((refundAmount + (-1 * m.AlreadyRefunded.GetValueOrDefault())) > m.Amount)
                            {
                                MessageBox.Show("Refund amount cannot be greater than paid amount!" + (m.AlreadyRefunded > 0 ? "\n Already Refunded Amount " + m.AlreadyRefunded:""));
                                showError = true;
                                break;
                            }
                        }

                        // Identifier checks depend on the mapped type. Membership_Id, Check,
                        // Custom and Event_Charge each need a non-empty RefundIdentifier; other
                        // types need none.
                        if (refundType == "Membership_Id" && string.IsNullOrEmpty(m.RefundIdentifier))
                        {
                            MessageBox.Show("Please enter Membership Id");
                            showError = true;
                            break;
                        }
                        if (refundType == "Check" && string.IsNullOrEmpty(m.RefundIdentifier))
                        {
                            MessageBox.Show("Please enter Check Number");
                            showError = true;
                            break;
                        }
                        if (refundType == "Custom" && string.IsNullOrEmpty(m.RefundIdentifier))
                        {
                            MessageBox.Show("Please enter Payment Identifier");
                            showError = true;
                            break;
                        }
                        if (refundType == "Event_Charge" && string.IsNullOrEmpty(m.RefundIdentifier))
                        {
                            MessageBox.Show("Please enter Event Id");
                            showError = true;
                            break;
                        }

                        //method to create payment with identifier & customType if needed;
                        var payment = CreatePaymentObject(m.RefundIdentifier, m.CustomPaymentTypeId);

                        // OriginalPaymentMethodId links this refund line to the payment it returns
                        // money from.
                        var multiPay = new IntendedRefundPaymentMethods()
                        {
                            OriginalPaymentMethodId = m.Id,
                            RefundType = refundType,
                            Amount = refundAmount,

                            Payment = payment
                        };

                        MultiPayArray.Add(multiPay);
                    }
                }

            }

            // The second list is only examined when every entry of the first passed.
            if (showError)
                return;

            // The same identifier rules as above, but read from Identifier. There is no
            // paid-amount cap, since these entries have no original payment.
            foreach (var m in RefundOptionsForMultiPayment)
            {
                if (!string.IsNullOrEmpty(m.RefundAmount1))
                {
                    decimal refundAmount = Convert.ToDecimal(m.RefundAmount1);

                    if (refundAmount >= 0)
                    {

                        if (m.Type == "Membership_Id" && string.IsNullOrEmpty(m.Identifier))
                        {
                            MessageBox.Show("Please enter Membership Id");
                            showError = true;
                            break;
                        }
                        if (m.Type == "Check" && string.IsNullOrEmpty(m.Identifier))
                        {
                            MessageBox.Show("Please enter Check Number");
                            showError = true;
                            break;
                        }
                        if (m.Type == "Custom" && string.IsNullOrEmpty(m.Identifier))
                        {
                            MessageBox.Show("Please enter Payment Identifier");
                            showError = true;
                            break;
                        }
                        if (m.Type == "Event_Charge" && string.IsNullOrEmpty(m.Identifier))
                        {
                            MessageBox.Show("Please enter Event Id");
                            showError = true;
                            break;
                        }

                        //method to create payment with identifier & customType if needed;
                        var payment = CreatePaymentObject(m.Identifier, m.CustomPaymentTypeId);

                        // OriginalPaymentMethodId 0 marks a refund line that does not come from
                        // one of the order's payments.
                        var multiPay = new IntendedRefundPaymentMethods()
                        {
                            OriginalPaymentMethodId = 0,
                            RefundType = m.Type,
                            Amount = refundAmount,

                            Payment = payment
                        };

                        MultiPayArray.Add(multiPay);
                    }
                }
            }
            // An empty array is an error unless the refund is loyalty-only. Loyalty is carried by
            // loyaltyPoint in the request, not by an array entry.
            if (MultiPayArray.Count == 0)
            {
                if (!IsLoyaltyOnlyOrder)//will add loyalty directly.
                {
                    MessageBox.Show("Please enter refund amount (0 or greater) in at least one payment method.");
                    showError = true;
                }
            }

            // Clearing on failure leaves callers an empty MultiPayArray whenever showError is true
            // after this point.
            if (showError)
            {
                MultiPayArray.Clear();
                return;
            }

        }

        /// <summary>
        /// Returns one of three shapes. A positive customPaymentTypeId with an identifier gives {
        /// a1, customPaymentTypeId }. An identifier alone gives { a1 }. No identifier gives an
        /// empty ExpandoObject, even when customPaymentTypeId is set.
        /// </summary>
        private object CreatePaymentObject(string identifier, long customPaymentTypeId)
        {
            dynamic payment = new ExpandoObject();
            if (customPaymentTypeId > 0 && !string.IsNullOrEmpty(identifier))
                payment = new { a1 = string.IsNullOrEmpty(identifier) ? "" : identifier, customPaymentTypeId = customPaymentTypeId };
            else if (!string.IsNullOrEmpty(identifier))
                payment = new { a1 = string.IsNullOrEmpty(identifier) ? "" : identifier };
            return payment;
        }

        /// <summary>
        /// Sends whatever MultiPayArray holds, so ValidateAndCreateMultiPayArray must have run
        /// without setting showError first. refundType is "loyalty" for a loyalty-only refund and
        /// "Multiple" otherwise.
        /// </summary>
        private void OnMultiPaymentOption(ObservableCollection<MultiRefundRequestBody> lineItems)
        {
            long pinLockUserId;
            // pinLockUserId is null when there is no pin-lock user or when that user's Id text
            // does not parse as a long. For example, an Id of "42" sends 42, while an Id of "abc"
            // sends null.
            RefundMultiOrderPayment(new
            {
                orderId = OrderId,
                userId = ApplicationData.Instance.CurrentUser.Id,
                refundType = IsLoyaltyOnlyOrder ? "loyalty" : "Multiple",
                refundAmount = RefundAmount,
                description = Description,
                refundTax = RefundTax,
                terminalId = ApplicationData.Instance.TerminalId,
                lineItems = lineItems,
                loyaltyPoint = LoyaltyPoint,
                refundServiceCharge = RefundServiceCharge,
                multiPayArray = MultiPayArray,
                pinLockUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out pinLockUserId)
                    ? pinLockUserId
                    : (long?)null
            });
        }

        #endregion
    }
}

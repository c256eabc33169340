/*
 * Holds the state of the refund popup for one order and turns it into a refund request. The
 * constructor creates the bound lists and asks for the order with its refunds, and
 * GetOrdersResponse gets the answer on the UI thread. The row builders make one row per unit from
 * OrderedItems, TeeBookingOrderItem and TeeGroupBookingOrderItem, so those lists must be filled
 * first. Units already returned are tallied in RefundedItems through AddRefunded. LoadCostDetails
 * and OnCalculateRefundAmount derive the totals from MenuItemsCollection, and Refund sends the
 * checked rows that are not yet returned to AddRefund4, with HandleRefundResponse as the callback.
 */
using MTSCRANET;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Refund of one order: the order is loaded with its earlier refunds, every refundable line
    /// becomes a row (one per unit) and the checked rows make the refund amount.
    /// </summary>
    public partial class RefundOrderPopupViewModel : ViewModelBase
    {
        private readonly long orderId;
        private RefundOrderPopup refundOrderPopup;
        /// <summary>
        /// Kept equal to Order by the Order setter; assign Order rather than this field so that
        /// both stay the same.
        /// </summary>
        private OrderDetail order;
        /// <summary>
        /// Backing field of IsCashPayment.
        /// </summary>
        private bool isCashPayment;
        private MTSCRA mTSCRA;
        private List<MTSCRA> m_SCRAList;

        /// <summary>
        /// The popup's "print refund receipt" box; a receipt prints after the refund only when it
        /// is ticked.
        /// </summary>
        private CheckBox shouldPrintRefundReceipt = new CheckBox { IsChecked = true };

        public event EventHandler AfterRefund;

        /// <summary>
        /// Every bound list is created before the request goes out, so the UI and AddRefunded
        /// always find a non-null collection; IsBusy is set while the order loads.
        /// </summary>
        public RefundOrderPopupViewModel(long orderId, RefundOrderPopup refundOrderPopup)
        {
            this.orderId = orderId;
            this.refundOrderPopup = refundOrderPopup;
            TeeBookingOrderItem = new ObservableCollection<teeBookingItemDetails>();
            TeeGroupBookingOrderItem = new ObservableCollection<teeGroupBookingItemDetails>();
            MenuItemsCollection = new ObservableCollection<RefundOrderDetails>();
            RefundedItems = new ObservableCollection<AlreadyRefundItems>();
            IsBusy = true;
            // The answer is read on the UI thread: it fills the bound lists and may open the
            // manager PIN window.
            POSDataAccess.OrderWithRefunds(orderId.ToString(), response => Application.Current.Dispatcher.BeginInvoke(new Action(() => GetOrdersResponse(response))));
        }

        /// <summary>
        /// Refunds the checked rows that are not yet returned, as cash or to the voucher chosen;
        /// the answer is handled by HandleRefundResponse.
        /// </summary>
        public void Refund()
        {
            // Recomputes first, so that amount and taxAmount in the request match the rows checked
            // right now.
            OnCalculateRefundAmount();
            // Uses the same filter as OnCalculateRefundAmount: a null OrderItem adds nothing, and
            // a "Returned" row is left out even if checked, so the items sent and the amounts sent
            // agree.
            var rows = MenuItemsCollection.SelectMany(x => x.OrderItem ?? new ObservableCollection<OrderedItemDetails>())
                .Where(x => x.IsChecked && x.ItemStatus != "Returned").ToList();
            // With nothing selected the user is told, no request is made and IsBusy is left as it
            // was.
            if (rows.Count == 0)
            {
                MessageBox.Show("Please select an item to refund.");
                return;
            }
            // Each row stands for one unit, hence Quantity 1. Two checked rows of one line with
            // option totals 5 and 3 become two items with amounts 5 and 3, and RefundAmount is 8.
            // Tax and ServiceCharge are the row's per-unit shares, and the title falls back to
            // ItemName.
            var items = new ObservableCollection<RefundRequestBody>(rows.Select(x => new RefundRequestBody
            {
                Amount = (double)RowRefundAmount(x),
                OrderLineItemId = x.ItemId,
                OrderLineItemTitle = x.Title ?? x.ItemName,
                OrderLineItemType = x.ItemType,
                Quantity = 1,
                TaxAmount = x.Tax,
                ServiceCharge = x.ServiceCharge,
                UnitLoyaltyPoint = x.UnitLoyaltyPoint
            }));
            // returnType and voucherNumber take the same branch: credit voucher first, then
            // raincheck voucher, otherwise cash with no voucher number. So if both voucher flags
            // are true, the credit voucher wins. amount excludes tax and service charge; tax goes
            // in taxAmount, and service charge is sent only per item.
            var requestModel = new
            {
                orderId = orderId,
                processedByUserId = ApplicationData.Instance.CurrentUser.Id,
                returnType = IsCreditVoucherPayment ? RefundTypeValues.RefundVoucher : IsRaincheckVoucherPayment ? RefundTypeValues.RaincheckVoucher : RefundTypeValues.Cash,
                amount = RefundAmount,
                additionalNote = string.Empty,
                reason = string.Empty,
                taxAmount = RefundTax,
                terminalId = ApplicationData.Instance.TerminalId,
                voucherNumber = IsCreditVoucherPayment ? CreditVoucherNumber : IsRaincheckVoucherPayment ? RaincheckVoucherNumber : null,
                items = items,
            };
            IsBusy = true;
            POSDataAccess.AddRefund4(requestModel, HandleRefundResponse);
        }

        #region Properties

        private bool isBusy;
        /// <summary>
        /// Like every property here, the setter raises PropertyChanged with a literal name, so
        /// renaming a property needs that string changed too.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        private OrderDetail _Order;
        public OrderDetail Order
        {
            get { return _Order; }
            // Writes both _Order and order.
            set { _Order = value; order = value; RaisePropertyChanged("Order"); }
        }

        private ObservableCollection<OrderDetailMenuItem> orderedItems;
        public ObservableCollection<OrderDetailMenuItem> OrderedItems
        {
            get { return orderedItems; }
            set { orderedItems = value; RaisePropertyChanged("OrderedItems"); }
        }

        private ObservableCollection<RefundOrderDetails> menuItemsCollection;
        public ObservableCollection<RefundOrderDetails> MenuItemsCollection
        {
            get { return menuItemsCollection; }
            set { menuItemsCollection = value; RaisePropertyChanged("MenuItemsCollection"); }
        }

        private ObservableCollection<teeBookingItemDetails> teeBookingOrderItem;
        public ObservableCollection<teeBookingItemDetails> TeeBookingOrderItem
        {
            get { return teeBookingOrderItem; }
            set { teeBookingOrderItem = value; RaisePropertyChanged("TeeBookingOrderItem"); }
        }

        private ObservableCollection<teeGroupBookingItemDetails> teeGroupBookingOrderItem;
        public ObservableCollection<teeGroupBookingItemDetails> TeeGroupBookingOrderItem
        {
            get { return teeGroupBookingOrderItem; }
            set { teeGroupBookingOrderItem = value; RaisePropertyChanged("TeeGroupBookingOrderItem"); }
        }

        private ObservableCollection<AlreadyRefundItems> refundedItems;
        public ObservableCollection<AlreadyRefundItems> RefundedItems
        {
            get { return refundedItems; }
            set { refundedItems = value; RaisePropertyChanged("RefundedItems"); }
        }

        private ObservableCollection<OrderDetail> refundedOrdersItems;
        public ObservableCollection<OrderDetail> RefundedOrdersItems
        {
            get { return refundedOrdersItems; }
            set { refundedOrdersItems = value; RaisePropertyChanged("RefundedOrdersItems"); }
        }

        private ObservableCollection<OrderRefundItem> refundedOrders;
        public ObservableCollection<OrderRefundItem> RefundedOrders
        {
            get { return refundedOrders; }
            set { refundedOrders = value; RaisePropertyChanged("RefundedOrders"); }
        }

        private ObservableCollection<TeeBooking> teeBookingsList;
        public ObservableCollection<TeeBooking> TeeBookingsList
        {
            get { return teeBookingsList; }
            set { teeBookingsList = value; RaisePropertyChanged("TeeBookingsList"); }
        }

        private ObservableCollection<OrderLineItem> eventItems;
        public ObservableCollection<OrderLineItem> EventItems
        {
            get { return eventItems; }
            set { eventItems = value; RaisePropertyChanged("EventItems"); }
        }

        private ObservableCollection<MembershipPayment> membershipPayments;
        public ObservableCollection<MembershipPayment> MembershipPayments
        {
            get { return membershipPayments; }
            set { membershipPayments = value; RaisePropertyChanged("MembershipPayments"); }
        }

        private ObservableCollection<TeeGroupBookingCheckin> teegroupBookings;
        public ObservableCollection<TeeGroupBookingCheckin> TeegroupBookings
        {
            get { return teegroupBookings; }
            set { teegroupBookings = value; RaisePropertyChanged("TeegroupBookings"); }
        }

        private string notes;
        public string Notes
        {
            get { return notes; }
            set { notes = value; RaisePropertyChanged("Notes"); }
        }

        private string cardNum;
        public string CardNum
        {
            get { return cardNum; }
            set { cardNum = value; RaisePropertyChanged("CardNum"); }
        }

        private Visibility hideCreditCardNum = Visibility.Collapsed;
        public Visibility HideCreditCardNum
        {
            get { return hideCreditCardNum; }
            set { hideCreditCardNum = value; RaisePropertyChanged("HideCreditCardNum"); }
        }

        private bool uiInstructionIsEnabled;
        public bool UiInstructionIsEnabled
        {
            get { return uiInstructionIsEnabled; }
            set { uiInstructionIsEnabled = value; RaisePropertyChanged("UiInstructionIsEnabled"); }
        }

        public bool IsCashPayment
        {
            get { return isCashPayment; }
            set { isCashPayment = value; RaisePropertyChanged("IsCashPayment"); }
        }

        private bool isCreditVoucherPayment;
        public bool IsCreditVoucherPayment
        {
            get { return isCreditVoucherPayment; }
            set { isCreditVoucherPayment = value; RaisePropertyChanged("IsCreditVoucherPayment"); }
        }

        private bool isRaincheckVoucherPayment;
        public bool IsRaincheckVoucherPayment
        {
            get { return isRaincheckVoucherPayment; }
            set { isRaincheckVoucherPayment = value; RaisePropertyChanged("IsRaincheckVoucherPayment"); }
        }

        private bool isLoyaltyPayment;
        public bool IsLoyaltyPayment
        {
            get { return isLoyaltyPayment; }
            set { isLoyaltyPayment = value; RaisePropertyChanged("IsLoyaltyPayment"); }
        }

        private string creditVoucherNumber;
        public string CreditVoucherNumber
        {
            get { return creditVoucherNumber; }
            set { creditVoucherNumber = value; RaisePropertyChanged("CreditVoucherNumber"); }
        }

        private string raincheckVoucherNumber;
        public string RaincheckVoucherNumber
        {
            get { return raincheckVoucherNumber; }
            set { raincheckVoucherNumber = value; RaisePropertyChanged("RaincheckVoucherNumber"); }
        }

        private string membershipId;
        public string _MembershipId
        {
            get { return membershipId; }
            set { membershipId = value; RaisePropertyChanged("_MembershipId"); }
        }

        private decimal refundAmount;
        /// <summary>
        /// Unit price of the checked rows, without tax and service charge.
        /// </summary>
        public decimal RefundAmount
        {
            get { return refundAmount; }
            set { refundAmount = value; RaisePropertyChanged("RefundAmount"); }
        }

        private decimal refundTax;
        /// <summary>
        /// Sum of the per-unit tax of the checked rows that are not yet returned; it is sent as
        /// taxAmount.
        /// </summary>
        public decimal RefundTax
        {
            get { return refundTax; }
            set { refundTax = value; RaisePropertyChanged("RefundTax"); }
        }

        private decimal refundServiceCharge;
        /// <summary>
        /// Only feeds Totalrefund; the request carries service charge per item, not as a top-level
        /// amount.
        /// </summary>
        public decimal RefundServiceCharge
        {
            get { return refundServiceCharge; }
            set { refundServiceCharge = value; RaisePropertyChanged("RefundServiceCharge"); }
        }

        private decimal totalRefund;
        /// <summary>
        /// RefundAmount + RefundTax + RefundServiceCharge, set by OnCalculateRefundAmount.
        /// </summary>
        public decimal Totalrefund
        {
            get { return totalRefund; }
            set { totalRefund = value; RaisePropertyChanged("Totalrefund"); }
        }

        private decimal totalCost;
        /// <summary>
        /// Value of all rows that can still be refunded.
        /// </summary>
        public decimal Totalcost
        {
            get { return totalCost; }
            set { totalCost = value; RaisePropertyChanged("Totalcost"); }
        }

        #endregion

        #region Rows

        /// <summary>
        /// One row per unit of an ordered item.
        /// </summary>
        private ObservableCollection<OrderedItemDetails> LoadOrderItems(long itemId, string itemType)
        {
            var rows = new ObservableCollection<OrderedItemDetails>();
            // OrderedItems must be set before this runs; an id that isn't found gives an empty
            // collection.
            var item = OrderedItems.FirstOrDefault(x => x.ID == itemId);
            if (item == null)
            {
                return rows;
            }
            // The sign is dropped and zero counts as one, so there is always at least one row:
            // quantity -3 gives 3 rows and 0 gives 1.
            int quantity = Math.Max(1, Math.Abs(item.Quantity));
            for (int i = 0; i < quantity; i++)
            {
                // UnitPrice is copied as a per-unit price, while the line's tax and service charge
                // are split evenly: TaxAmount 3 over 3 units is 1 per row. The loyalty points are
                // copied unchanged to every row. Each row gets a new option list holding
                // orderedeet(item), which RowRefundAmount later sums.
                rows.Add(new OrderedItemDetails
                {
                    ItemId = item.ID,
                    ItemName = item.Title,
                    Title = item.Title,
                    ItemType = itemType,
                    UnitPrice = item.UnitPrice,
                    Tax = item.TaxAmount / quantity,
                    ServiceCharge = item.ServiceCharge / quantity,
                    UnitLoyaltyPoint = item.LoyaltyPoint,
                    ComboOrderDetails = item.ComboOrderDetails,
                    OrderMenuOptionDetails = new List<OrderMenuOptionDetail> { orderedeet(item) },
                    IsEditable = true
                });
            }
            return rows;
        }

        private ObservableCollection<OrderedItemDetails> LoadTeeBookingOrderItems(long teeBookingId)
        {
            var rows = new ObservableCollection<OrderedItemDetails>();
            foreach (var booking in TeeBookingOrderItem.Where(x => x.ItemId == teeBookingId))
            {
                // Unlike LoadOrderItems, the sign is kept, so a zero or negative quantity gives
                // one row.
                for (int i = 0; i < Math.Max(1, booking.Quantity); i++)
                {
                    // UnitPrice is divided here too: UnitPrice 90 with Quantity 3 makes three rows
                    // of 30. The ItemType string is compared literally in
                    // LoadrefundedOrderDetailsItems, so it must stay the same in both places.
                    rows.Add(new OrderedItemDetails
                    {
                        ItemId = booking.ItemId,
                        ItemName = booking.ItemName,
                        Title = booking.ItemName,
                        ItemType = "GF_TeeBookingMemberOrderLine",
                        UnitPrice = booking.UnitPrice / Math.Max(1, booking.Quantity),
                        Tax = booking.Tax / Math.Max(1, booking.Quantity),
                        ServiceCharge = booking.ServiceCharge / Math.Max(1, booking.Quantity),
                        UnitLoyaltyPoint = booking.UnitLoyaltyPoint,
                        OrderMenuOptionDetails = booking.OrderMenuOptionDetails,
                        IsEditable = true
                    });
                }
            }
            return rows;
        }

        /// <summary>
        /// A tee booking deposit is refunded as one row of the deposit amount.
        /// </summary>
        private ObservableCollection<OrderedItemDetails> LoadTeeBookingDepositOrderItems(long teeBookingId)
        {
            var rows = new ObservableCollection<OrderedItemDetails>();
            // Ordered lines whose Item is null are skipped by the ?. check.
            foreach (var item in OrderedItems.Where(x => x.Item?.TeeBookingId == teeBookingId))
            {
                // One row per matching line, keyed by the tee booking id rather than the line id;
                // that is also the key LoadrefundedOrderDetailsItems uses for this item type. The
                // whole Amount, tax and service charge go on this single row.
                rows.Add(new OrderedItemDetails
                {
                    ItemId = teeBookingId,
                    ItemName = item.Title,
                    Title = item.Title,
                    ItemType = "GF_TeebookingTransaction",
                    UnitPrice = (double)item.Amount,
                    Tax = item.TaxAmount,
                    ServiceCharge = item.ServiceCharge,
                    UnitLoyaltyPoint = item.LoyaltyPoint,
                    OrderMenuOptionDetails = new List<OrderMenuOptionDetail> { orderedeet(item) },
                    IsEditable = true
                });
            }
            return rows;
        }

        private ObservableCollection<OrderedItemDetails> LoadTeeGroupBookingOrderItems(long teeGroupBookingId)
        {
            var rows = new ObservableCollection<OrderedItemDetails>();
            foreach (var group in TeeGroupBookingOrderItem.Where(x => x.ItemId == teeGroupBookingId))
            {
                // A zero or negative quantity gives one row.
                for (int i = 0; i < Math.Max(1, group.Quantity); i++)
                {
                    // UnitPrice is taken as already per unit, while tax and service charge are
                    // split by the quantity; UnitLoyaltyPoint is not set and keeps its default.
                    rows.Add(new OrderedItemDetails
                    {
                        ItemId = group.ItemId,
                        ItemName = group.ItemName,
                        Title = group.ItemName,
                        ItemType = "GF_TeeGroupBookingCheckin",
                        UnitPrice = group.UnitPrice,
                        Tax = group.Tax / Math.Max(1, group.Quantity),
                        ServiceCharge = group.ServiceCharge / Math.Max(1, group.Quantity),
                        OrderMenuOptionDetails = group.OrderMenuOptionDetails,
                        IsEditable = true
                    });
                }
            }
            return rows;
        }

        /// <summary>
        /// Counts the units of an item that an earlier refund order already returned.
        /// </summary>
        private void LoadrefundedOrderDetailsItems(OrderDetailMenuItem item)
        {
            // For the two tee booking item types the key is the booking id from item.Item, and for
            // every other type it is the refunded line id. This matches the ItemId that the row
            // builders give those types.
            long? itemId = Convert.ToInt64(item.ItemType == "GF_TeeBookingMemberOrderLine" || item.ItemType == "GF_TeebookingTransaction" ? item.Item.TeeBookingId : item.RefundedOrderLineItemId);
            // Math.Abs makes the count positive: a stored quantity of -2 adds 2.
            AddRefunded(itemId, Math.Abs(item.Quantity));
        }

        /// <summary>
        /// Counts the units of a line that an earlier refund already returned.
        /// </summary>
        private void LoadrefundedItems(OrderRefundLineItem item)
        {
            AddRefunded(item.OrderLineItemId, item.Quantity);
        }

        private void AddRefunded(long? itemId, int quantity)
        {
            // Entries are keyed by MenuItemId: refunds of 1 and then 2 units of id 7 leave one
            // entry with Quantity 3.
            var checkItem = RefundedItems.FirstOrDefault(x => x.MenuItemId == itemId);
            if (checkItem != null)
            {
                checkItem.Quantity = checkItem.Quantity + quantity;
            }
            else
            {
                RefundedItems.Add(new AlreadyRefundItems { MenuItemId = itemId, Quantity = quantity });
            }
        }

        /// <summary>
        /// Totalcost is the value of the rows that are not yet returned; the refund amounts start
        /// from the rows already checked.
        /// </summary>
        private void LoadCostDetails()
        {
            var rows = MenuItemsCollection.SelectMany(x => x.OrderItem ?? new ObservableCollection<OrderedItemDetails>()).ToList();
            // ItemStatus must already be set on the rows. A row with UnitPrice 10, Tax 0.8 and
            // ServiceCharge 1 adds 11.8. The refund amounts come from the option lines instead,
            // not from UnitPrice.
            Totalcost = rows.Where(x => x.ItemStatus != "Returned").Sum(x => Convert.ToDecimal(x.UnitPrice) + x.Tax + x.ServiceCharge);
            OnCalculateRefundAmount();
        }

        /// <summary>
        /// Adds up the checked rows that are not already returned.
        /// </summary>
        public void OnCalculateRefundAmount()
        {
            // A null MenuItemsCollection gives an empty list, so every total becomes 0.
            var rows = MenuItemsCollection?.SelectMany(x => x.OrderItem ?? new ObservableCollection<OrderedItemDetails>())
                .Where(x => x.IsChecked && x.ItemStatus != "Returned").ToList() ?? new List<OrderedItemDetails>();
            RefundAmount = rows.Sum(RowRefundAmount);
            RefundTax = rows.Sum(x => x.Tax);
            RefundServiceCharge = rows.Sum(x => x.ServiceCharge);
            // Two checked rows with option sums 5 and 3, tax of 0.4 each and no service charge
            // give RefundAmount 8, RefundTax 0.8 and Totalrefund 8.8.
            Totalrefund = RefundAmount + RefundTax + RefundServiceCharge;
        }

        /// <summary>
        /// What a row refunds: the amounts on its option lines, as typed in the popup or set from
        /// the holes returned.
        /// </summary>
        private static decimal RowRefundAmount(OrderedItemDetails row)
        {
            // A null UnitPrice counts as 0. OrderMenuOptionDetails itself must not be null, since
            // Sum on a null sequence throws ArgumentNullException.
            return row.OrderMenuOptionDetails.Sum(x => x.UnitPrice ?? 0);
        }


        /// <summary>
        /// The hole counts that can be returned for a booking: 0 to 18 for an 18-hole booking,
        /// 0 to 9 otherwise.
        /// </summary>
        public List<int> FillDropDown(int holeIs18)
        {
            var noOfHoles = new List<int>();
            // Any value other than 18 gives 0 to 9, which is ten entries; 18 gives nineteen.
            for (int i = 0; i <= (holeIs18 == 18 ? 18 : 9); i++)
                noOfHoles.Add(i);
            return noOfHoles;
        }

        #endregion
    }
}

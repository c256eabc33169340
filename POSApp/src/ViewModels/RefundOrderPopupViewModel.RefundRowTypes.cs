/*
 * Defines the data types behind a refund popup. Bindable row types for ordered items, tee bookings
 * and group tee bookings derive from ViewModelBase, and most of their setters call
 * RaisePropertyChanged so bound views refresh. Plain classes carry a refund request line and an
 * already-refunded quantity, and a static class holds refund type strings. The partial view-model
 * declared here adds no members, and none of these types calls another or computes totals; they
 * only hold state that other code fills and reads.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.ExceptionServices;
using System.Windows;

namespace POSApp.ViewModels
{
    public partial class RefundOrderPopupViewModel : ViewModelBase
    {
    }

    /// <summary>
    /// Bindable row for one ordered item. IsChecked and IsEditable notify on change, so a bound
    /// check box and its enabled state can follow them.
    /// </summary>
    public class OrderedItemDetails : ViewModelBase
    {
        private bool isChecked;
        private string itemName;
        private decimal tax;
        private decimal serviceCharge;
        private double unitPrice;
        private string itemStatus;
        private List<OrderMenuOptionDetail> orderMenuOptionDetails;
        private List<ComboOrderDetailmenuItem> comboOrderDetails;
        private string itemType;
        private string isTypeEvent;
        private string isTypeMembership;
        private string title;
        private long? unitLoyaltyPoint;
        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; RaisePropertyChanged(nameof(IsChecked)); }
        }
        /// <summary>
        /// The backing field isEditable is declared at the end of the class with an initializer of
        /// true, so every new row starts editable until code sets it false.
        /// </summary>
        public bool IsEditable { get => isEditable; set { isEditable = value; RaisePropertyChanged(nameof(IsEditable)); } }
        /// <summary>
        /// ItemId is an auto property and raises no change notification, so a view bound to it will
        /// not refresh if it changes after binding.
        /// </summary>
        public long? ItemId { get; set; }
        public string ItemName { get => itemName; set { itemName = value; RaisePropertyChanged(nameof(ItemName)); } }
        public decimal Tax { get => tax; set { tax = value; RaisePropertyChanged(nameof(Tax)); } }
        public decimal ServiceCharge { get => serviceCharge; set { serviceCharge = value; RaisePropertyChanged(nameof(ServiceCharge)); } }
        /// <summary>
        /// UnitPrice is a double while Tax and ServiceCharge are decimal, so arithmetic combining
        /// them needs an explicit conversion.
        /// </summary>
        public double UnitPrice { get => unitPrice; set { unitPrice = value; RaisePropertyChanged(nameof(UnitPrice)); } }
        public string ItemStatus { get => itemStatus; set { itemStatus = value; RaisePropertyChanged(nameof(ItemStatus)); } }
        public List<OrderMenuOptionDetail> OrderMenuOptionDetails
        {
            get { return orderMenuOptionDetails; }
            set { orderMenuOptionDetails = value; RaisePropertyChanged(nameof(OrderMenuOptionDetails)); }
        }
        public List<ComboOrderDetailmenuItem> ComboOrderDetails
        {
            get { return comboOrderDetails; }
            set { comboOrderDetails = value; RaisePropertyChanged(nameof(ComboOrderDetails)); }
        }
        public string ItemType { get => itemType; set { itemType = value; RaisePropertyChanged(nameof(ItemType)); } }
        /// <summary>
        /// IsTypeEvent and IsTypeMembership hold strings rather than bools, so callers must compare
        /// them as text.
        /// </summary>
        public string IsTypeEvent { get => isTypeEvent; set { isTypeEvent = value; RaisePropertyChanged((nameof(IsTypeEvent))); } }
        public string IsTypeMembership { get => isTypeMembership; set { isTypeMembership = value; RaisePropertyChanged((nameof(IsTypeMembership))); } }
        public string Title { get => title; set { title = value; RaisePropertyChanged((nameof(Title))); } }
        public long? UnitLoyaltyPoint { get => unitLoyaltyPoint; set { unitLoyaltyPoint = value; RaisePropertyChanged((nameof(UnitLoyaltyPoint))); } }
        private bool isEditable = true;
    }
    /// <summary>
    /// Tee booking row: the same pricing fields as OrderedItemDetails plus a notifying Quantity,
    /// but without check, edit or combo state.
    /// </summary>
    public class teeBookingItemDetails : ViewModelBase
    {
        private string itemName;
        private decimal tax;
        private decimal serviceCharge;
        private double unitPrice;
        private string itemStatus;
        private List<OrderMenuOptionDetail> orderMenuOptionDetails;
        private string itemType;
        private string title;
        private int quantity;
        private long? unitLoyaltyPoint;
        public long? ItemId { get; set; }
        public string ItemName { get => itemName; set { itemName = value; RaisePropertyChanged(nameof(ItemName)); } }
        public decimal Tax { get => tax; set { tax = value; RaisePropertyChanged(nameof(Tax)); } }
        public decimal ServiceCharge { get => serviceCharge; set { serviceCharge = value; RaisePropertyChanged(nameof(ServiceCharge)); } }
        public double UnitPrice { get => unitPrice; set { unitPrice = value; RaisePropertyChanged(nameof(UnitPrice)); } }
        public string ItemStatus { get => itemStatus; set { itemStatus = value; RaisePropertyChanged(nameof(ItemStatus)); } }
        public List<OrderMenuOptionDetail> OrderMenuOptionDetails
        {
            get { return orderMenuOptionDetails; }
            set { orderMenuOptionDetails = value; RaisePropertyChanged(nameof(OrderMenuOptionDetails)); }
        }
        public string ItemType { get => itemType; set { itemType = value; RaisePropertyChanged(nameof(ItemType)); } }
        public string Title { get => title; set { title = value; RaisePropertyChanged((nameof(Title))); } }
        public int Quantity { get => quantity; set { quantity = value; RaisePropertyChanged((nameof(Quantity))); } }
        public long? UnitLoyaltyPoint { get => unitLoyaltyPoint; set { unitLoyaltyPoint = value; RaisePropertyChanged((nameof(UnitLoyaltyPoint))); } }
    }
    /// <summary>
    /// Groups item rows under a MenuItemId. Assigning a new collection raises OrderItem's
    /// notification, while adding or removing rows is reported by the ObservableCollection itself.
    /// </summary>
    public class RefundOrderDetails : ViewModelBase
    {
        private ObservableCollection<OrderedItemDetails> orderItem;
        public long? MenuItemId { get; set; }
        public ObservableCollection<OrderedItemDetails> OrderItem { get => orderItem; set { orderItem = value; RaisePropertyChanged(nameof(OrderItem)); } }
    }
    /// <summary>
    /// Plain data class with no change notification. Amount is a nullable double, while TaxAmount
    /// and ServiceCharge are non-nullable decimals that default to 0 when not set.
    /// </summary>
    public class RefundRequestBody
    {
        public long? OrderLineItemId { get; set; }
        public string OrderLineItemType { get; set; }
        public string OrderLineItemTitle { get; set; }
        public double? Amount { get; set; }
        public decimal TaxAmount { get; set; }
        public int Quantity { get; set; }
        public long? UnitLoyaltyPoint { get; set; }
        public long? UnitConvenienceFee { get; set; }
        public decimal ServiceCharge { get; set; }
    }
    /// <summary>
    /// Pairs a menu item id with a quantity. Both are nullable, so a reader must decide how to
    /// treat a missing quantity.
    /// </summary>
    public class AlreadyRefundItems
    {
        public long? MenuItemId { get; set; }
        public int? Quantity { get; set; }
    }
    /// <summary>
    /// Each property returns the same literal on every call. The spellings vary in spaces,
    /// underscores and case, so comparisons against stored values must match exactly.
    /// </summary>
    public static class RefundTypeValues
    {
        public static string Cash => "Cash";
        public static string RefundVoucher => "Credit Voucher";
        public static string CreditCard => "Credit Card";
        public static string Membership => "Membership_Id";
        public static string Check => "Check";
        public static string GiftVoucher => "Gift_Voucher";
        /// <summary>
        /// Loyalty is the only value written in lowercase, so case-sensitive string comparison
        /// against "Loyalty" would fail.
        /// </summary>
        public static string Loyalty => "loyalty";
        public static string Custom => "Custom";
        public static string RaincheckVoucher => "Raincheck Voucher";
        public static string TeeBookingPayment => "Tee Booking Payment";

        /// <summary>
        /// Builds a new list on every call with three of the ten values, in the order Cash, Credit
        /// Card, Credit Voucher. Because the list is fresh, a caller that edits it does not affect
        /// other callers.
        /// </summary>
        public static List<string> Get()
        {
            return new List<string>
            {
                Cash,
                CreditCard,
                RefundVoucher
            };
        }
    }
    /// <summary>
    /// Group tee booking row, matching teeBookingItemDetails field for field except for how
    /// UnitLoyaltyPoint is stored.
    /// </summary>
    public class teeGroupBookingItemDetails : ViewModelBase
    {
        private string itemName;
        private decimal tax;
        private decimal serviceCharge;
        private double unitPrice;
        private string itemStatus;
        private List<OrderMenuOptionDetail> orderMenuOptionDetails;
        private string itemType;
        private string title;
        private int quantity;
        public long? ItemId { get; set; }
        public string ItemName { get => itemName; set { itemName = value; RaisePropertyChanged(nameof(ItemName)); } }
        public decimal Tax { get => tax; set { tax = value; RaisePropertyChanged(nameof(Tax)); } }
        public decimal ServiceCharge { get => serviceCharge; set { serviceCharge = value; RaisePropertyChanged(nameof(ServiceCharge)); } }
        public double UnitPrice { get => unitPrice; set { unitPrice = value; RaisePropertyChanged(nameof(UnitPrice)); } }
        public string ItemStatus { get => itemStatus; set { itemStatus = value; RaisePropertyChanged(nameof(ItemStatus)); } }
        public List<OrderMenuOptionDetail> OrderMenuOptionDetails
        {
            get { return orderMenuOptionDetails; }
            set { orderMenuOptionDetails = value; RaisePropertyChanged(nameof(OrderMenuOptionDetails)); }
        }
        public string ItemType { get => itemType; set { itemType = value; RaisePropertyChanged(nameof(ItemType)); } }
        public string Title { get => title; set { title = value; RaisePropertyChanged((nameof(Title))); } }
        public int Quantity { get => quantity; set { quantity = value; RaisePropertyChanged((nameof(Quantity))); } }
        /// <summary>
        /// Unlike the same property on the other row types, this is an auto property, so changing
        /// it raises no notification and bound views will not update.
        /// </summary>
        public long? UnitLoyaltyPoint { get; set; }
    }
}

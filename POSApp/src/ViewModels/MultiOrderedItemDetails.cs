/*
 * Represents one order line in the refund popup's item list, bindable through ViewModelBase. Every
 * settable property except ItemId stores its value in a backing field and then calls
 * RaisePropertyChanged with its own name. There is no check for an unchanged value, so each
 * assignment notifies even when the value stays the same. Two fields start with non-default
 * values: a line begins editable and with a quantity of 1. Menu options and combo parts hang off
 * the line as plain lists.
 */
using POSApp.Data;
using POSApp.Data.DataModels.Sales;
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Order Details
    /// </summary>
    public class MultiOrderedItemDetails : ViewModelBase
    {
        #region Properties
        #region IsChecked

        /// <summary>
        /// Backing fields for most of the properties below are declared together here; isEditable
        /// and itemquantity are declared next to their own properties instead.
        /// </summary>
        private bool isChecked;
        private string itemName;
        private decimal tax;
        private decimal serviceCharge;
        /// <summary>
        /// unitPrice is a double while tax and serviceCharge are decimal, so arithmetic that
        /// combines them needs an explicit conversion, and the price carries binary floating-point
        /// rounding, for example 0.1 is not held exactly.
        /// </summary>
        private double unitPrice;
        private string itemStatus;
        /// <summary>
        /// These two are plain List&lt;T&gt;: assigning a new list raises a notification, but
        /// adding or removing entries in the existing list does not.
        /// </summary>
        private List<OrderMenuOptionDetail> orderMenuOptionDetails;
        private List<ComboOrderDetailmenuItem> comboOrderDetails;
        private string itemType;
        /// <summary>
        /// IsTypeEvent and IsTypeMembership hold strings rather than bools, so any test on them is
        /// a string comparison.
        /// </summary>
        private string isTypeEvent;
        private string isTypeMembership;
        private string title;
        /// <summary>
        /// Nullable, so a line can carry no loyalty points at all, which is distinct from zero
        /// points.
        /// </summary>
        private long? unitLoyaltyPoint;

        /// <summary>
        /// IsChecked
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // The field is stored before the notification call, so a listener that reads
                // IsChecked during the notification sees the new value.
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        #endregion

        #region IsEditable

        /// <summary>
        /// Starts true, so a new line is editable until something sets it to false.
        /// </summary>
        private bool isEditable = true;

        /// <summary>
        /// IsEditable
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return isEditable;
            }
            set
            {
                isEditable = value;
                RaisePropertyChanged("IsEditable");
            }
        }

        #endregion

       

        #region ItemId

        /// <summary>
        /// ItemId
        /// </summary>
        public long? ItemId { get; set; }

        #endregion

        #region ItemName

        /// <summary>
        /// ItemName
        /// </summary>
        public string ItemName
        {
            get
            {
                return itemName;
            }
            set
            {
                itemName = value;
                // The string passed here is the property's name spelled out, so renaming the
                // property means changing this literal as well.
                RaisePropertyChanged("ItemName");
            }
        }

        #endregion

        #region Tax

        /// <summary>
        /// Tax
        /// </summary>
        public decimal Tax
        {
            get
            {
                return tax;
            }
            set
            {
                tax = value;
                RaisePropertyChanged("Tax");
            }
        }

        #endregion

        #region ServiceCharge

        /// <summary>
        /// ServiceCharge
        /// </summary>
        public decimal ServiceCharge
        {
            get
            {
                return serviceCharge;
            }
            set
            {
                serviceCharge = value;
                RaisePropertyChanged("ServiceCharge");
            }
        }

        #endregion

        #region UnitPrice

        /// <summary>
        /// UnitPrice
        /// </summary>
        public double UnitPrice
        {
            get
            {
                return unitPrice;
            }
            set
            {
                // Any double is accepted, including negatives; no range check is made on the way
                // in.
                unitPrice = value;
                RaisePropertyChanged("UnitPrice");
            }
        }

        #endregion

        #region ItemStatus

        /// <summary>
        /// ItemStatus
        /// </summary>
        public string ItemStatus
        {
            get
            {
                return itemStatus;
            }
            set
            {
                itemStatus = value;
                RaisePropertyChanged("ItemStatus");
            }
        }

        #endregion

        #region OrderMenuOptionDetails

        /// <summary>
        /// OrderMenuOptionDetails
        /// </summary>
        public List<OrderMenuOptionDetail> OrderMenuOptionDetails
        {
            get
            {
                return orderMenuOptionDetails;
            }
            set
            {
                orderMenuOptionDetails = value;
                RaisePropertyChanged("OrderMenuOptionDetails");
            }
        }

        #endregion

        #region ComboOrderDetails

        /// <summary>
        /// ComboOrderDetails
        /// </summary>
        public List<ComboOrderDetailmenuItem> ComboOrderDetails
        {
            get
            {
                return comboOrderDetails;
            }
            set
            {
                // Replacing the combo list notifies once; the previous list is simply dropped from
                // this line.
                comboOrderDetails = value;
                RaisePropertyChanged("ComboOrderDetails");
            }
        }

        #endregion

        #region ItemType

        /// <summary>
        /// ItemType
        /// </summary>
        public string ItemType
        {
            get
            {
                return itemType;
            }
            set
            {
                itemType = value;
                RaisePropertyChanged("ItemType");
            }
        }

        #endregion

        #region IsTypeEvent

        /// <summary>
        /// IsTypeEvent
        /// </summary>
        public string IsTypeEvent
        {
            get
            {
                return isTypeEvent;
            }
            set
            {
                isTypeEvent = value;
                RaisePropertyChanged("IsTypeEvent");
            }
        }

        #endregion

        #region IsTypeMembership

        /// <summary>
        /// IsTypeMembership
        /// </summary>
        public string IsTypeMembership
        {
            get
            {
                return isTypeMembership;
            }
            set
            {
                isTypeMembership = value;
                RaisePropertyChanged("IsTypeMembership");
            }
        }

        #endregion


        #region Title

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        #endregion


        #region Quantity

        /// <summary>
        /// Quantity starts at 1, so a new line counts as a single unit until it is set; being
        /// decimal, it can hold fractional quantities.
        /// </summary>
        private decimal itemquantity = 1;
        /// <summary>
        /// Quantity
        /// </summary>
        public decimal Quantity
        {
            get
            {
                return itemquantity;
            }
            set
            {
                // No lower or upper bound is enforced, so zero or negative quantities are stored
                // as given.
                itemquantity = value;
                RaisePropertyChanged("Quantity");
            }
        }

        #endregion
        #region UnitLoyaltyPoint

        /// <summary>
        /// UnitLoyaltyPoint
        /// </summary>
        public long? UnitLoyaltyPoint
        {
            get
            {
                return unitLoyaltyPoint;
            }
            set
            {
                // Null is stored as is, so readers have to handle a missing point value.
                unitLoyaltyPoint = value;
                RaisePropertyChanged("UnitLoyaltyPoint");
            }
        }

        #endregion

        #endregion
    }
}

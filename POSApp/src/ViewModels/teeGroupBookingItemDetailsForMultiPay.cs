/*
 * Bindable item row with the same fields and property set as teeBookingItemDetailsForMultiPay:
 * name, tax, service charge, unit price, status, menu options, type, title and quantity. Each
 * setter except ItemId's stores its field and then calls RaisePropertyChanged with the property
 * name as a literal, whether or not the value changed. Renaming a property therefore means editing
 * its literal too.
 */
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels;
using System.Collections.Generic;
using System.Windows;
using POSApp;

namespace POSApp.ViewModels
{
    public class teeGroupBookingItemDetailsForMultiPay:ViewModelBase
    {
        #region ItemName

        /// <summary>
        /// Backing fields for the whole class are declared here, inside the ItemName region.
        /// </summary>
        private string itemName;
        private decimal tax;
        private decimal serviceCharge;
        /// <summary>
        /// A double price sits next to decimal tax and service charge, so combining them needs an
        /// explicit conversion.
        /// </summary>
        private double unitPrice;
        private string itemStatus;
        /// <summary>
        /// Plain List: assigning a new list notifies, but changing its entries does not.
        /// </summary>
        private List<OrderMenuOptionDetail> orderMenuOptionDetails;
        private string itemType;

        private string title;
        /// <summary>
        /// An int that defaults to 0, unlike the decimal quantity on MultiOrderedItemDetails, which
        /// defaults to 1.
        /// </summary>
        private int quantity;
        /// <summary>
        /// Auto-property: setting ItemId raises no notification.
        /// </summary>
        public long? ItemId { get; set; }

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
                // Any decimal is accepted for Tax, negatives included, with no check.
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
                // The list is held by reference, so later changes the caller makes to that same
                // list show through here.
                orderMenuOptionDetails = value;
                RaisePropertyChanged("OrderMenuOptionDetails");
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
                // ItemType is free text; no set of allowed values is enforced.
                itemType = value;
                RaisePropertyChanged("ItemType");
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
                // Title is stored as given, null included.
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        #endregion


        #region Quantity

        /// <summary>
        /// Quantity
        /// </summary>
        public int Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                // Stored without a check, so zero or negative counts pass through.
                quantity = value;
                RaisePropertyChanged("Quantity");
            }
        }

        #endregion
    }
}

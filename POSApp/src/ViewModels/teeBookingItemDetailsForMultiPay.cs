/*
 * Bindable item row holding a name, tax, service charge, unit price, status, menu options, type,
 * title and quantity. Each setter except ItemId's stores its value and then calls
 * RaisePropertyChanged with the property's own name, without checking whether the value actually
 * changed.
 */
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels;
using RestSharp.Serialization.Json;
using System.Collections.Generic;
using System.Windows;
using POSApp;


namespace POSApp.ViewModels
{
    public class teeBookingItemDetailsForMultiPay : ViewModelBase
    {
        private string itemName;
        private decimal tax;
        private decimal serviceCharge;
        /// <summary>
        /// The price is a double while tax and service charge are decimal, so mixing them in
        /// arithmetic needs an explicit cast.
        /// </summary>
        private double unitPrice;
        private string itemStatus;
        /// <summary>
        /// Plain List: replacing it notifies, but changing its contents does not.
        /// </summary>
        private List<OrderMenuOptionDetail> orderMenuOptionDetails;
        private string itemType;

        private string title;
        /// <summary>
        /// Quantity is an int that defaults to 0, so a new row counts no units until it is set, and
        /// it cannot hold fractional quantities.
        /// </summary>
        private int quantity;
        /// <summary>
        /// ItemId is an auto-property, so changing it raises no notification, unlike the other
        /// properties.
        /// </summary>
        public long? ItemId { get; set; }

        public string ItemName
        {
            get
            {
                return itemName;
            }
            set
            {
                // The value is stored before the notification call, so a listener that reads
                // ItemName gets the new value.
                itemName = value;
                RaisePropertyChanged("ItemName");
            }
        }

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

        public int Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                // Any int, zero or negative included, is stored without a check.
                quantity = value;
                RaisePropertyChanged("Quantity");
            }
        }

    }
}

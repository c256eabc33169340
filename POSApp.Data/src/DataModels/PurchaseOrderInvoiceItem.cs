/*
 * Models one received purchase-order line in a bindable form: most editable values sit behind
 * properties that raise PropertyChanged, so a bound grid refreshes as quantities, costs and
 * barcodes change. Calculate_PO_Totals derives TotalQuantity, ProductCost, NewCost and the total
 * cost from the in-stock quantity, purchase quantity, unit cost and shipping cost. None of the
 * setters call it, so it must be called again after any of those inputs change. The Barcode and
 * PurchaseQuantity setters together keep IsEnableBarcode and IsCheckedCheckBox in step.
 */
using POSApp.Data.DataModels;
using System;
using System.Data.SQLite;

namespace POSApp.Data.DataModels
{
    public class PurchaseOrderInvoiceItem : global::System.ComponentModel.INotifyPropertyChanged
    {
        #region Propeties
        public int SerialNo { get; set; }
        /// <summary>
        /// Ordered quantity, cost and already received quantity of the purchase-order line this
        /// received line comes from; RemainingQuantity is ordered minus already received.
        /// </summary>
        public long? PurchaseOrderQantity { get; set; }
        public decimal? PurchaseOrderCost { get; set; }
        public long? PurchaseOrderAlreadyReceivedQuantity { get; set; }
        public long? RemainingQuantity { get; set; }
        public long PurchaseOrderItemId { get; set; }
        public string VendorItemId { get; set; }
        public long? CourseFoodItemDetailId { get; set; }
        public string Title { get; set; }
        public string Notes { get; set; }
        public string PLU { get; set; }
        public string barcodeType;
        public string BarcodeType
        {
            get { return barcodeType; }
            set
            {
                barcodeType = value;
                NotifyPropertyChanged("BarcodeType");
            }
        }

        public decimal? unitCost { get; set; }
        public decimal? UnitCost
        {
            get { return unitCost; }
            set { unitCost = value;
                NotifyPropertyChanged("UnitCost");
            }
        }
        /// <summary>
        /// this is purchase order line item id
        /// </summary>
        public long Id { get; set; }

        private decimal? sellingPrice;
        public decimal? SellingPrice
        {
            get { return sellingPrice; }
            set { sellingPrice = value;
                NotifyPropertyChanged("SellingPrice");
            }
        }

        public decimal? shippingCost;
        public decimal? ShippingCost
        {
            get { return shippingCost; }
            set { shippingCost = value;
                NotifyPropertyChanged("ShippingCost");
            }
        }

        /// <summary>
        /// TotalQuantity adds the raw nullable values, so it becomes null if either quantity is
        /// null. The cost steps below count a null quantity or cost as 0.
        /// </summary>
        public void Calculate_PO_Totals()
        {
            this.TotalQuantity = this.InStockQuantity + this.PurchaseQuantity;

            var purchaseQty = this.PurchaseQuantity != null ? (long)this.PurchaseQuantity : 0;
            var newCost = this.UnitCost != null ? (decimal)this.UnitCost : 0;
            var currentQty = this.InStockQuantity != null ? (long)this.InStockQuantity : 0;
            // Local copy of ShippingCost with null read as 0; for the rest of the method it hides
            // the field of the same name.
            var shippingCost = this.ShippingCost != null ? (decimal)this.ShippingCost : 0;

            // Guards the division below. With nothing in stock and nothing purchased, or with
            // quantities that cancel out such as -5 and 5, both costs are set to 0 instead of
            // dividing by zero.
            if ((currentQty + purchaseQty) == 0)
            {
                this.ProductCost = 0;
                this.NewCost = 0;
            }
            else
            {
                this.ProductCost = Math.Round(purchaseQty * newCost, 2);

                // Prices both the current and the purchased quantity at UnitCost and spreads
                // shipping over every unit. Example: 10 in stock, 5 purchased, UnitCost 2 and
                // shipping 3 give (20 + 10 + 3) / 15 = 2.2, so NewCost is 2.20 and ProductCost is
                // 10.00.
                decimal _newCost = ((currentQty * newCost) + (purchaseQty * newCost) + shippingCost) / (currentQty + purchaseQty);
                this.NewCost = Math.Round(_newCost, 2);
            }

            // Total cost is the rounded product cost plus shipping, with null shipping read as 0:
            // 10.00 + 3 = 13.00 in the example above.
            this.totalCost = ProductCost + shippingCost;
        }

        private long? inStockQuantity;
        public long? InStockQuantity
        {
            get { return inStockQuantity; }
            set { inStockQuantity = value;
                NotifyPropertyChanged("InStockQuantity");
            }
        }

        private long? purchaseQuantity;
        public long? PurchaseQuantity
        {
            get { return purchaseQuantity; }
            set
            {
                purchaseQuantity = value;
                NotifyPropertyChanged("PurchaseQuantity");
                // Acts only when a barcode is present. A negative quantity disables the barcode
                // and clears the check box, while zero, a positive value or null enables it. With
                // no barcode both flags are left as they are.
                if (!string.IsNullOrWhiteSpace(this.Barcode))
                {
                    if (purchaseQuantity < 0)
                    {
                        this.IsEnableBarcode = false;
                        this.IsCheckedCheckBox = false;
                        return;
                    }
                    this.IsEnableBarcode = true;
                }
            }
        }

        public decimal? totalCost;
        public decimal? TotalCost
        {
            get { return totalCost; }
            set
            {
                totalCost = value;
                NotifyPropertyChanged("TotalCost");
            }
        }
        public decimal? OtherCost { get; set; }
        public string Description { get; set; }
        public long? OnHandQuantity { get; set; }
        public decimal? OnHandCost { get; set; }
        public decimal? productCost;
        public decimal? ProductCost
        {
            get { return productCost; }
            set { productCost = value;
                NotifyPropertyChanged("ProductCost");
            }
        }

        private long? totalQuantity;
        public long? TotalQuantity
        {
            get { return totalQuantity; }
            set { totalQuantity = value;
                NotifyPropertyChanged("TotalQuantity");
            }
        }

        public decimal? newCost;
        public decimal? NewCost
        {
            get { return newCost; }
            set { newCost = value;
                NotifyPropertyChanged("NewCost");
            }
        }

        public decimal? currentUnitCost;

        public decimal? CurrentUnitCost
        {
            get { return currentUnitCost; }
            set { currentUnitCost = value;
                NotifyPropertyChanged("CurrentUnitCost");
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The name passed must match the
        /// property name for bindings to refresh.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string _Barcode;

        public string Barcode
        {
            get { return _Barcode; }
            set { _Barcode = value;
                NotifyPropertyChanged("Barcode");
                // A non-blank barcode enables barcode use without looking at PurchaseQuantity, so
                // setting Barcode after a negative quantity turns it back on. A blank barcode
                // disables it but leaves IsCheckedCheckBox unchanged.
                if (!string.IsNullOrWhiteSpace(this.Barcode))
                {
                    this.IsEnableBarcode = true;
                    return;
                }

                this.IsEnableBarcode = false;
            }
        }

        public bool isEnableBarcode;

        public bool IsEnableBarcode
        {
            get { return isEnableBarcode; }
            set
            {
                isEnableBarcode = value;
                NotifyPropertyChanged("IsEnableBarcode");
            }
        }

        public bool isCheckedCheckBox;

        public bool IsCheckedCheckBox
        {
            get { return isCheckedCheckBox; }
            set
            {
                isCheckedCheckBox = value;
                NotifyPropertyChanged("IsCheckedCheckBox");
            }
        } 
        #endregion
    }
}

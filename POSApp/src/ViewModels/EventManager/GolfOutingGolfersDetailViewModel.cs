/*
 * Defines a bindable record for an outing's golfers: counts and per-unit prices for golfers and
 * carts, gratuity, cart and tax-exempt flags, and remarks. Each property setter raises
 * PropertyChanged. Two wrapper classes give the shape Record.GolfOutingGolfersDetail used to read
 * this record from a JSON response body.
 */
namespace POSApp.ViewModels.EventManager
{
    using System.ComponentModel.Composition;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.DataModels.EventManager;
    using System.ComponentModel;
    using POSApp.Common;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;

    public class GolfOutingGolfersDetail : INotifyPropertyChanged
    {
        /// <summary>
        /// Does nothing when no handler is attached. It fires on every set, even when the new value
        /// equals the old one.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Id and EventId are plain auto-properties, so changing them raises no notification.
        /// </summary>
        public long Id { get; set; }
        public long? EventId { get; set; }

        private int? totalGolfers;
        public int? TotalGolfers
        {
            get { return totalGolfers; }
            set { totalGolfers = value; RaisePropertyChanged("TotalGolfers"); }
        }

        private decimal? pricePerGolfer;
        public decimal? PricePerGolfer
        {
            get { return pricePerGolfer; }
            set { pricePerGolfer = value; RaisePropertyChanged("PricePerGolfer"); }
        }

        /// <summary>
        /// This backing field is public; writing it directly bypasses the property and sends no
        /// change notification. The same applies to includeCart and taxExempt.
        /// </summary>
        public bool gratuityAmountGolfer=false;
        public bool GratuityAmountGolfer
        {
            get { return gratuityAmountGolfer; }
            set { gratuityAmountGolfer = value; RaisePropertyChanged("GratuityAmountGolfer"); }
        }

        public bool includeCart=false;
        public bool IncludeCart
        {
            get { return includeCart; }
            set { includeCart = value; RaisePropertyChanged("IncludeCart"); }
        }

        public bool taxExempt=false;
        public bool TaxExempt
        {
            get { return taxExempt; }
            set { taxExempt = value; RaisePropertyChanged("TaxExempt"); }
        }

        private int? totalCarts;
        public int? TotalCarts
        {
            get { return totalCarts; }
            set { totalCarts = value; RaisePropertyChanged("TotalCarts"); }
        }

        private decimal? pricePerCart;
        public decimal? PricePerCart
        {
            get { return pricePerCart; }
            set { pricePerCart = value; RaisePropertyChanged("PricePerCart"); }
        }

        private string remarks;
        public string Remarks
        {
            get { return remarks; }
            set { remarks = value; RaisePropertyChanged("Remarks"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Middle layer of the response shape: the record holds the detail under the
    /// GolfOutingGolfersDetail key.
    /// </summary>
    public class GolfOutingGolfersDetailData
    {
        public GolfOutingGolfersDetail GolfOutingGolfersDetail { get; set; }
    }

    /// <summary>
    /// Outer layer of the response shape: the body's Record holds the data wrapper.
    /// </summary>
    public class GolfOutingGolfersDetailResponseBody
    {
        public GolfOutingGolfersDetailData Record { get; set; }
    }
}

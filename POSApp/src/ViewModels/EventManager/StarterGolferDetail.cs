/*
 * Holds one starter golfer fee line as bindable values (fee type, golfer count, price, cart flag,
 * per-cart price and cart count), each setter storing the value and then calling
 * RaisePropertyChanged with its property name.
 */
namespace POSApp.ViewModels.EventManager
{
    public class StarterGolferDetail : ViewModelBase
    {
        /// <summary>
        /// Unlike the other properties, setting Golfer calls no RaisePropertyChanged.
        /// </summary>
        public int? Golfer { get; set; }
        private string feeType;
        public string FeeType
        {
            get { return feeType; }
            // The name passed is a literal string, so renaming a property means updating its
            // string to match.
            set { feeType = value; RaisePropertyChanged("FeeType"); }
        }
        private int? noOFGolfers;
        public int? NoOFGolfers
        {
            get { return noOFGolfers; }
            set { noOFGolfers = value; RaisePropertyChanged("NoOFGolfers"); }
        }
        private decimal? price;
        public decimal? Price
        {
            get { return price; }
            set { price = value; RaisePropertyChanged("Price"); }
        }
        private bool includeCart;
        public bool IncludeCart
        {
            get { return includeCart; }
            // Setting IncludeCart leaves PricePerCart and NoOFCart unchanged.
            set { includeCart = value; RaisePropertyChanged("IncludeCart"); }
        }
        private decimal? pricePerCart;
        public decimal? PricePerCart
        {
            get { return pricePerCart; }
            set { pricePerCart = value; RaisePropertyChanged("PricePerCart"); }
        }
        private int? noOFCart;
        public int? NoOFCart
        {
            get { return noOFCart; }
            set { noOFCart = value; RaisePropertyChanged("NoOFCart"); }
        }
    }
}

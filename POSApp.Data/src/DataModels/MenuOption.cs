/*
 * Bindable menu option that carries identifiers, meal-course fields, upcharge and extra settings,
 * and four nullable prices whose setters raise change notifications. HighlightAndName is built on
 * each read from Highlight and Name. The discount helpers work from Price alone, treating a null
 * Price as 0. ResetPrice copies Price back into UnitPrice.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
namespace POSApp.Data.DataModels
{
    public class MenuOption : INotifyPropertyChanged
    {
        private decimal? _Price, _PriceIfExtra, _UnitPrice, _TotalPrice;
        [JsonIgnore]
        private string highlightAndName;
        private string upChargeMsg;
        private string extraUpChargeMsg;
        [JsonIgnore]
        private bool _IsShow;
        [JsonIgnore]
        [DefaultValue(true)]
        private bool _IsReadOnlyModeRow;
        public string Name { get; set; }

        public string Highlight { get; set; }

        public long? MenuOptionID { get; set; }

        public long? MenuItemOptionID { get; set; }

        public int ID { get; set; }

        public long? CourseFoodItemOptionID { get; set; }

        public bool ShouldApplyByDefault { get; set; }

        public bool HighlightsAvailable { get; set; }

        public string MealCourse { get; set; }
        public string SelectedMealCourse { get; set; }
        public string MealCourseTypeList { get; set; }
        public long? MealCourseId { get; set; }

        public bool IsUpcharged { get; set; }
        public decimal UpchargeAmount { get; set; }
        public bool IsExtra { get; set; }
        public decimal ExtraAmount { get; set; }

        public long? ItemDetailID { get; set; }

        public int DisplaySequence { get; set; }

        public decimal? Price { get { return _Price; } set { _Price = value; RaisePropertyChanged("Price"); } }
        public decimal? PriceIfExtra { get { return _PriceIfExtra; } set { _PriceIfExtra = value; RaisePropertyChanged("PriceIfExtra"); } }

        public decimal? UnitPrice { get { return _UnitPrice; } set { _UnitPrice = value; RaisePropertyChanged("UnitPrice"); } }

        public decimal? TotalPrice { get { return _TotalPrice; } set { _TotalPrice = value; RaisePropertyChanged("TotalPrice"); } }

        /// <summary>
        /// Getter prefixes Name with Highlight and a space: "Extra" and "Cheese" give "Extra
        /// Cheese". A null Highlight yields Name alone, but an empty Highlight still adds the
        /// leading space.
        /// </summary>
        public string HighlightAndName
        {
            get
            {
                if (Highlight != null)
                {
                    return Highlight + " " + Name;
                }
                return Name;
            }
            set
            {
                highlightAndName = value;
                RaisePropertyChanged("HighlightAndName");

            }
        }

        public string UpChargeMsg
        {
            get
            {
                return upChargeMsg;
            }
            set
            {
                upChargeMsg = value;
                RaisePropertyChanged("UpChargeMsg");

            }
        }

        public string ExtraUpChargeMsg
        {
            get
            {
                return extraUpChargeMsg;
            }

            set
            {
                extraUpChargeMsg = value;
                RaisePropertyChanged("ExtraUpChargeMsg");
            }
        }

        public decimal Discount { get; set; }
        public MenuComboItem MenuItem { get; set; }
        public decimal? ModifierPrice { get; set; }
        public int? Loyalty { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Null-conditional invoke, so raising with no subscribers is a no-op.
        /// </summary>
        public void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public long? CourseFoodItemOptionCategoryId
        {
            get;set;
        }

        public bool IsShow
        {
            get { return _IsShow; }
            set { _IsShow = value; RaisePropertyChanged("IsShow"); }
        }

        public bool IsReadOnlyModeRow
        {
            get { return _IsReadOnlyModeRow; }
            set { _IsReadOnlyModeRow = value; RaisePropertyChanged("IsReadOnlyModeRow"); }
        }

        /// <summary>
        /// Excluded from JSON serialization.
        /// </summary>
        [JsonIgnore]
        public MenuOption Clone { get; set; }

        /// <summary>
        /// Price minus the rounded percentage discount. Example: Price 2.50 at 5% gives 2.50 − 0.13
        /// = 2.37.
        /// </summary>
        public decimal GetDiscountedPrice(decimal percentage)
        {
            return Price.GetValueOrDefault() - GetPercentageDiscount(percentage);
        }

        /// <summary>
        /// Rounds to two places with midpoints going away from zero: 2.50 × 5 / 100 = 0.125 becomes
        /// 0.13, not the 0.12 that banker's rounding would give. A null Price yields 0.
        /// </summary>
        public decimal GetPercentageDiscount(decimal discountPercentage)
        {
            return Math.Round((Price.GetValueOrDefault() * discountPercentage / 100), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Copies Price into UnitPrice, raising its change notification; TotalPrice is left
        /// unchanged.
        /// </summary>
        public void ResetPrice()
        {
            UnitPrice = Price;
        }
    }

}

using System;
using System.Collections.Generic;
using System.Globalization;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Turns a line's discount amount into the percentage of its list price, as the entries of
    /// the discount drop-down ("15%").
    /// </summary>
    public class DiscountPercentage
    {
        /// <summary>
        /// The first value is the drop-down entry to apply (whole percent), the last the value to
        /// show; they are one value when the percentage is whole. A selected discount, when given,
        /// is returned as it is. A list price of 0 gives "0%".
        /// </summary>
        public List<string> GetDiscountPercentage(string unitListPrice, string selectedDiscount, string discountAmount)
        {
            if (!string.IsNullOrEmpty(selectedDiscount))
            {
                return new List<string> { selectedDiscount };
            }
            decimal listPrice, discount;
            decimal.TryParse(unitListPrice, NumberStyles.Any, CultureInfo.CurrentCulture, out listPrice);
            decimal.TryParse(discountAmount, NumberStyles.Any, CultureInfo.CurrentCulture, out discount);
            if (listPrice == 0)
            {
                return new List<string> { "0%" };
            }
            decimal percent = Math.Round(discount / listPrice * 100, 2, MidpointRounding.AwayFromZero);
            decimal whole = Math.Round(percent, 0, MidpointRounding.AwayFromZero);
            var result = new List<string> { whole.ToString("0", CultureInfo.InvariantCulture) + "%" };
            if (whole != percent)
            {
                result.Add(percent.ToString("0.##", CultureInfo.InvariantCulture) + "%");
            }
            return result;
        }
    }
}

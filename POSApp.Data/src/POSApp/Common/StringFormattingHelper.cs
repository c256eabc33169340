/*
 * Converts decimals to and from two-decimal text in a fixed en-US culture, so formatting and
 * parsing ignore the machine's regional settings.
 */
namespace POSApp.Common
{
    public static class StringFormattingHelper
    {
        static System.Globalization.CultureInfo DefaultCulture = new System.Globalization.CultureInfo("en-US");

        public static string ToCurrency(this decimal amount)
        {
            return amount.ToString(@"0.00", DefaultCulture);
        }
        public static decimal FromCurrency(this string amount)
        {
            return decimal.Parse(amount, DefaultCulture);
        }

    }
}

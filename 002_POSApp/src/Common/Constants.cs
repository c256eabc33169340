namespace POSApp.Common
{
    /// <summary>
    /// Formats and defaults that the text receipts print with.
    /// </summary>
    public static class Constants
    {
        public const string CurrencySymbol = "$";
        public const string PriceFormat = "#,0.00";

        /// <summary>
        /// The text, or an empty string when there is none.
        /// </summary>
        public static string AveilableString(string value)
        {
            return value ?? string.Empty;
        }
    }
}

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
        /// Role titles that may override restricted values.
        /// </summary>
        public const string ROLE_ADMIN = "Admin";
        public const string ROLE_MANAGER = "Manager";
        public const string ROLE_MANAGEROVRRIDE = "Manager Override";
        public const string ROLE_FINANCE = "Finance";

        /// <summary>
        /// The text, or an empty string when there is none.
        /// </summary>
        public static string AveilableString(string value)
        {
            return value ?? string.Empty;
        }
    }
}

using System;
using System.Globalization;

namespace POSApp.Extensions
{
    /// <summary>
    /// Text helpers for receipts laid out in fixed-width lines.
    /// </summary>
    public static class ReceiptTextExtensions
    {
        /// <summary>
        /// Centres the text in a line of the given width; longer text is returned as is.
        /// </summary>
        public static string AddCenterAllignTextIntoTable(this string text, int width)
        {
            text = text ?? string.Empty;
            if (text.Length >= width)
                return text;
            int left = (width - text.Length) / 2;
            return text.PadLeft(left + text.Length).PadRight(width);
        }

        /// <summary>
        /// Fills the line up to the given width with the fill text after the text, e.g. "X" and
        /// "_" give a signature line.
        /// </summary>
        public static string ToStringBufferWithWidth(this string text, int width, string fill)
        {
            text = text ?? string.Empty;
            char fillChar = string.IsNullOrEmpty(fill) ? ' ' : fill[0];
            return text.Length >= width ? text : text.PadRight(width, fillChar);
        }

        public static string ToCamelCase(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text.ToLower());
        }

        public static long ToInt64(this long? value)
        {
            return value.GetValueOrDefault();
        }

        public static int ToInt32(this decimal? value)
        {
            return Convert.ToInt32(value.GetValueOrDefault());
        }
    }
}

/*
 * Turns a value into spaced upper-case words for display, and on the way back joins the words into
 * one capitalised string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace POSApp.Converter
{
    public class ObjectToUpperCaseStringConverter : IValueConverter
    {
        public static readonly ObjectToUpperCaseStringConverter Instance = new ObjectToUpperCaseStringConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // A space goes before each capital, the ends are trimmed and everything is
            // upper-cased, so "OrderStatus" becomes "ORDER STATUS".
            return Regex.Replace(value.ToString(), "([A-Z])", " $1").Trim().ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Each space-separated piece gets its first letter upper-cased and the pieces are
            // joined with no spaces, so "order status" becomes "OrderStatus". Empty pieces from
            // repeated spaces are skipped.
            String[] strArray = Regex.Split(value.ToString().Trim(), " ");
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < strArray.Length; i++)
            {
                char[] array = strArray[i].ToCharArray();
                if (array.Length == 0)
                {
                    continue;
                }
                array[0] = char.ToUpper(array[0]);
                builder.Append(array);
            }
            return builder.ToString();
        }
    }
}

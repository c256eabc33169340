/*
 * Static extension helpers used across the app: collection wrapping, lenient int and decimal
 * parsing, date and money formatting, loading an image file into a brush, checking a REST
 * response, testing whether a file is locked, and finding a descendant in the WPF visual tree. The
 * parsing helpers return 0 or null instead of throwing on bad input.
 */
using POSApp.Data.DataModels;
using RestSharp;
using System.Windows.Controls;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System;
using System.Net;
using Newtonsoft.Json;
using System.Globalization;
using Telerik.Windows.Controls;


namespace POSApp
{
    public static class MiscExtensions
    {
        // To convert the datestring to a valid date
        public static ObservableCollectionExt<T> ToObservableCollectionExt<T>(this System.Collections.Generic.IEnumerable<T> source)
        {
            return new ObservableCollectionExt<T>(source);
        }

        /// <summary>
        /// Null or text that is not a number gives 0.
        /// </summary>
        public static int ToInt(this object value)
        {
            if (value == null)
                return 0;
            int result;
            // The value is first turned into text under invariant culture, then parsed as an
            // integer: 42 and " 42 " give 42, while 3.5, 12abc or a number beyond int range all
            // give 0.
            return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out result) ? result : 0;
        }

        public static ImageBrush ToImageBrush(this string imagePath)
        {
            var image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole file during EndInit so it is not kept open, and Freeze lets
            // the image be used from other threads. A relative path resolves against the current
            // working directory.
            image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(Path.GetFullPath(imagePath));
            image.EndInit();
            image.Freeze();
            return new ImageBrush(image);
        }

        public static DateTime? ConvertToDate(this string dateValue, string format = "")
        {
            if (string.IsNullOrEmpty(dateValue))
            {
                return null;
            }
            DateTime date = new DateTime();
            if (string.IsNullOrEmpty(format))
            {
                format = "yyyy-MM-dd";
            }
            // Parsing is exact: with the default yyyy-MM-dd pattern, text with a time part or
            // other separators returns null.
            if (!DateTime.TryParseExact(dateValue, format, CultureInfo.CurrentUICulture, DateTimeStyles.None, out date))
            {
                return null;
            }
            return date;
        }

        // To convert the decimal value to a valid money string
        public static string ConvertToString(this decimal? price)
        {
            if (price == null)
            {
                return null;
            }
            // N2 uses the current culture, so 1234.5 becomes $1,234.50 under comma grouping.
            return String.Format("${0:N2}", price.Value);
        }
        // To convert the string to decimal
        public static decimal? ConvertToDecimal(this string price)
        {
            if (string.IsNullOrWhiteSpace(price))
            {
                return null;
            }
            // Only leading and trailing dollar signs and spaces are removed. Default decimal
            // parsing then accepts group separators, so $1,234.50 gives 1234.50.
            price = price.Trim('$', ' ');
            decimal dprice;
            if (decimal.TryParse(price, out dprice))
            {
                return dprice;
            }
            return null;
        }

        public static T FetchResponse<T>(this IRestResponse x, string operation)
        {
            BaseResponseBody response = null;
            T result = default(T);
            if (x.StatusCode == HttpStatusCode.NotFound)
            {
                return result;
            }

                // Malformed JSON makes JsonConvert throw out of this method.
                result = JsonConvert.DeserializeObject<T>(x.Content);
               response = result as BaseResponseBody;

            // Alerts are queued to the UI thread with BeginInvoke, so the method returns before
            // they show. Both error branches still return the deserialized result, possibly null,
            // and the caller must check it.
            if (response == null)
            {
                string errorMessage = "Failed to " + operation + ". Try again later. ";
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RadWindow.Alert(errorMessage);
                }));
                return result;
            }
            if (response.Status == (int)CMSEnum.CMSReponseResult.failure)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RadWindow.Alert("Error: " + response.Message);
                }));
                return result;

            }

            return result;
           
        }

        // Check if file is being used
        public static bool IsFileinUse(this FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // OpenOrCreate creates the file when it is missing, and FileShare.None makes the
                // open fail with IOException if any other handle is open. Other exceptions, such
                // as access denied, are not caught.
                stream = file.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        public static T GetVisualChild<T>(this Telerik.Windows.Controls.RadGridView obj, DependencyObject parent) where T : System.Windows.Media.Visual
        {
            // Depth-first search under parent that returns the first descendant of type T, or null
            // when none exists.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(obj, v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

    }


}

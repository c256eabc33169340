/*
 * Helpers for card data and a browser-hosted card entry page. The cardholder name is taken from
 * raw reader output, either from the caret-delimited field or, failing that, from a hex-encoded,
 * length-prefixed field after a marker. That field is sliced with GetSubString and decoded with
 * HexToASCII, and other helpers split the name into first and last parts. LoadIFrame opens a local
 * HTML page shipped beside the assembly and passes the gateway base URL, chosen by the account's
 * production flag, as a query parameter built by AddParameter.
 */
using POSApp.ApplicationModules.Logging;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Controls;

namespace POSApp.Handler
{
    public class CardConnectPaymentHandler
    {

        /// <summary>
        /// Returns "" when no name is found or when any step throws, since every exception is
        /// caught and the empty default is kept.
        /// </summary>
        public string GetCardHolderNameFromTrack (string Track)
        {

            ApplicationLogger.Info("GetCardHolderNameFromTrack - Track : ");
            string card_holder = "";
            try
            {
                if (Track != null && Track != "" && Track.Contains('^'))
                {
                    // With a caret in the data, the name is the second caret-delimited field. For
                    // "B4000^DOE/JOHN ^2512" it is "DOE/JOHN ", and trimming below gives
                    // "DOE/JOHN".
                    var ming_split = Track.Split('^');
                    if (ming_split.Length >= 2)
                    {
                        string name = ming_split[1];
                        card_holder = name;
                    }
                } 
                else
                {
                    var MING_NAME = "5F20";
                    if (Track != null && Track != "" && Track.Contains(MING_NAME))
                    {
                        // The last occurrence of the marker is used, and the text after it holds
                        // the length followed by the name.
                        var start_ming = Track.LastIndexOf(MING_NAME);
                        var nameStart = start_ming + MING_NAME.Length;
                        var nameEnd = Track.Length;
                        var rem_track = GetSubString(Track, nameStart, nameEnd);
                        if (rem_track != "" && rem_track != null)
                        {
                            var ascii_card_holdner_len_str = GetSubString(rem_track, 0, 2);
                            if (ascii_card_holdner_len_str != "" && ascii_card_holdner_len_str != null)
                            {
                                // The first two hex digits give the name length in bytes. For
                                // example, "0A" is 10, so the name spans hex digits 2 to 22:
                                // twenty digits that decode to ten characters.
                                int decValue = Convert.ToInt32(ascii_card_holdner_len_str, 16);
                                // If fewer digits remain than the length claims, GetSubString
                                // returns "" and the name stays empty.
                                card_holder = HexToASCII(GetSubString(rem_track, 2, ((decValue * 2) + 2)));
                            }

                        }
                    }
                }

                if (card_holder != null)
                {
                    // Inner runs of whitespace collapse to one space, so "JOHN   DOE" becomes
                    // "JOHN DOE".
                    card_holder = removeExtraWhiteSpaces(card_holder.Trim());
                }

            }
            catch (Exception e)
            {

            }

            return card_holder;
        }

        public string removeExtraWhiteSpaces(string strString)
        {
            // Any whitespace run, including tabs and line breaks, becomes a single space.
            return Regex.Replace(strString, @"\s+", " ");
        }

        /// <summary>
        /// Reads two hex digits at a time and maps each byte to the char with that code, so "4142"
        /// becomes "AB". An odd length makes the last Substring throw and a non-hex pair makes
        /// Convert throw; the name reader above catches both.
        /// </summary>
        public static string HexToASCII(string hex)
        {
            string ascii = "";

            for (int i = 0; i < hex.Length; i += 2)
            {
                var chars = Convert.ToInt32(hex.Substring(i, 2), 16);
                char c = (char)chars;
                ascii += c.ToString();
            }

            return ascii;
        }

        /// <summary>
        /// Returns the text from start up to but not including end, trimmed. A range outside the
        /// string is caught and yields "", and a null source gives null.
        /// </summary>
        public static string GetSubString(string strSource, int start, int end)
        {
            try
            {
                return (strSource?.Substring(start, end - start))?.ToString().Trim();
            }
            catch (Exception e)
            {

            }
            return "";
        }

        /// <summary>
        /// Returns the text before the first space, so "JOHN Q DOE" gives "JOHN"; a null input
        /// gives "".
        /// </summary>
        public static string GetCardHolderFirstName(string FirstName)
        {
            var name = FirstName?.Split(' ');
            if (name != null && name.Count() > 0)
            {
                return name[0];
            }
            return "";
        }

        /// <summary>
        /// Returns every word after the first, joined by single spaces, so "JOHN Q DOE" gives "Q
        /// DOE"; a single word or null gives "".
        /// </summary>
        public static string GetCardHolderLastName(string FirstName)
        {
            var name_split = FirstName?.Split(' ');
            if (name_split != null && name_split.Count() > 1)
            {
                var lastName = name_split?.Skip(1)?.ToArray();
                if (lastName != null && lastName.Count() > 0)
                {
                    return string.Join(" ", lastName);
                }
            }
            return "";
        }

        /// <summary>
        /// Maps a one-letter brand code in either case to a display name; any other value, null
        /// included, gives "".
        /// </summary>
        public static string GetCardBrand(string CardBrand)
        {
            switch (CardBrand)
            {
                case "A":
                case "a":
                    return "Amex";
                case "D":
                case "d":
                    return "Discover";
                case "M":
                case "m":
                    return "MasterCard";
                case "N":
                case "n":
                    return "Non-co-branded debit card";
                case "V":
                case "v":
                    return "Visa";
                default:
                    return "";
            }
        }

        public static void LoadIFrame(WebBrowser CCIframeWebBrowser)
        {
            var cc = Models.CommonFunctions.GetCardConnectAccountForSale();
            // The page must sit at CCIframe.html in a subfolder of the executing assembly's own
            // folder.
            Uri url = new Uri(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\CardConnect\\CCIframe.html");
            // A missing account and a false production flag both select the development base URL.
            CCIframeWebBrowser.Navigate(AddParameter(url, "CardConnectBaseURL", cc?.IsProduction == true ? POSApp.Config.RestConfig.CardConnectBaseURLProd : Config.RestConfig.CardConnectBaseURLDev));
        }
        /// <summary>
        /// Parses the existing query, sets or replaces one parameter, and re-encodes the result. A
        /// URL with query "a=1" and parameter b=x comes back with "a=1&amp;b=x", with the value
        /// URL-encoded.
        /// </summary>
        public static Uri AddParameter(Uri url, string paramName, string paramValue)
        {
            var uriBuilder = new UriBuilder(url);
            NameValueCollection query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query[paramName] = paramValue;
            uriBuilder.Query = query.ToString();
            return uriBuilder.Uri;
        }

    }
}

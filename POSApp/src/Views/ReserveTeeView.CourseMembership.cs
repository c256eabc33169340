/*
 * Attaches course-membership data from a CRM lookup response to the matching player in the tee
 * reservation view, and defines two small helpers: an empty event-args type and a converter that
 * greys out a zero count. The response is parsed inside a UI dispatcher call, so the
 * edit-appointment dialog's player data is changed on the UI thread. Nothing is updated unless the
 * HTTP status is OK and the body's Status field equals 1.
 */
using POSApp.Common;
using POSApp.Data.DataModels.CRM;
using POSApp.ViewModels;
using RestSharp;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace POSApp.Views
{
    public partial class ReserveTeeView : UserControl
    {
        /// <summary>
        /// customerId picks which player in the edit-appointment dialog receives the membership
        /// returned in the response body.
        /// </summary>
        private void ApplyCourseMemberShipResponse(RestSharp.IRestResponse response, int? customerId)
        {
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var json = Newtonsoft.Json.Linq.JObject.Parse(response.Content);
                    string _Message = json.SelectToken("Message").Value<JValue>().ToString();

                    // Status is read as text and parsed, so a non-numeric value makes long.Parse
                    // throw inside the dispatcher callback.
                    long _Status = long.Parse(json.SelectToken("Status").Value<JValue>().ToString());
                    if (_Status == 1)
                    {
                        //Deserialize the response body
                        POSApp.Data.DataModels.CRM.Response responseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<POSApp.Data.DataModels.CRM.Response>(response.Content);
                        // Bind the courseMembershipDetails
                        var CourseMemberShip = responseBody.Record.CourseMemberShip;

                        // If the membership, the dialog view model or its player list is missing,
                        // the response is silently ignored.
                        if (CourseMemberShip != null && editAppointmentDialogVm != null && editAppointmentDialogVm.PlayerList != null)
                        {
                            // Only the first player whose CustomerId equals customerId is updated.
                            var player = editAppointmentDialogVm.PlayerList
                                .Where(x => x.CustomerId == customerId)
                                .FirstOrDefault();

                            if (player != null)
                            {
                                // Within that player, only the first customer item with the
                                // player's own CustomerId gets the membership, and the player's
                                // other items are left as they are.
                                var customerItem = player.CustomerItems
                                    .Where(x => x.CustomerId == player.CustomerId)
                                    .FirstOrDefault();

                                if (customerItem != null)
                                {
                                    customerItem.CourseMemberShip = CourseMemberShip;
                                }
                            }
                        }

                    }
                }));
            }
        }
    }

    public class LoadEventArgs : EventArgs
    {
        public LoadEventArgs() { }
    }

    /// <summary>
    /// Maps a bound count to a gray brush when it is the string "0". Any other value, including a
    /// numeric 0 that is not a string, returns UnsetValue, so the binding sets no brush from this
    /// converter.
    /// </summary>
    public class CountToColor: IValueConverter
    {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if ((value as string) == "0")
                {
                    return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray);
                }
                return DependencyProperty.UnsetValue;
            }
            /// <summary>
            /// One-way only; converting back throws.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }


    }
}

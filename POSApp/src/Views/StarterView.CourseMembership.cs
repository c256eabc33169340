/*
 * Takes a course membership lookup response and, on the UI thread, attaches the returned
 * membership to the matching customer entry of a player in the starter edit appointment dialog's
 * player list. The response body is parsed twice: once loosely to check its Status field, then
 * into typed records. A value converter turns starter status names into display brushes, and an
 * empty event-args type is declared for starter load notifications.
 */
using POSApp.Data;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using POSApp.ViewModels;
using System.Windows.Media;
using POSApp.Data.DataModels;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using POSApp.Data.DataModels.CRM;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for StarterView.xaml
    /// </summary>
    [Export]
    public partial class StarterView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Any status code other than 200 OK is dropped without effect or error.
        /// </summary>
        private void ApplyCourseMemberShipResponse(IRestResponse response, int? customerId)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // The work is queued with BeginInvoke, so the method returns before the player
                // data changes, and any parse exception is raised on the UI thread rather than to
                // the caller.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    JObject result = JObject.Parse(response.Content);
                    // Only a Status of 1 lets the typed deserialization and update proceed.
                    if (long.Parse(result.SelectToken("Status").Value<JValue>().ToString()) == 1)
                    {
                        Response data = JsonConvert.DeserializeObject<Response>(response.Content);
                        CustomerCourseMemberShip courseMemberShip = data.Record.CourseMemberShip;
                        if (courseMemberShip != null && starterEditAppointmentDialogVm != null && starterEditAppointmentDialogVm.PlayerList != null)
                        {
                            // If several players share the id, only the first one is updated.
                            PlayerDetail playerDetail = starterEditAppointmentDialogVm.PlayerList.Where(x => x.CustomerId == customerId).FirstOrDefault();
                            if (playerDetail != null)
                            {
                                // Because the player was matched on customerId, this picks the
                                // customer item with that same id.
                                CustomerData customer = playerDetail.CustomerItems.Where(x => x.CustomerId == playerDetail.CustomerId).FirstOrDefault();
                                if (customer != null)
                                {
                                    customer.CourseMemberShip = courseMemberShip;
                                }
                            }
                        }
                    }
                }));
            }
        }
    }

    /// <summary>
    /// Builds a fresh brush on every call; an unknown name or a non-string value yields UnsetValue,
    /// so the binding falls back to its fallback or default value.
    /// </summary>
    public class StarterNameToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            switch (value as System.String)
            {
                case "CheckedIn":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#49AF14"));
                case "Reserved":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#F29E30"));
                case "NoShow":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#E60000"));
                case "GroupBooking":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFEE58"));
                case "BlockedSlot":
                    return (SolidColorBrush)(new SolidColorBrush(System.Windows.Media.Colors.Gray));
                case "Cancelled":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#ff8f88"));
                case "9HolesOnlyBlockedSlot":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#9BDDF9"));
                case "18HolesOnlyBlockedSlot":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFA5A1"));
                case "NoOnlineBookingBlockedSlot":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#BFD3DB"));
                case "EventBlock":
                    // This code has eight hex digits, so the first pair is the alpha channel.
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFED5D5D"));
                case "GolfOutingColor":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#0071BC"));
                case "GolfLeagueColor":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#9575CD"));
                case "TurnTimesOnlyBlockedSlot":
                    return (SolidColorBrush)(new BrushConverter().ConvertFrom("#e6b3ff"));
                default:
                    return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Binding back is unsupported, so this converter suits one-way bindings only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class StarterLoadEventArgs : EventArgs
    {

    }
}

/*
 * Wires push-channel events to the tee sheet coordinators and to desktop notices. It also opens
 * the cash drawer through the printer connections and forwards setting changes to the server
 * through UpdateDbGlobal.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Printing;


namespace POSApp
{
    public partial class LoginViewModel
    {
        /// <summary>
        /// What arrives on the club and course channels is handed to the tee sheet coordinators
        /// and shown as a notice, on terminals that show desktop notifications, as the tee group
        /// booking notice is.
        /// </summary>
        private void SubscribeChannelNotices()
        {
            var pusher = PusherHandler.Instance;
            pusher.TeeBookingUpdateRecieved += ApplicationEventsCoordinator.Instance.OnTeeBookingSlotUpdate;
            pusher.TeeBookingUpdateRecieved += ApplicationEventsStarterCoordinator.Instance.OnStarterTeeBookingSlotUpdate;
            // The notice shows the group member name, the tee time in the general short date-time
            // format and the player count. A record without a booking produces a null message.
            pusher.TeeBookingUpdateRecieved += record => ShowChannelNotice("Tee Booking", record?.TeeBooking == null ? null : record.TeeBooking.TeeBookingGroupMemberName + " " + record.TeeBooking.TeeDate.ToString("g") + ", " + record.TeeBooking.Players + " players");
            pusher.DailyStastisticsUpdateRecieved += data => ShowChannelNotice("Daily Statistics", (string)System.Convert.ToString(data.payload));
            pusher.OrderReopenedRecieved += data => ShowChannelNotice("Order Reopened", (string)System.Convert.ToString(data.payload));
        }
        private static void ShowChannelNotice(string title, string message)
        {
            // Notices show when no terminal is loaded or when ShowsDesktopNotification is true or
            // unset; only an explicit false hides them.
            if (ApplicationData.Instance.CurrentTerminal == null || ApplicationData.Instance.CurrentTerminal.ShowsDesktopNotification.GetValueOrDefault(true))
                NotificationManager.ShowInformation(title, message);
        }
        private void OpenCashDrawer()
        {
            POSApp.Events.OpenCashDrawer.OpenDrawer(PrinterConnections);
        }
        private void TriggerSignalRUpdate(Setting data)
        {
            // Both TriggerSignalRUpdate methods send the setting to the server the same way, under
            // the "Setting" key.
            Service.UpdateDbGlobal(data, "Setting");
        }
        private void TriggerSignalRUpdateWorker(Setting data)
        {
            Service.UpdateDbGlobal(data, "Setting");
        }
    }
}

/*
 * Shows a Telerik desktop alert with a message and an optional header, at the bottom center of the
 * screen unless a position is given. Each call creates its own alert manager for that position and
 * hands the alert to the application dispatcher to display.
 */
using System.Windows;
using Telerik.Windows.Controls;

namespace POSApp.Common
{
    public static class AlertManager
    {
        public static void ShowAlert(string message, string header = null, int duration = 2000)
        {
            ShowAlert(AlertScreenPosition.BottomCenter, message, header, duration);
        }

        public static void ShowAlert(AlertScreenPosition position, string message, string header = null, int duration = 2000)
        {
            var desktopAlertManager = new RadDesktopAlertManager(position);
            ShowAlert(desktopAlertManager, message, header, duration);
        }

        private static void ShowAlert(RadDesktopAlertManager manager, string message, string header = "System Message", int duration = 2000)
        {
            // A null or empty message shows nothing. BeginInvoke queues the alert, so the caller
            // returns without waiting for it.
            if (!string.IsNullOrEmpty(message))
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    manager.ShowAlert(new RadDesktopAlert
                    {
                        Header = header,
                        Content = message,
                        ShowDuration = duration
                    }, true);
                }));
        }
    }
}

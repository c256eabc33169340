using POSApp.Models;
using System;
using System.Windows;

namespace POSApp
{
    /// <summary>
    /// Shows a notice in the shell's notification view; an empty message shows the title.
    /// </summary>
    public class NotificationManager
    {
        private static int lastId;

        public static void ShowInformation(string title, string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                message = title;
            }
            // Channel events arrive off the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var shell = Application.Current.MainWindow as LogiinView;
                shell?.NotificationView.AddNotification(new Notification { Id = ++lastId, Title = title, Message = message });
            }));
        }

    }
}

/*
 * Shows a set of toast notifications bound to the Notifications collection and removes them when
 * they are closed or shrink away. AddNotification skips any notification whose Id is already
 * present. Removal happens either when the RemoveStoryboard resource completes, using the Id last
 * stored by a close-button click, or when a toast grid's height reaches zero, using the Id in its
 * Tag.
 */
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace POSApp
{
    public partial class NotificationView : UserControl
    {
        private const byte MAX_NOTIFICATIONS = 4;
        public Notifications Notifications = new Notifications();
        private readonly Notifications buffer = new Notifications();
        int count;
        int itemId = 1;
        private Storyboard stpryBoard;

        public NotificationView()
        {

            InitializeComponent();
            NotificationsControl.DataContext = this.Notifications;
            // FindResource throws if no RemoveStoryboard resource is found. The Completed handler
            // is attached once here for the control's lifetime.
            stpryBoard = this.FindResource("RemoveStoryboard") as Storyboard;
            stpryBoard.Completed += StpryBoard_Completed;
        }
        private void StpryBoard_Completed(object sender, EventArgs e)
        {
            // Uses itemId as last set by CloseButton_Click; before any click it is still 1.
            var itemToRemove = Notifications.Where(x => x.Id == itemId).FirstOrDefault();
            RemoveNotification(itemToRemove);
        }

        public void AddNotification(Notification notification)
        {
            if (!Notifications.Any(x => x.Id == notification.Id))
                this.Notifications.Add(notification);

        }

        public void RemoveNotification(Notification notification)
        {
            if (Notifications.Contains(notification))
                Notifications.Remove(notification);
        }


        private void NotificationWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Height != 0)
                return;

            Grid toast = sender as Grid;

            // The grid's Tag must hold the notification Id as integer text. Int32.Parse throws
            // otherwise, and First throws if no notification has that Id.
            RemoveNotification(Notifications.First(n => n.Id == Int32.Parse(toast.Tag.ToString())));
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            itemId = Int32.Parse((sender as Button).Tag.ToString());
        }


    }
}

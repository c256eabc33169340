using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Configuration.EventAggregator;
using POSApp.Data.DataModels;
using POSApp.Managers;
using POSApp.ViewModels;
using POSApp.ViewModels.Notifications;
using PusherClient;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.WebSockets;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Telerik.Windows.Data;
using Cursors = System.Windows.Input.Cursors;
using Message = POSApp.Messages.Message;
using MessageProperty = POSApp.Messages.MessageProperty;
using Process = System.Diagnostics.Process;
using Rectangle = System.Windows.Shapes.Rectangle;
using TextBlock = System.Windows.Controls.TextBlock;
using Timer = System.Windows.Forms.Timer;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ReserveTeeView.xaml
    /// </summary>
    public partial class ReserveTeeView : UserControl, IPartImportsSatisfiedNotification
    {
        private void Add_RadButton_Left_Scheduler_Click(object sender, RoutedEventArgs e)
        {
            // The null check must stay first, since reading Ended on a null activity would throw.
            // If the activity has ended or isWSopen is set, the editing mode is left unchanged.
            if (activity != null && !activity.Ended && !isWSopen)
            {
                TeeBookingRadScheduler.InlineEditingMode = TeeInlineEditingMode;
            }
        }

        private void Add_RadButton_Middle_Scheduler_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as the left button, so the three buttons act alike.
            if (activity != null && !activity.Ended && !isWSopen)
            {
                TeeBookingRadScheduler.InlineEditingMode = TeeInlineEditingMode;
            }
        }

        private void Add_RadButton_Right_Scheduler_Click(object sender, RoutedEventArgs e)
        {
            if (activity != null && !activity.Ended && !isWSopen)
            {
                TeeBookingRadScheduler.InlineEditingMode = TeeInlineEditingMode;
            }
        }

        /// <summary>
        /// As a tunnelling Preview event, this runs before the button handles the double-click
        /// itself, and it uses the same guard as the click handlers.
        /// </summary>
        private void Add_RadButton_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (activity != null && !activity.Ended && !isWSopen)
            {
                TeeBookingRadScheduler.InlineEditingMode = TeeInlineEditingMode;
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            // Only the reference held by this view is cleared. Nothing else is changed here.
            selectedTeeTecord = null;
        }
    }
}

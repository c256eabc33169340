/*
 * Turns a click on the middle scheduler's add button into a booking slot on the selected date and
 * opens the add-booking dialog for that slot.
 */
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System;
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
using Cursors = System.Windows.Input.Cursors;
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
        /// <summary>
        /// The sender must be a RadButton whose Tag holds a time string readable in the invariant
        /// culture; only the hour and minute of that time are used.
        /// </summary>
        private void Add_RadButton_Middle_Scheduler_Click(object sender, RoutedEventArgs e)
        {
            // Same as the left and right buttons, on the middle hole group.
            DateTime dt = Convert.ToDateTime((sender as Telerik.Windows.Controls.RadButton).Tag as string, System.Globalization.CultureInfo.InvariantCulture);
            // The slot starts on the selected date at the Tag's time, with seconds set to zero; a
            // Tag of "7:30" gives 07:30:00 on that day.
            DateTime dtNew = new DateTime(viewModel.SelectedDate.Year, viewModel.SelectedDate.Month, viewModel.SelectedDate.Day, dt.Hour, dt.Minute, 0);
            // Only the Minutes part of the interval is added, through a "00:mm:00" string, so a
            // 10-minute interval turns 07:30 into 07:40.
            DateTime dtNewEnd = dtNew.Add(TimeSpan.Parse("00:" + viewModel.Interval.Interval.Minutes.ToString() + ":00"));
            ShowAddTeeBookingDialog(viewModel, dtNew, dtNewEnd, 3);
            // Clears the shared static dirty flag once ShowAddTeeBookingDialog has returned.
            EditAppointmentDialogViewModel.isDirty = false;
        }
    }
}

/*
 * Subscribes the view's date buttons, heat-map grid, three schedule views, list box, text boxes
 * and close buttons to their handlers in one method. The three schedule views share one visibility
 * handler, one deletion handler and one double-click handler, so those handlers serve events from
 * any of them. Each view still gets its own dialog handler and key handler.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views
{
    public partial class StarterView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Each call adds another subscription to every event, so running it twice makes each
        /// handler fire twice per event; it should run once per instance.
        /// </summary>
        private void ConnectEvents()
        {
            ButtonCurrentDate.Click += ButtonCurrentDate_Click;
            ButtonTomorrow.Click += ButtonTomorrow_Click;
            ButtonSaturday.Click += ButtonSaturday_Click;
            ButtonSunday.Click += ButtonSunday_Click;

            HeatMapDataGridView.MouseDoubleClick += HeatMapDataGridView_MouseDoubleClick;
            HeatMapDataGridView.MouseLeftButtonUp += HeatMapDataGridView_MouseLeftButtonUp;

            scheduleView.ShowDialog += scheduleView_ShowDialog;
            scheduleView.IsVisibleChanged += scheduleView_IsVisibleChanged;
            scheduleView.AppointmentDeleted += scheduleView_AppointmentDeleted;
            scheduleView.MouseDoubleClick += ScheduleView2_MouseDoubleClick;
            // KeyDown and KeyUp both route to the same handler, so it runs when a key is pressed
            // and again when that key is released.
            scheduleView.KeyDown += scheduleView_KeyEnterFront;
            scheduleView.KeyUp += scheduleView_KeyEnterFront;

            // ScheduleView2 and ScheduleView1 share this selection handler, while scheduleView
            // subscribes to no selection change.
            ScheduleView2.AppointmentSelectionChanged += ScheduleView1_AppointmentSelectionChanged;
            ScheduleView2.IsVisibleChanged += scheduleView_IsVisibleChanged;
            ScheduleView2.ShowDialog += scheduleView2_ShowDialog;
            ScheduleView2.AppointmentDeleted += scheduleView_AppointmentDeleted;
            ScheduleView2.MouseDoubleClick += ScheduleView2_MouseDoubleClick;
            ScheduleView2.KeyDown += scheduleView_KeyEnterMiddle;
            ScheduleView2.KeyUp += scheduleView_KeyEnterMiddle;

            ScheduleView1.AppointmentSelectionChanged += ScheduleView1_AppointmentSelectionChanged;
            ScheduleView1.ShowDialog += scheduleView1_ShowDialog;
            ScheduleView1.IsVisibleChanged += scheduleView_IsVisibleChanged;
            ScheduleView1.AppointmentDeleted += scheduleView_AppointmentDeleted;
            ScheduleView1.MouseDoubleClick += ScheduleView2_MouseDoubleClick;
            ScheduleView1.KeyDown += scheduleView_KeyEnterBack;
            ScheduleView1.KeyUp += scheduleView_KeyEnterBack;

            lstBox.LoadingRow += lstBox_LoadingRow;
            // PreviewKeyDown is a tunnelling event, so this handler sees keys before the list
            // box's own key handling.
            lstBox.PreviewKeyDown += lstBox_KeyEnterBack;

            blockBookingClose.Click += blockBookingClose_Click;

            NumberOfGolflerTextBox.KeyDown += NumberOfGolflerTextBox_KeyDown;
            // Leaving the text box also runs a handler, in addition to its key presses.
            NumberOfGolflerTextBox.LostFocus += golflers_LostFocus;
            GroupPrice1TextBox.KeyDown += GroupPrice1TextBox_KeyDown;
            GroupPrice2TextBox.KeyDown += GroupPrice2TextBox_KeyDown;

            BookMultipleSlotsClose.Click += BookMultipleSlotsClose_Click;
        }
    }
}

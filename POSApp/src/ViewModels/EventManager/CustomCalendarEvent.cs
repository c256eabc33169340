using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// An event shown on the event calendar; Type is the event's type ("Banquet", "GolfOuting",
    /// ...) and null for a plain course event.
    /// </summary>
    public class CustomCalendarEvent : Appointment
    {
        public long EventId { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
    }
}

using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Scheduler appointment for one tee booking on the starter sheet: a customAppt whose Copy
    /// keeps the starter type.
    /// </summary>
    public class starterCustomAppt : customAppt
    {
        public override IAppointment Copy()
        {
            starterCustomAppt clone = new starterCustomAppt();
            clone.CopyFrom(this);
            return clone;
        }
    }
}

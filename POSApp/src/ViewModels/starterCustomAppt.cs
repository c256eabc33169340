using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Scheduler appointment for one tee booking on the starter sheet: a customAppt whose Copy
    /// keeps the starter type.
    /// </summary>
    public class starterCustomAppt : customAppt
    {
        /// <summary>
        /// The starter check-in time of the booking as the server sent it.
        /// </summary>
        public string StarterTime { get; set; }

        /// <summary>
        /// Which starter check-in steps the booking's menu offers: the check-in, the turn and the
        /// end of the round.
        /// </summary>
        public bool IsStarterCheckinEnable { get; set; }

        public bool IsStarterCheckinTurnEnable { get; set; }

        public bool IsStarterCheckinEndEnable { get; set; }

        public override IAppointment Copy()
        {
            starterCustomAppt clone = new starterCustomAppt();
            clone.CopyFrom(this);
            return clone;
        }
    }
}

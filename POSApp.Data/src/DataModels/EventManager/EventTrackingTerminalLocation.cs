using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// A terminal location whose sales are tracked for an event. IsSelected marks the rows the
    /// event tracks; it raises a notice for the check boxes.
    /// </summary>
    public class EventTrackingTerminalLocation : Bindable
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public long EventId { get; set; }
        public long? TerminalLocationId { get; set; }
        public TerminalLocation TerminalLocation { get; set; }

        public bool IsSelected
        {
            get { return GetPropertyValue<bool>(nameof(IsSelected)); }
            set { SetPropertyValue(value, nameof(IsSelected)); }
        }
    }
}

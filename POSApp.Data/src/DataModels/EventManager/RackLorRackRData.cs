namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Rack L / rack R data of an outing: its event with the timelines and their package venues.
    /// </summary>
    public class RackLorRackRData
    {
        public RackLorRackREventData EventData { get; set; }
    }
}

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A saved floor plan: FloorPlan holds the diagram XML.
    /// </summary>
    public class FloorPlans
    {
        public long? ID { get; set; }

        public string FloorPlan { get; set; }

        public long? TerminalLocationId { get; set; }
    }
}

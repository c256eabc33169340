namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// The resource the golf design of the event manager works on.
    /// </summary>
    public class ResourceManagerData
    {
        public long? ResourceId { get; set; }
    }
}

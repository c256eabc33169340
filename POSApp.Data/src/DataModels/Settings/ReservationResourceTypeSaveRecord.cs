namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// The saved resource type; the key is plural although it holds one type.
    /// </summary>
    public class ReservationResourceTypeSaveRecord
    {
        public ReservationResourceType ReservationResourceTypes { get; set; }
    }
}

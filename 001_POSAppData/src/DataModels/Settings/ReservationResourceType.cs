namespace POSApp.Data.DataModels.Settings
{
    public class ReservationResourceType
    {
        public long? ID { get; set; }
        public string UserCanSelectResourcesInOnlineReservations { get; set; }
    }
}

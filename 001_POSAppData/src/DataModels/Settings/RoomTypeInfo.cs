namespace POSApp.Data.DataModels.Settings
{
    public class RoomTypeInfo
    {
        public long Id { get; set; }
    }
}

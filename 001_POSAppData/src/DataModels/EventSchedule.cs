namespace POSApp.Data.DataModels
{
    public class EventSchedule
    {
    }
}

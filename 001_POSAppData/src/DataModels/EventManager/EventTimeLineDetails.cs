namespace POSApp.Data.DataModels.EventManager
{
    public class EventTimeLineDetails
    {
    }
}

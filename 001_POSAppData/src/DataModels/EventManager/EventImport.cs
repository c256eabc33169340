namespace POSApp.Data.DataModels.EventManager
{
    public class EventImport
    {
    }
}

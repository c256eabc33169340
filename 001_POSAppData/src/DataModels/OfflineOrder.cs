namespace POSApp.Data.DataModels
{
    public class OfflineOrder
    {
    }
}

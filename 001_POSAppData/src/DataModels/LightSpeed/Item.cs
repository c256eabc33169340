namespace POSApp.Data.DataModels.LightSpeed
{
    public class Item
    {
    }
}

namespace POSApp.Data.DataModels
{
    public class Club
    {
    }
}

namespace POSApp.Data.DataModels
{
    public class LateFee
    {
    }
}

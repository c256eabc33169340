namespace POSApp.Data.DataModels
{
    public class CashPayout
    {
    }
}

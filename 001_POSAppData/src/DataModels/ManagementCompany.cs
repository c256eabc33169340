namespace POSApp.Data.DataModels
{
    public class ManagementCompany
    {
    }
}

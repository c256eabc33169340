namespace POSApp.Data.DataModels.Member
{
    public class InvoiceReportDetails
    {
    }
}

namespace POSApp.Data.DataModels.Report
{
    public class MembershipReportRecord
    {
        public long? ClassTypeId { get; set; }
    }
}

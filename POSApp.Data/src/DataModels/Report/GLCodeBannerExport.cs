/*
 * One export line: a description, an account, a nullable amount and a DebitOrCredit string.
 */
namespace POSApp.Data.DataModels.Report
{
    public class GLCodeBannerExport
    {
        public string Description { get; set; }
        public string Account { get; set; }
        public decimal? Amount { get; set; }
        public string DebitOrCredit { get; set; }
    }
}

/*
 * One summary line: a memo, an account, and nullable debit and credit amounts.
 */
namespace POSApp.Data.DataModels.Report
{
    public class GLCodeSummary
    {
        public string Memo { get; set; }
        public string Account { get; set; }
        public decimal? Debit { get; set; }
        public decimal? Credit { get; set; }
    }
}

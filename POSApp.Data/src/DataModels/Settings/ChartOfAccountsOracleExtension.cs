/*
 * An account's string segment fields with its club and int ID.
 * ChartOfAccounts.BackupOracleExtension copies every field, so a new field must be added there too
 * or a reset loses it.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ChartOfAccountsOracleExtension
    {
        public long ClubId { get; set; }
        public string Dept { get; set; }
        public string Div { get; set; }
        public string Func { get; set; }
        public string Fund { get; set; }
        public string Future { get; set; }
        public int Id { get; set; }
        public string Natura { get; set; }
        public string Project { get; set; }
    }
}

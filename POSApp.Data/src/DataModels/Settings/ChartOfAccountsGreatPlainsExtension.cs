/*
 * An account's club, int ID and unit code. ChartOfAccounts.BackupGreatPlainsExtension copies all
 * three.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ChartOfAccountsGreatPlainsExtension
    {
        public long ClubId { get; set; }
        public int Id { get; set; }
        public string UnitCode { get; set; }
    }
}

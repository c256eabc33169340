/*
 * A chart of accounts row with two optional extension objects and an undo step for each. A Backup
 * method copies the current extension field by field into a private field, and the matching Reset
 * method puts that copy back. Call Backup before editing: Reset without a prior Backup sets the
 * extension to null. After a Reset, the property and the backup field hold the same object, so
 * later edits made without a new Backup also change the backup.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ChartOfAccounts : ResettableRow
    {
        public ChartOfAccountsGreatPlainsExtension ChartOfAccountsGreatPlainsExtension { get; set; }
        /// <summary>
        /// Goes through ResettableRow's GetPropertyValue and SetPropertyValue, as IsReadOnlyModeRow
        /// does, while the other extension is a plain auto-property.
        /// </summary>
        public ChartOfAccountsOracleExtension ChartOfAccountsOracleExtension { get => GetPropertyValue<ChartOfAccountsOracleExtension>(); set => SetPropertyValue(value); }
        public long? Id { get; set; }
        public string Name { get; set; }
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        private ChartOfAccountsGreatPlainsExtension _backupGreatPlainsExtension;
        /// <summary>
        /// Keeps a copy of the Great Plains extension so that ResetGreatPlainsExtension can undo edits to it.
        /// </summary>
        public void BackupGreatPlainsExtension()
        {
            _backupGreatPlainsExtension = ChartOfAccountsGreatPlainsExtension == null ? null : new ChartOfAccountsGreatPlainsExtension { Id = ChartOfAccountsGreatPlainsExtension.Id, ClubId = ChartOfAccountsGreatPlainsExtension.ClubId, UnitCode = ChartOfAccountsGreatPlainsExtension.UnitCode };
        }
        public void ResetGreatPlainsExtension()
        {
            ChartOfAccountsGreatPlainsExtension = _backupGreatPlainsExtension;
        }
        private ChartOfAccountsOracleExtension _backupOracleExtension;
        /// <summary>
        /// Keeps a copy of the Oracle extension so that ResetOracleExtension can undo edits to it.
        /// </summary>
        public void BackupOracleExtension()
        {
            // Lists every field by hand. A field added to ChartOfAccountsOracleExtension must also
            // be added here, or a reset will drop its value.
            _backupOracleExtension = ChartOfAccountsOracleExtension == null ? null : new ChartOfAccountsOracleExtension { Id = ChartOfAccountsOracleExtension.Id, ClubId = ChartOfAccountsOracleExtension.ClubId, Dept = ChartOfAccountsOracleExtension.Dept, Div = ChartOfAccountsOracleExtension.Div, Func = ChartOfAccountsOracleExtension.Func, Fund = ChartOfAccountsOracleExtension.Fund, Future = ChartOfAccountsOracleExtension.Future, Natura = ChartOfAccountsOracleExtension.Natura, Project = ChartOfAccountsOracleExtension.Project };
        }
        public void ResetOracleExtension()
        {
            ChartOfAccountsOracleExtension = _backupOracleExtension;
        }
    }
}

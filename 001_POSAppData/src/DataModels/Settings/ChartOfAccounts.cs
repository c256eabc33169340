namespace POSApp.Data.DataModels.Settings
{
    public class ChartOfAccounts
    {
        private ChartOfAccounts _backup;
        public void Backup() { _backup = (ChartOfAccounts)MemberwiseClone(); }
        public void Reset() { if (_backup == null) return; foreach (var p in GetType().GetProperties()) { if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(this, p.GetValue(_backup)); } }
        private ChartOfAccounts _backupGreatPlainsExtension;
        public void BackupGreatPlainsExtension() { _backupGreatPlainsExtension = (ChartOfAccounts)MemberwiseClone(); }
        public void ResetGreatPlainsExtension() { if (_backupGreatPlainsExtension == null) return; foreach (var p in GetType().GetProperties()) { if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(this, p.GetValue(_backupGreatPlainsExtension)); } }
        private ChartOfAccounts _backupOracleExtension;
        public void BackupOracleExtension() { _backupOracleExtension = (ChartOfAccounts)MemberwiseClone(); }
        public void ResetOracleExtension() { if (_backupOracleExtension == null) return; foreach (var p in GetType().GetProperties()) { if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(this, p.GetValue(_backupOracleExtension)); } }
        public ChartOfAccountsGreatPlainsExtension ChartOfAccountsGreatPlainsExtension { get; set; }
        public ChartOfAccountsOracleExtension ChartOfAccountsOracleExtension { get; set; }
        public long? Id { get; set; }
        public string Name { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
    }
}

namespace POSApp.Data.DataModels.Settings
{
    public class CustomPaymentTypes
    {
        private CustomPaymentTypes _backup;
        public void Backup() { _backup = (CustomPaymentTypes)MemberwiseClone(); }
        public void Reset() { if (_backup == null) return; foreach (var p in GetType().GetProperties()) { if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(this, p.GetValue(_backup)); } }
        public long ClubId { get; set; }
        public long? DebitChartOfAccountId { get; set; }
        public long Id { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public string Name { get; set; }
        public CustomPaymentTypeChartOfAccounts SelectedChartOfAccount { get; set; }
    }
}

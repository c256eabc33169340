namespace POSApp.Data.DataModels.Settings
{
    public class CustomPaymentTypes
    {
        public long ClubId { get; set; }
        public long? DebitChartOfAccountId { get; set; }
        public long Id { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public string Name { get; set; }
        public CustomPaymentTypeChartOfAccounts SelectedChartOfAccount { get; set; }
        private CustomPaymentTypes _backup;
        public void Backup()
        {
            _backup = (CustomPaymentTypes)MemberwiseClone();
        }
        /// <summary>
        /// Puts back every property value saved by the last Backup call.
        /// </summary>
        public void Reset()
        {
            if (_backup == null)
            {
                return;
            }
            foreach (var property in GetType().GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(this, property.GetValue(_backup));
                }
            }
        }
    }
}

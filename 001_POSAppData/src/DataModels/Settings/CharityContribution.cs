namespace POSApp.Data.DataModels.Settings
{
    public class CharityContribution
    {
        public long ClubId { get; set; }
        public long? CreditChartOfAccountId { get; set; }
        public long Id { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public string Name { get; set; }
        public CharityContributionChartOfAccounts SelectedChartOfAccount { get; set; }
        private CharityContribution _backup;
        public void Backup()
        {
            _backup = (CharityContribution)MemberwiseClone();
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

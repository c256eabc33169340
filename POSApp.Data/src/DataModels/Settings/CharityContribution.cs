/*
 * A club's charity contribution row, with a nullable credit chart-of-accounts ID and the selected
 * account. IsReadOnlyModeRow reads and writes through ResettableRow's property storage, while the
 * other properties are plain.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CharityContribution : ResettableRow
    {
        public long ClubId { get; set; }
        public long? CreditChartOfAccountId { get; set; }
        public long Id { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        public string Name { get; set; }
        public CharityContributionChartOfAccounts SelectedChartOfAccount { get; set; }
    }
}

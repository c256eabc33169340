/*
 * Holds one club's custom payment type: its name, deleted flag, an optional debit account id and
 * the account selected for display.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CustomPaymentTypes : ResettableRow
    {
        public long ClubId { get; set; }
        public long? DebitChartOfAccountId { get; set; }
        public long Id { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Read and written through ResettableRow's GetPropertyValue and SetPropertyValue, not a
        /// backing field, unlike every other property here.
        /// </summary>
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        public string Name { get; set; }
        public CustomPaymentTypeChartOfAccounts SelectedChartOfAccount { get; set; }
    }
}

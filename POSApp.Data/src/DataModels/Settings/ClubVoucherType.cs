/*
 * Holds one club's voucher type: its name and kind, where it can be sold, active and deleted
 * flags, an expiration strategy, and the accounts it posts to. Only IsReadOnlyModeRow goes through
 * ResettableRow; every other property is a plain auto-property.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ClubVoucherType : ResettableRow
    {
        public bool AvailableForPOSSale { get; set; }
        public bool AvailableForPOSSaleForSpecificRoles { get; set; }
        public bool AvailableOnline { get; set; }
        public long ClubId { get; set; }
        public long? ExpirationIncomeChartOfAccountId { get; set; }
        public long Id { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Read and written through ResettableRow's GetPropertyValue and SetPropertyValue rather
        /// than a backing field, the only property here routed through those base methods.
        /// </summary>
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        public bool IsShow { get; set; }
        public long? LiabilityChartOfAccountId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The two nullable account ids and these two selected objects are separate properties;
        /// nothing here keeps an id and an object in step.
        /// </summary>
        public ClubVoucherTypeChartOfAccounts SelectedChartOfAccount { get; set; }
        public ClubVoucherTypeChartOfAccounts SelectedChartOfAccountForExpiration { get; set; }
        public string VoucherType { get; set; }
        public VoucherTypeExpirationStrategy VoucherTypeExpirationStrategy { get; set; }
        public bool ActiveForRole { get; set; }
    }
}

/*
 * Links a class type to a club and an optional credit chart-of-accounts id, and holds a selected
 * account for display.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ClassTypeClub
    {
        public long ClassTypeID { get; set; }
        /// <summary>
        /// Holds a second ClassTypeClub, which can hold its own in turn, so instances can nest.
        /// </summary>
        public ClassTypeClub CloneDiscountRule { get; set; }
        public long? ClubID { get; set; }
        public long? CreditChartofAccountID { get; set; }
        public long ID { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public CustomPaymentTypeChartOfAccounts SelectedChartOfAccount { get; set; }
    }
}

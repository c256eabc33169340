/*
 * A charity contribution on an order: CharityID and Amount are required, while the row's own Id,
 * club and order are nullable. The nested Charity carries its name and credit chart-of-account id.
 */
using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels
{
    public class CharityContributiondetails
    {
        public long CharityID { get; set; }
        public long? Id { get; set; }
        public long? ClubId { get; set; }
        public long? OrderId { get; set; }
        public decimal Amount { get; set; }
        public Charity Charity { get; set; }
    }

    public class Charity
    {
        public long? Id { get; set; }
        public string Name { get; set; }
        public long? CreditChartOfAccountId { get; set; }
    }
}

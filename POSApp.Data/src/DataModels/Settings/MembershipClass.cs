/*
 * One membership class type row: its title, two enabled flags, optional club, tree pricing plan id
 * and membership type id.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class MembershipClass
    {
        public long ID { get; set; }
        public bool IsrowEnabled { get; set; }
        public string Title { get; set; }
        public bool Enabled { get; set; }
        public long? ClubId { get; set; }
        public int TreePricingPlanId { get; set; }
        public long Membershiptypeid { get; set; }
    }
}

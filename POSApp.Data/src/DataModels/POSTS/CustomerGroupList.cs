/*
 * Holds one customer group entry, identified only by a long Id.
 */
namespace POSApp.Data.DataModels.POSTS
{
    public class CustomerGroupList
    {
        public long Id { get; set; }
    }
}

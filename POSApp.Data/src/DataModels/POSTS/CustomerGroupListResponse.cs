/*
 * Pairs a CustomerGroupListRecord with an integer status; it has no message field.
 */
namespace POSApp.Data.DataModels.POSTS
{
    public class CustomerGroupListResponse
    {
        public CustomerGroupListRecord Record { get; set; }

        public int Status { get; set; }
    }
}

/*
 * Links a post, by its nullable PostId, to a CustomersGroup; both ids may be null.
 */
using POSApp.Data.DataModels.CRM;

namespace POSApp.Data.DataModels.POSTS
{
    public class PostGroup
    {
        public long? Id { get; set; }

        public long? PostId { get; set; }

        public CustomersGroup CustomersGroup { get; set; }
    }
}

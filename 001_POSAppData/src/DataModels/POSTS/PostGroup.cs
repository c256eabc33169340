using POSApp.Data.DataModels.CRM;

namespace POSApp.Data.DataModels.POSTS
{
    public class PostGroup
    {
        public CustomersGroup CustomersGroup { get; set; }
    }
}

/*
 * Wraps the list of CustomerGroupList entries, which stays null until set.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.POSTS
{
    public class CustomerGroupListRecord
    {
        public List<CustomerGroupList> CustomerGroupList { get; set; }
    }
}

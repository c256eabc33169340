/*
 * Wraps the list of PostGroup links that a GroupResponse carries.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.POSTS
{
    public class PostGroupsRecord
    {
        public List<PostGroup> PostGroups { get; set; }
    }
}

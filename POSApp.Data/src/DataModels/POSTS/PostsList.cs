/*
 * One page of posts, with its page number and total page count.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.POSTS
{
    public class PostsList
    {
        public List<Post> Posts { get; set; }

        public int Page { get; set; }

        public int TotalPages { get; set; }
    }
}

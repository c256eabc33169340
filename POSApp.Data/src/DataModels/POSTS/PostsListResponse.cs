/*
 * Pairs a PostsList page with an integer status, without a message.
 */
namespace POSApp.Data.DataModels.POSTS
{
    public class PostsListResponse
    {
        public PostsList Record { get; set; }

        public int Status { get; set; }
    }
}

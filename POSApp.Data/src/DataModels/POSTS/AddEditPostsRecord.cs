/*
 * Wraps a single Post, exposed under the name Bulletin.
 */
namespace POSApp.Data.DataModels.POSTS
{
    public class AddEditPostsRecord
    {
        public Post Bulletin { get; set; }
    }
}

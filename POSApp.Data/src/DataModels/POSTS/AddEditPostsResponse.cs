/*
 * Pairs an AddEditPostsRecord holding one Post with an integer status and a message.
 */
namespace POSApp.Data.DataModels.POSTS
{
    public class AddEditPostsResponse
    {
        public AddEditPostsRecord Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}

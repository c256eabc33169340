/*
 * Pairs a PostGroupsRecord, a list of post groups, with a status and a message.
 */
namespace POSApp.Data.DataModels.POSTS
{
    public class GroupResponse
    {
        public PostGroupsRecord Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}

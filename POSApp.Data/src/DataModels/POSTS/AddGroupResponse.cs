/*
 * Carries only an integer status and a message, with no record.
 */
namespace POSApp.Data.DataModels.POSTS
{
    public class AddGroupResponse
    {
        public int Status { get; set; }

        public string Message { get; set; }
    }
}

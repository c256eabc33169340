/*
 * Response carrying an online meeting room: channel URL and ID, a session ID and a user count.
 */
namespace POSApp.Data.DataModels
{
    public class OnlineMeetingRoomResponseBody :BaseResponseBody
    {
        public OnlineMeetingRoom Record { get; set; }   
    }

    public class OnlineMeetingRoom
    {
        public string channelURL { get; set; }
        public string channelId { get; set; }
        public string sessionId { get; set; }
        public int userCount { get; set; }
    }
}

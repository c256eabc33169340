using System;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventMessages
    {
        public long AdminUserId { get; set; }
        public DateTime? CreatedAt { get; set; }
        /// <summary>
        /// The message text, posted as "attribute".
        /// </summary>
        public string Attribute { get; set; }
        /// <summary>
        /// Set on the client for messages written by the logged-in user.
        /// </summary>
        public bool IsUserLoginId { get; set; }
    }
}

/*
 * Holds one club's settings for an external API: the API base URL, a login user name and password,
 * a client base URL, and creation and update times.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class AptechIntegration
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string AptechAPIBaseURL { get; set; }
        public string AptechAPILoginUserName { get; set; }
        public string AptechAPILoginPassword { get; set; }
        public string AptechClientBaseUrl { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}

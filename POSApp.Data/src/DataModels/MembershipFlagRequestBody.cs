using System;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Membership flag request of the club's service API: the credentials (SecurityToken, Token,
    /// club and user) travel with the flag fields.
    /// </summary>
    public class MembershipFlagRequestBody
    {
        public long Primarykeyid { get; set; }
        public string SecurityToken { get; set; }
        public string Token { get; set; }
        public int ClubID { get; set; }
        public int UserClubID { get; set; }
        public int UserID { get; set; }
        public long? FlagTypeID { get; set; }
        public string FlagNote { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string Status { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
    }
}

using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A customer's membership at the club as the booking dialog shows it: the card, the member's
    /// POS status and the dates the membership may not play.
    /// </summary>
    public class memberShipData
    {
        public MembershipCardDetail Membership { get; set; }
        public string MemberPosStatus { get; set; }
        public List<string> DateRestrictions { get; set; }
    }
}

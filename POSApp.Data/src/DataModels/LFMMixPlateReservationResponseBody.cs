/*
 * Reservation result for a MixPlate booking: its id, guest level, pricing mode, loyalty points
 * used and one result per member.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class LFMMixPlateReservationResponseBody
    {
        public decimal ReservationId { get; set; }

        public string GuestLevel { get; set; }

        public bool IsRoundPricing { get; set; }

        public long TotalUsedLoyaltyPointForGolfBooking { get; set; }

        public List<MixPlateReservationMemberResult> paxMembers { get; set; }
    }
}

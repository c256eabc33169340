/*
 * Payload describing a group tee booking: the date as a string, the course, player and hole
 * counts, its slots and pricing options, an optional customer, and the acting admin, user and
 * terminal ids.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeGroupBookingRequestBody
    {
        public long Id { get; set; }

        public int Players { get; set; }

        public string TeeDate { get; set; }

        public int CourseId { get; set; }

        public string Description { get; set; }

        public string Note { get; set; }

        public string CheckInStatus { get; set; }

        public List<TeeGroupBookingSlot> TeeGroupBookingSlots { get; set; }

        public List<TeeGroupBookingPricingOption> TeeGroupBookingPricingOptions { get; set; }

        public int Holes { get; set; }

        public long? CustomerId { get; set; }

        public long? CurrentPinLockAdminUserId { get; set; }

        public long? CurrentUserId { get; set; }

        public long? TerminalId { get; set; }
    }
}

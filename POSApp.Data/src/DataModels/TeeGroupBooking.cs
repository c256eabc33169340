/*
 * A group booking on a course for one tee date, with its player count, notes, payment and check-in
 * status, slots, pricing options and check-ins, an optional hole count and the booking customer.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeGroupBooking
    {
        public int ID { get; set; }
        public int CourseId { get; set; }
        public int Players { get; set; }
        public string Description { get; set; }
        public string Note { get; set; }
        public DateTime TeeDate { get; set; }
        public string PaymentStatus { get; set; }
        public string CheckInStatus { get; set; }
        public List<TeeGroupBookingSlot> TeeGroupBookingSlots { get; set; }
        public List<TeeGroupBookingPricingOption> TeeGroupBookingPricingOptions { get; set; }
        public int? Holes { get; set; }
        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins { get; set; }
        public Customer Customer { get; set; }
    }
}

/*
 * One member's result of a MixPlate reservation: the tee slot and start time, who the guest is and
 * the fee parts charged for them.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class MixPlateReservationMemberResult
    {
        public TeeTimeSlot TeeTimeSlot { get; set; }

        public DateTime StartTime { get; set; }

        public string GuestType { get; set; }

        /// <summary>
        /// The guest count is kept as text, so it must be parsed before any arithmetic.
        /// </summary>
        public string NoOfGuest { get; set; }

        public string BayNumber { get; set; }

        public string FullName { get; set; }

        public long? TransactionItemIdentifier { get; set; }

        public decimal NumOfHole { get; set; }

        public bool IsRoundPricing { get; set; }

        public decimal GreenFee { get; set; }

        public decimal TravelLotionFee { get; set; }

        public decimal BuggyFee { get; set; }

        /// <summary>
        /// Unlike the other fees it is nullable; adding it to them yields null when it is missing.
        /// </summary>
        public decimal? TrolleyFee { get; set; }

        public decimal OneTimeBuyIn { get; set; }

        public decimal ExtraBuyIn { get; set; }

        public decimal FnbVoucherValue { get; set; }

        public decimal AmenitiesBuggyFee { get; set; }
    }
}

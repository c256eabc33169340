/*
 * Holds only a nullable tee date; null means no date is set.
 */
using System;
namespace POSApp.Data.DataModels
{
    public class TeeBookingDemo
    {
        public DateTime? TeeDate { get; set; }
    }
}

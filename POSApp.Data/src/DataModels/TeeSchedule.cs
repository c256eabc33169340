/*
 * Tee-time schedule window with start and end strings, an Interval between times, and optional
 * cart prices overall and for 9 and 18 holes.
 */
namespace POSApp.Data.DataModels
{
    public class TeeSchedule
    {
        public int ID { get; set; }

        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public int Interval { get; set; }

        public double? CartPrice { get; set; }

        public double? CartPriceHole_9 { get; set; }

        public double? CartPriceHole_18 { get; set; }
    }
}

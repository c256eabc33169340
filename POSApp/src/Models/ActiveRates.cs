/*
 * Describes one course rate: its price, holes, cart or walking, the date range, weekdays and
 * time-of-day window it applies in, online availability and display order. ActiveRatesResponse
 * carries a page of these rates in an ObservableCollection, on top of the paging fields it
 * inherits.
 */
using POSApp.Data.DataModels;
using System;
using System.Collections.ObjectModel;

namespace POSApp.Models
{
    public class ActiveRates
    {
        public long ID { get; set; }
        public long CourseID { get; set; }
        public string Name { get; set; }
        public int Holes { get; set; }
        public decimal Rate { get; set; }
        public bool IsCart { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public bool AvailableOnline { get; set; }
        public int DisplaySequence { get; set; }

        /// <summary>
        /// Derived display label: IsCart true gives "Cart" and false gives "Walk", with no third
        /// case.
        /// </summary>
        public string TransportationDisplayText {
            get
            {
                if (IsCart)
                    return "Cart";
                return "Walk";
            }
        }
    }

    /// <summary>
    /// Record holds the rates for one response page; the paging data comes from the base class.
    /// </summary>
    public class ActiveRatesResponse : BaseResponseBodyWithPagingSupport
    {
        public ObservableCollection<ActiveRates> Record { get; set; }
    }
}

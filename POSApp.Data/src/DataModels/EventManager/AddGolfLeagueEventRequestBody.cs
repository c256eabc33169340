/*
 * Holds one golf league's course, title, optional start and end dates and times, golfers, league
 * and banquet profiles, and tax exemption. The only constructor takes all twelve values and stores
 * each one as given, with no checks.
 */
using System;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// Saves a golf league; an ID of 0 creates a new one.
    /// </summary>
    public class AddGolfLeagueEventRequestBody
    {
        public long CourseId { get; set; }
        public long ID { get; set; }
        public string Title { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public ObservableCollection<GF_Customer> Customers { get; set; }
        public GolfLeagueData GolfLeagueProfile { get; set; }
        public BanquetData BanquetProfile { get; set; }
        public bool IsTaxExempt { get; set; }
        public string TaxExemptReason { get; set; }

        public AddGolfLeagueEventRequestBody(long courseId, long id, string title, DateTime? startDate, DateTime? endDate, TimeSpan? startTime, TimeSpan? endTime,
            ObservableCollection<GF_Customer> customers, GolfLeagueData golfLeagueProfile, BanquetData banquetProfile, bool isTaxExempt, string taxExemptReason)
        {
            CourseId = courseId;
            ID = id;
            Title = title;
            StartDate = startDate;
            EndDate = endDate;
            StartTime = startTime;
            EndTime = endTime;
            // Stores the caller's collection itself, not a copy, so later changes to that
            // collection show through this body.
            Customers = customers;
            GolfLeagueProfile = golfLeagueProfile;
            BanquetProfile = banquetProfile;
            // The exemption flag and the reason are stored independently, and nothing here
            // requires a reason when the league is exempt.
            IsTaxExempt = isTaxExempt;
            TaxExemptReason = taxExemptReason;
        }
    }
}

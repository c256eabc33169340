/*
 * A course event with an ID, title, description, banner image string, optional start and end
 * dates, and an optional sign-up fee.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class Event
    {
        public string BannerImage { get; set; }
        public long CourseId { get; set; }
        public DateTime? EndDate { get; set; }
        public string EventDescription { get; set; }
        public long ID { get; set; }
        public decimal? SignUpFee { get; set; }
        public DateTime? StartDate { get; set; }
        public string Title { get; set; }
    }
}

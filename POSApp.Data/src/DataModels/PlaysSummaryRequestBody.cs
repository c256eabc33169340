/*
 * Holds the filter for a course's plays summary: the course, a date range given as strings, and a
 * search term.
 */
namespace POSApp.Data.DataModels
{
    public class PlaysSummaryRequestBody
    {
        public long CourseId { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string SearchTerm { get; set; }
    }
}

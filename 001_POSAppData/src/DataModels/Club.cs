using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class Club
    {
        public long ClubId { get; set; }
        public List<Course> Courses { get; set; }
        public string ClubName { get; set; }
        public string TimeZoneId { get; set; }
        public string Address { get; set; }
    }
}

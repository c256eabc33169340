using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class Club
    {
        public long ClubId { get; set; }
        public List<Course> Courses { get; set; }
    }
}

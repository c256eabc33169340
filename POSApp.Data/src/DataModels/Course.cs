/*
 * A course of a club, whose ID is a string here rather than a long.
 */
namespace POSApp.Data.DataModels
{
    public class Course
    {
        public string COURSE_NAME { get; set; }
        public string ID { get; set; }
        public string CourseNumber { get; set; }
        public string ADDRESS { get; set; }
        public string PHONE { get; set; }
    }
}

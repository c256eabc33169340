namespace POSApp.Services
{
    /// <summary>
    /// The course's name, address and directions as shown on receipts and signage.
    /// </summary>
    public class CourseVariable
    {
        public string CourseName { get; set; }
        public bool UseCourseDirections { get; set; }
        public string CourseDirections { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
    }
}

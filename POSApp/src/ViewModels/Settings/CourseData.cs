namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// One line of the general course information: a label and its value, copied together to
    /// the clipboard from the course info screen.
    /// </summary>
    public class CourseData
    {
        public string Name { get; set; }
        public string Data { get; set; }
    }
}

namespace POSApp.Data.DataModels.Settings
{
    public class NewDepartment
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public long? CourseMenuId { get; set; }
    }
}

namespace POSApp.Data.DataModels
{
    public class Course
    {
    }
}

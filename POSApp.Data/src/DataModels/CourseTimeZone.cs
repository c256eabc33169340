/*
 * Empty type that declares no members.
 */
namespace POSApp.Data.DataModels
{
    public class CourseTimeZone
    {
    }
}

/*
 * Record that holds one CustomerCourseMemberShip under CourseMemberShip.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class ResponseRecord
    {
        public CustomerCourseMemberShip CourseMemberShip { get; set; }
    }
}

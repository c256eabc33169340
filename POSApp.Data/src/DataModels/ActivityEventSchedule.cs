/*
 * Empty type with no members, so instances carry no data of their own.
 */
namespace POSApp.Data.DataModels
{
    public class ActivityEventSchedule
    {
    }
}

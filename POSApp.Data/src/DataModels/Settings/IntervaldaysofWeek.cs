/*
 * Pairs an int id with a days string.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class IntervaldaysofWeek
    {
        public string Days { get; set; }
        public int Id { get; set; }
    }
}

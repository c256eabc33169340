/*
 * Account ID, secret key and an optional test mode flag for a course's payment account.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class BluePayAccount
    {
        public int CourseId { get; set; }
        public string AccountId { get; set; }
        public string SecreteKey { get; set; }
        public bool? TestMode { get; set; }
    }
}

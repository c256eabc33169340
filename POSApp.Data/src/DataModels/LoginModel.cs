/*
 * Carries an integer status, a message and a Record in the property record.
 */
namespace POSApp.Data.DataModels
{
    public class LoginModel
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public Record record { get; set; }
    }
}

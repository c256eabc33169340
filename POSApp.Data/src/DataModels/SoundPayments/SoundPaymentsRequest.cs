/*
 * Login and device identifiers sent for a terminal status check. The request type itself is empty.
 */
namespace POSApp.Data.DataModels.SoundPayments
{
    public class SoundPaymentsRequest
    {
    }

    public class SPStatusCheckRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string PosID { get; set; }
        public string SerialNum { get; set; }
        public string ExtData { get; set; }
    }
}

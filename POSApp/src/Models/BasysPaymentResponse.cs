/*
 * Holds a payment reply's message, numeric result, extra data and reference, and fixes zero as the
 * result value that counts as approved.
 */
namespace POSApp.Models
{
    public class BasysPaymentResponse
    {
        public string RespMSG { get; set; }
        public int Result { get; set; }
        public string ExtData { get; set; }

        public string PNRef { get; set; }
    }

    public static class BasysPaymentStatus
    {
        public static int Approved { get { return 0; } }
    }
}

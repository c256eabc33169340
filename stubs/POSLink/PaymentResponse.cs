// Stand-in for PAX POSLink's PaymentResponse, the terminal's answer to a payment request.
namespace POSLink
{
    /// <summary>
    /// The app also stores it as JSON and reads AuthCode, RefNum and HostCode back by name.
    /// </summary>
    public class PaymentResponse
    {
        public string ResultCode { get; set; }

        public string ResultTxt { get; set; }

        public string Message { get; set; }

        public string AuthCode { get; set; }

        public string RefNum { get; set; }

        public string HostCode { get; set; }
    }
}

using System.Net;

namespace POSApp.Models
{
    /// <summary>
    /// Wraps the outcome of one CardConnect call. Usually only the member that fits the call is
    /// filled, and the rest stay null.
    /// </summary>
    public class CardConnectResponsecustom
    {
        public CCAuthResponse paymentResponse { get; set; }
        public AuthErrorResponse errorResponse { get; set; }
        public string Message { get; set; }
        public bool IsSuccess { get; set; }
        public HttpStatusCode? StatusCode { get; set; }
        public CCReadTipResponse tipResponse { get; set; }
    }
}

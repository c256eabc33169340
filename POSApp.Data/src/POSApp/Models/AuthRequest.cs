namespace POSApp.Models
{
    /// <summary>
    /// Authorization request sent to CardConnect (terminal or manual entry). Amounts and flags go
    /// over the wire as strings; each call reads only the fields it needs.
    /// </summary>
    public class AuthRequest
    {
        public string orderid { get; set; }
        public string amount { get; set; }
        public string account { get; set; }
        public string expiry { get; set; }
        public string cvv2 { get; set; }
        public string name { get; set; }
        public string token { get; set; }
        public string capture { get; set; }
        public string TrackData { get; set; }
        public string TransactionKey { get; set; }
        public string CCcof { get; set; }
        public string CCcofscheduled { get; set; }
        public string CCecomind { get; set; }
    }
}

namespace POSApp.Models
{
    /// <summary>
    /// Card details entered, swiped or tokenized for one payment. Only the members that fit the
    /// entry path are filled; CCNumber may hold a gateway token instead of a card number.
    /// </summary>
    public class CCInformation
    {
        public string CCName { get; set; }
        public string CCNumber { get; set; }
        public string CCExpiration { get; set; }
        public string CVV2 { get; set; }
        public string ExpirationMonth { get; set; }
        public string ExpirationYear { get; set; }
        public string Token { get; set; }
        public string TrackData { get; set; }
        public string CardPresentType { get; set; }
        public string CCcof { get; set; }
        public string CCcofscheduled { get; set; }
        public string CCecomind { get; set; }
    }
}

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
        public string CardCountryCode { get; set; }
        public string BankName { get; set; }
        public string City { get; set; }
        public string Company { get; set; }
        public string State { get; set; }
        public string Email { get; set; }
        public string Type { get; set; }
        public string ZipCode { get; set; }
        public string Address { get; set; }
        public string Country { get; set; }
        public string Partial { get; set; }
        public bool? PartialState { get; set; }
        public OrderCollectInformation OrderCollectInformation { get; set; } = new OrderCollectInformation();
    }
}

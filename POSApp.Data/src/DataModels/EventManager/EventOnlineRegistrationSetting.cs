namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// How an event can be signed up for online. EventImage holds the picture's URL.
    /// </summary>
    public class EventOnlineRegistrationSetting
    {
        public long ClubId { get; set; }
        public long EventId { get; set; }
        public bool AvailableOnline { get; set; }
        public int MaxRegistrantPerPlayer { get; set; }
        public string EventImage { get; set; }
        public bool RequiresFirstName { get; set; }
        public bool RequiresLastName { get; set; }
        public bool RequiresEmail { get; set; }
        public bool RequiresPhoneNumber { get; set; }
        public bool OnlineSignupLink { get; set; }
        public string RegistrationStartegy { get; set; }
    }
}

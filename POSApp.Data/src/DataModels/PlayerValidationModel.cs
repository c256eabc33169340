namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Which details the tee sheet requires of the player at a position (SerialNumber) of a booking.
    /// </summary>
    public class PlayerValidationModel
    {
        public int SerialNumber { get; set; }
        public string Name { get; set; }
        public bool? EnableAnonymous { get; set; }
        public bool? EnableFirstName { get; set; }
        public bool? EnableLastName { get; set; }
        public bool? EnableEmail { get; set; }
        public bool? EnablePhone { get; set; }
    }
}

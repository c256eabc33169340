namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The club's account on the distribution (booking) engine: its club id there and the bearer
    /// token its requests carry.
    /// </summary>
    public class SystemData
    {
        public long BookingClubID { get; set; }
        public string Token { get; set; }
    }
}

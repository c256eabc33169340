namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The membership card: its type ("Number" cards carry an emboss number) and whether cart
    /// and trolley are included.
    /// </summary>
    public class MembershipCardDetail
    {
        public string Type { get; set; }
        public string EmbossNumber { get; set; }
        public bool? Cart { get; set; }
        public bool? Trolley { get; set; }
    }
}

namespace POSApp
{
    /// <summary>
    /// A terminal admin user, matched by user name for a local approval.
    /// </summary>
    public class SUser
    {
        public string UserName { get; set; }
        public string Pin { get; set; }
        public int AccessLevel { get; set; }
    }
}

namespace POSApp
{
    /// <summary>
    /// A user logged in on a terminal that allows several users at once.
    /// </summary>
    public class MultipleUser
    {
        public int UserId { get; set; }
        public string UserName { get; set; }
        public bool? IsAuthenticated { get; set; }
    }
}

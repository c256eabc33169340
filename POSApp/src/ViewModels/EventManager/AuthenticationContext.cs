namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// The credentials and the current resource that the APIClient requests of the event manager use.
    /// </summary>
    public class AuthenticationContext
    {
        public static AuthenticationContext Instance { get; } = new AuthenticationContext();

        public string UserName { get; set; }
        public string Password { get; set; }
        public long? ResourceId { get; set; }
    }
}

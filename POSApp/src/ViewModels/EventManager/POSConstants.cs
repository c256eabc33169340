namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Module ids of the event screens.
    /// </summary>
    public static class POSConstants
    {
        public const string GOLF = "GOLF";
    }
}

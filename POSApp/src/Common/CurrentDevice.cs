namespace POSApp.Common
{
    /// <summary>
    /// The register (lane) this program runs on.
    /// </summary>
    public static class CurrentDevice
    {
        public static int LaneId { get; set; }
    }
}

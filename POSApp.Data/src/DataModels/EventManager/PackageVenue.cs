namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// A venue of a package on a timeline; VenueLong is the venue's id.
    /// </summary>
    public class PackageVenue
    {
        public long VenueLong { get; set; }
    }
}

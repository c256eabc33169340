using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// A package or pricing group of an outing schedule: the item or resource it prices and its
    /// venue type.
    /// </summary>
    public class PackageSchedulePricingGroup
    {
        public long ItemOrResourceId { get; set; }
        public EventVenueResourcesAndTypes ItemTypeOrResourceTypeModel { get; set; }
    }
}

using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A reservation resource type with the resources of that type.
    /// </summary>
    public class ReservationResourcesAndTypes
    {
        public long ID { get; set; }
        public string Title { get; set; }
        public List<ReservationResource> ReservationResources { get; set; }
    }
}

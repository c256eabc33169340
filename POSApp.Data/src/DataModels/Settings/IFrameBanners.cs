/*
 * Holds one banner's content string, placement identifier, deleted flag, optional publish window
 * and timestamps. Nothing here checks that the window's start precedes its end or decides whether
 * a banner is live.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class IFrameBanners
    {
        public string BannerContent { get; set; }
        public DateTime? CreatedAt { get; set; }
        public long ID { get; set; }
        public bool IsDeleted { get; set; }
        public string PlacementIdentifier { get; set; }
        public DateTime? PublishEndDate { get; set; }
        public DateTime? PublishStartDate { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}

/*
 * Groups settings by scope: one club's list of Setting entries, plus a list of per-course entries
 * that each carry their own settings and a VoucherConfiguration.
 */
using FileHelpers;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class SettingsV2
    {
        public ClubSettings ClubSettings { get; set; }
        public List<CourseSettings> CourseSettings { get; set; }
    }
    
    public class ClubSettings
    {
        public long ClubId { get; set; }
        public List<Setting> Settings { get; set; }

    }
    
    public class CourseSettings
    {
        public long CourseId { get; set; }
        public List<Setting> Settings { get; set; }
        public VoucherConfiguration VoucherConfiguration { get; set; }

    }
}

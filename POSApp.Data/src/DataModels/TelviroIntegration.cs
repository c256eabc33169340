/*
 * Per-club on/off switch for an integration, with timestamps and a deleted flag.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class TelviroIntegration
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsEnable { get; set; }
    }
}

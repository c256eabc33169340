/*
 * Links one club to a USGA club id, with created and updated timestamps and an IsDeleted flag.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class CapPetrolIntegration
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string ClubUSGAId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; } 
    }
}

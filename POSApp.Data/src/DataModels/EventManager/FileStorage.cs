/*
 * Metadata for a stored file, tied to its owning record through the EntityType and EntityId pair
 * rather than a typed reference; UpdatedAt is nullable while CreatedAt is a plain DateTime.
 */
using System;

namespace POSApp.Data.DataModels.EventManager
{
    public class FileStorage
    {
        public long Id { get; set; }
        public string EntityType { get; set; }
        public long EntityId { get; set; }
        public string URL { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public decimal FileSize { get; set; } 
        public string AttachmentType { get; set; }

        public DateTime CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }

        public string FilePath { get; set; }
    }
}

/*
 * Metadata for a file attached to an entity (name, size as a long, URL, content type) and a
 * response wrapper listing such files.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class CustomerAttachment
    {
        public int Id { get; set; }

        public string EntityType { get; set; }

        public int EntityId { get; set; }

        public string FileName { get; set; }

        public long FileSize { get; set; }

        public string URL { get; set; }

        public string AttachmentType{ get; set; }

        public string ContentType { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime? UpdatedAt { get; set; }
    }

    /// <summary>
    /// Does not derive from BaseResponseBody; it declares its own Status and Message.
    /// </summary>
    public class CustomerAttachmentResponceBody
    {
        public System.Collections.ObjectModel.ObservableCollection<CustomerAttachment> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}

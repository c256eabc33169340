/*
 * Holds customer tag definitions and their response wrappers. CustomerTags carries colour fields
 * and a read-only row flag for editing. ClubCustomerTagsList derives from
 * ClubCustomerTagsListResponse, whose Record is itself a ClubCustomerTagsList. The list type
 * therefore inherits paging fields and a nested Record of its own type.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Models
{
  public  class CustomerTags : Bindable
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public DateTime? CreatedAt { get; set; }

        public DateTime? UpdatedAt { get; set; }

        public bool IsDeleted { get; set; }

        public bool IsPublic { get; set; }

        public string TagColor { get; set; }

        public string TextColor { get; set; }

        /// <summary>
        /// JsonIgnore keeps this row-mode flag out of serialized tags. Its value lives in the
        /// Bindable property store.
        /// </summary>
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }

        }

    }

    /// <summary>
    /// Because it inherits the response type, this list also exposes TotalRecords, paging fields
    /// and a further Record.
    /// </summary>
    public class ClubCustomerTagsList : ClubCustomerTagsListResponse
    {
        public List<CustomerTags> ClubCustomerTagslistData { get; set; }
    }
    public class ClubCustomerTags
    {
        public CustomerTags CustomerTagsObject
        { get; set; }
    }

    public class ClubCustomerTagsListResponse : POSApp.Data.DataModels.BaseResponseBody
    {
        public ClubCustomerTagsList Record { get; set; }
        public int TotalRecords { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public int Page { get; set; }
    }
    public class ClubCustomerTagsObj
    {
        public ClubCustomerTags Record { get; set; }
        public int Status { get; set; }

        public string Message { get; set; }
    }
}

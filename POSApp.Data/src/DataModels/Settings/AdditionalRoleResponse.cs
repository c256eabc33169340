/*
 * Shapes of the server's replies about an admin user's additional roles. One reply holds a typed
 * list of rows, and another has an untyped Record. Each row mixes serialized columns with
 * grid-only state that is kept out of JSON.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class AdditionalRoleResponseBody
    {
        public List<AdminUserAdditionalRoleListResponse> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class AdditionalRoleResponse
    {
        /// <summary>
        /// Typed dynamic, so whatever Record holds is bound at run time, and member access on it is
        /// only checked then.
        /// </summary>
        public dynamic Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class AdminUserAdditionalRoleListResponse : Bindable
    {
        public long ID { get; set; }
        public long ClubId { get; set; }
        public long AdminUserId { get; set; }
        public long RoleId { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public bool? IsDeleted { get; set; }
        public bool IsSelected { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Kept out of JSON and held in the Bindable property store, unlike the auto-properties
        /// above it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public RoleResponse SelectedAdditionalRole { get { return GetPropertyValue<RoleResponse>(); } set { SetPropertyValue(value); } }

        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
    }
}

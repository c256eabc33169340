/*
 * Bindable row for a tag attached to a customer, carrying the tag's own title, colors and public
 * flag alongside the CustomerId and TagId link.
 */
using Newtonsoft.Json;
using System;

namespace POSApp.Data.DataModels
{
    public class CustomerTagAssociationModel : Bindable
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public long CustomerId { get; set; }
        public long TagId { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsPublic { get; set; }
        public string TagColor { get; set; }
        public string TextColor { get; set; }
        public bool IsActive { get; set; }

        /// <summary>
        /// Kept out of JSON by JsonIgnore and held in the base class's property store; DefaultValue
        /// here is metadata only.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
    }
}

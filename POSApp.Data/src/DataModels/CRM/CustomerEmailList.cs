/*
 * Models one email address on a customer's account as an editable row. Backup snapshots the stored
 * fields into a private copy and Reset writes them back, so edits can be abandoned; Backup must
 * run before Reset. IsReadOnlyModeRow is excluded from JSON and kept in the Bindable base's
 * property store.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace POSApp.Data.DataModels.CRM
{
    public class CustomerEmailList : Bindable
    {
        #region Data Members
        /// <summary>
        /// Holds the snapshot from the latest Backup call; it stays null until Backup runs.
        /// </summary>
        CustomerEmailList _backup;
        #endregion

        #region Properties
        public long Id { get; set; }

        public long CustomerId { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public bool SendMembershipInvoices { get; set; }

        public System.DateTime CreatedAt { get; set; }

        public System.DateTime UpdatedAt { get; set; }

        public bool IsDeleted { get; set; }
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get => GetPropertyValue<bool>();
            set => SetPropertyValue(value);
        }
        #endregion


        #region Methods
        /// <summary>
        /// Each call replaces the earlier snapshot. IsReadOnlyModeRow is not copied, so Reset
        /// leaves the row's edit mode as it is.
        /// </summary>
        public void Backup()
        {
            _backup = new CustomerEmailList()
            {
                Id = this.Id,
                CustomerId = this.CustomerId,
                Name = this.Name,
                Email = this.Email,
                SendMembershipInvoices = this.SendMembershipInvoices,
                CreatedAt = this.CreatedAt,
                UpdatedAt = this.UpdatedAt,
                IsDeleted = this.IsDeleted
            };
        }

        /// <summary>
        /// Throws NullReferenceException if Backup was never called, since _backup is then null.
        /// The writes go through auto-properties and raise no change notification.
        /// </summary>
        public void Reset()
        {
            this.Id = _backup.Id;
            this.CustomerId = _backup.CustomerId;
            this.Name = _backup.Name;
            this.Email = _backup.Email;
            this.SendMembershipInvoices = _backup.SendMembershipInvoices;
            this.CreatedAt = _backup.CreatedAt;
            this.UpdatedAt = _backup.UpdatedAt;
            this.IsDeleted = _backup.IsDeleted;
        }
        #endregion
    }

}

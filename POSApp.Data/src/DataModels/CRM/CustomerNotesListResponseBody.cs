/*
 * Models customer notes as editable rows and the response that delivers them, nested as
 * Record.CustomerNotes. Each CustomerNotesList can snapshot its fields with Backup and restore
 * them with Reset. IsReadOnlyModeRow is excluded from JSON and held in the Bindable base's
 * property store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.CRM
{
    public class CustomerNotesResponseBody
    {
        public CustomerNotesRecord Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }

   public class CustomerNotesRecord
    {
        /// <summary>
        /// This is a public field rather than a property. Newtonsoft.Json reads and writes public
        /// fields by default, so it still maps to its JSON key.
        /// </summary>
        public List<CustomerNotesList> CustomerNotes;
    }

    public class CustomerNotesList : Bindable
    {
        #region Data Members
        /// <summary>
        /// Stays null until Backup runs.
        /// </summary>
        CustomerNotesList _backup;
        #endregion

        #region Properties
        public long Id { get; set; }

        public long CustomerId { get; set; }

        public string Title { get; set; }

        public string FirstName { get; set; }

        public string Description { get; set; }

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
        /// Replaces any earlier snapshot. Only the fields listed in the initializer are copied, and
        /// IsReadOnlyModeRow is not among them.
        /// </summary>
        public void Backup()
        {
            _backup = new CustomerNotesList()
            {
                Id = this.Id,
                CustomerId = this.CustomerId,
                Title = this.Title,
                Description = this.Description,
                CreatedAt = this.CreatedAt,
                UpdatedAt = this.UpdatedAt,
                IsDeleted = this.IsDeleted
            };
        }

        /// <summary>
        /// Requires a prior Backup; otherwise _backup is null and the first assignment throws
        /// NullReferenceException. The restored values go through auto-properties, so no change
        /// notification is raised.
        /// </summary>
        public void Reset()
        {
            this.Id = _backup.Id;
            this.CustomerId = _backup.CustomerId;
            this.Title = _backup.Title;
            this.Description = _backup.Description;
            this.CreatedAt = _backup.CreatedAt;
            this.UpdatedAt = _backup.UpdatedAt;
            this.IsDeleted = _backup.IsDeleted;
        }
        #endregion
    }
}

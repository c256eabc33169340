/*
 * Holds one meal coursing setting for a club. Title, DisplaySequence and the read-only row flag
 * are stored through Bindable's GetPropertyValue/SetPropertyValue, while the ID, club and
 * timestamp fields are plain properties. Backup copies the editable values into a private snapshot
 * and Reset writes them back, so Backup must be called before Reset.
 */
using System;
using POSApp.Data.DataModels;
using Newtonsoft.Json;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class MealCoursing : Bindable
    {
        public long ID { get; set; }

        public long ClubId { get; set; }

        public DateTime? CreatedAt { get; set; }

        public DateTime? UpdatedAt { get; set; }

        
        
        private MealCoursing _backup;
        private string title;

        /// <summary>
        /// Newtonsoft skips this property, so the row's view state is never sent to or read from
        /// the service with the record.
        /// </summary>
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow { get { return this.GetPropertyValue<bool>("IsReadOnlyModeRow"); }
            set { this.SetPropertyValue(value, "IsReadOnlyModeRow"); }
        }

        public string Title { get { return this.GetPropertyValue<string>("Title"); }
            set { this.SetPropertyValue(value, "Title"); }
        }
        public int? DisplaySequence { get { return this.GetPropertyValue<int?>("DisplaySequence"); }
            set { this.SetPropertyValue(value, "DisplaySequence"); }
        }
        
        /// <summary>
        /// Captures only Title and DisplaySequence. IsReadOnlyModeRow, ID and the timestamps are
        /// not part of the snapshot, and each call replaces the previous one.
        /// </summary>
        public void Backup()
        {
            _backup = new MealCoursing()
            {
                Title = Title,
                DisplaySequence = DisplaySequence
            };
        }

        /// <summary>
        /// Backup must have run first, because _backup stays null until then.
        /// </summary>
        public void Reset()
        {
            Title = _backup.Title;
            DisplaySequence = _backup.DisplaySequence;
        }

    }
}

/*
 * Bindable fee row for an event: title, amount, timestamps, a deleted flag, and a Backup instance
 * slot kept out of JSON.
 */
using System;
using System.ComponentModel;

namespace POSApp.Data.DataModels
{
    public class OnlineEventList : Bindable
    {
        [Newtonsoft.Json.JsonIgnore]
        public OnlineEventList Backup;

        /// <summary>
        /// Declares its own PropertyChanged event. RaisePropertyChanged below invokes only this
        /// event, and only when a handler is attached.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        public long ID { get; set; }
        public long ClubId { get; set; }
        public long EventId { get; set; }

        public string Tittle { get; set; }
        public decimal Amount { get; set; }

        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }

        public bool IsDeleted { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
    }
}

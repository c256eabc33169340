/*
 * Holds one seasonal rotation row that is exchanged with the server as JSON and also edited in
 * place on screen. Only IsReadOnlyModeRow and Reset raise change notifications; the other setters
 * are plain auto-properties, so a bound view is not told when they change directly. Properties
 * marked JsonIgnore serve the editing screen only and are left out of the JSON. An edit is
 * expected to call Backup before any change so that Reset has a snapshot to copy back.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A seasonal tee rotation: which resource starts on the first, tenth and nineteenth tee
    /// between two dates on the ticked weekdays. Backup and Reset undo an edit of the row.
    /// </summary>
    public class SeasonalSchedule : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the named property only when a handler is attached. An empty
        /// name tells bound views that every property may have changed.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public int ID { get; set; }
        public long? ClubId { get; set; }
        public long CourseID { get; set; }
        public int? DayOfWeek { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string FirstTee { get; set; }
        public string TenthTee { get; set; }
        public string NineteenthTee { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }

        /// <summary>
        /// The ticked weekdays as short names, e.g. "Mon, Wed"; empty when none is ticked.
        /// </summary>
        [JsonIgnore]
        public string WeekDisplayText
        {
            get
            {
                // Days are added in fixed Monday-to-Sunday order, so ticking Sunday and then
                // Monday still gives "Mon, Sun".
                var days = new List<string>();
                if (Monday) days.Add("Mon");
                if (Tuesday) days.Add("Tue");
                if (Wednesday) days.Add("Wed");
                if (Thursday) days.Add("Thu");
                if (Friday) days.Add("Fri");
                if (Saturday) days.Add("Sat");
                if (Sunday) days.Add("Sun");
                return string.Join(", ", days);
            }
        }

        /// <summary>
        /// Tee choices offered by the on-screen pickers; used only for editing.
        /// </summary>
        [JsonIgnore]
        public List<string> ListFirstTee { get; set; }
        [JsonIgnore]
        public string SelectedFirstTee { get; set; }
        [JsonIgnore]
        public string SelectedTenTee { get; set; }
        [JsonIgnore]
        public string SelectedNineteenthTee { get; set; }

        /// <summary>
        /// Backing field so the setter can raise a notification. It starts false, unlike the
        /// auto-property IsReadOnlyModeRow of the role link rows, which defaults to true.
        /// </summary>
        private bool isReadOnlyModeRow;
        [JsonIgnore]
        public bool IsReadOnlyModeRow
        {
            get { return isReadOnlyModeRow; }
            set { isReadOnlyModeRow = value; RaisePropertyChanged("IsReadOnlyModeRow"); }
        }

        /// <summary>
        /// Snapshot taken by Backup. It stays null until Backup is first called, and until then
        /// Reset changes nothing.
        /// </summary>
        private SeasonalSchedule backup;

        public void Backup()
        {
            // MemberwiseClone makes a shallow copy. Values and string references are copied, while
            // a list such as ListFirstTee is shared with the live row rather than duplicated.
            backup = (SeasonalSchedule)MemberwiseClone();
        }

        /// <summary>
        /// Copies the dates, tee names, weekday flags and selected tees back from the snapshot. ID,
        /// ClubId, CourseID, DayOfWeek, ListFirstTee and IsReadOnlyModeRow are not restored. The
        /// snapshot is kept, so Reset can run again.
        /// </summary>
        public void Reset()
        {
            if (backup == null) return;
            StartDate = backup.StartDate;
            EndDate = backup.EndDate;
            FirstTee = backup.FirstTee;
            TenthTee = backup.TenthTee;
            NineteenthTee = backup.NineteenthTee;
            Monday = backup.Monday;
            Tuesday = backup.Tuesday;
            Wednesday = backup.Wednesday;
            Thursday = backup.Thursday;
            Friday = backup.Friday;
            Saturday = backup.Saturday;
            Sunday = backup.Sunday;
            SelectedFirstTee = backup.SelectedFirstTee;
            SelectedTenTee = backup.SelectedTenTee;
            SelectedNineteenthTee = backup.SelectedNineteenthTee;
            // The assignments above raise no events, so one notification with an empty name makes
            // bound views re-read every property, WeekDisplayText included.
            RaisePropertyChanged(string.Empty);
        }
    }
}

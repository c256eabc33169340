/*
 * Holds one weekday's tee rotation for a course: the first, tenth and nineteenth tee values, the
 * values chosen for editing, and the first-tee options offered. Only IsReadOnlyModeRow goes
 * through ResettableRow.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DailyRotationSchedule : ResettableRow
    {
        public long? ClubId { get; set; }
        public long? CourseID { get; set; }
        /// <summary>
        /// A plain int, not System.DayOfWeek, so this class fixes no numbering; Daytextofweek is
        /// set separately.
        /// </summary>
        public int DayOfWeek { get; set; }
        public string Daytextofweek { get; set; }
        public string FirstTee { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// Read and written through ResettableRow's GetPropertyValue and SetPropertyValue rather
        /// than a backing field.
        /// </summary>
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        public List<string> ListFirstTee { get; set; }
        public string NineteenthTee { get; set; }
        public string SelectedFirstTee { get; set; }
        public string SelectedNineteenthTee { get; set; }
        public string SelectedTenTee { get; set; }
        public string TenthTee { get; set; }
    }
}

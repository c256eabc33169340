using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DailyRotationSchedule
    {
        public long? ClubId { get; set; }
        public long? CourseID { get; set; }
        public int DayOfWeek { get; set; }
        public string Daytextofweek { get; set; }
        public string FirstTee { get; set; }
        public int ID { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public List<string> ListFirstTee { get; set; }
        public string NineteenthTee { get; set; }
        public string SelectedFirstTee { get; set; }
        public string SelectedNineteenthTee { get; set; }
        public string SelectedTenTee { get; set; }
        public string TenthTee { get; set; }
        private DailyRotationSchedule _backup;
        public void Backup()
        {
            _backup = (DailyRotationSchedule)MemberwiseClone();
        }
        /// <summary>
        /// Puts back every property value saved by the last Backup call.
        /// </summary>
        public void Reset()
        {
            if (_backup == null)
            {
                return;
            }
            foreach (var property in GetType().GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(this, property.GetValue(_backup));
                }
            }
        }
    }
}

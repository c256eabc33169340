namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRateUsageStrategy
    {
        public long? ClubId { get; set; }
        public int CourseId { get; set; }
        public string CourseName { get; set; }
        public long Id { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public long PunchCardTypeId { get; set; }
        public int Quantity { get; set; }
        public int? Rate { get; set; }
        private PunchCardTypeRateUsageStrategy _backup;
        public void Backup()
        {
            _backup = (PunchCardTypeRateUsageStrategy)MemberwiseClone();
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

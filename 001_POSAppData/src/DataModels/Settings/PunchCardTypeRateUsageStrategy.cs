namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRateUsageStrategy
    {
        private PunchCardTypeRateUsageStrategy _backup;
        public void Backup() { _backup = (PunchCardTypeRateUsageStrategy)MemberwiseClone(); }
        public void Reset() { if (_backup == null) return; foreach (var p in GetType().GetProperties()) { if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(this, p.GetValue(_backup)); } }
        public long? ClubId { get; set; }
        public int CourseId { get; set; }
        public string CourseName { get; set; }
        public long Id { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public long? PunchCardTypeId { get; set; }
        public int Quantity { get; set; }
        public int? Rate { get; set; }
    }
}

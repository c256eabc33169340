using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRate
    {
        private PunchCardTypeRate _backup;
        public void Backup() { _backup = (PunchCardTypeRate)MemberwiseClone(); }
        public void Reset() { if (_backup == null) return; foreach (var p in GetType().GetProperties()) { if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(this, p.GetValue(_backup)); } }
        public long? ClassRuleId { get; set; }
        public long? ClubId { get; set; }
        public long? CourseID { get; set; }
        public string CourseName { get; set; }
        public long Id { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public long? PunchCardTypId { get; set; }
        public int? Quantity { get; set; }
        public long? RackRateID { get; set; }
        public int Rate { get; set; }
        public ClassRuleInfo SelectedClassRateItem { get; set; }
        public RACKRate SelectedRackRateItem { get; set; }
        public List<ReservationResourceType> ReservationResourcesTypes { get; set; }
        public ReservationResourceType SelectReservationResourceType { get; set; }
        public long? PunchCardTypeRateUsageStrategyId { get; set; }
    }
}

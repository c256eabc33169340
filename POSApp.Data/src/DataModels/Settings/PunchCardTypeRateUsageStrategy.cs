/*
 * One usage strategy line of a punch card type: a course, a quantity and an optional rate, which
 * Backup and Reset can save and restore.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRateUsageStrategy : ResettableRow
    {
        public long? ClubId { get; set; }
        public int CourseId { get; set; }
        public string CourseName { get; set; }
        public long Id { get; set; }
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        public long PunchCardTypeId { get; set; }
        public int Quantity { get; set; }
        public int? Rate { get; set; }
    }
}

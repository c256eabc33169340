/*
 * One rate line of a punch card type, tying a course to a class rule or rack rate with a quantity
 * and a rate. As a ResettableRow it can be backed up before an edit and restored from that copy.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRate : ResettableRow
    {
        public long? ClassRuleId { get; set; }
        public long? ClubId { get; set; }
        public long? CourseID { get; set; }
        public string CourseName { get; set; }
        public long Id { get; set; }
        /// <summary>
        /// Readable and writable, so Reset restores it along with the plain auto-properties.
        /// </summary>
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        public long? PunchCardTypId { get; set; }
        public int? Quantity { get; set; }
        public long? RackRateID { get; set; }
        public int Rate { get; set; }
        /// <summary>
        /// Reset puts back the same referenced object rather than a copy, because Backup clones the
        /// row's members shallowly.
        /// </summary>
        public ClassRuleInfo SelectedClassRateItem { get; set; }
        public RACKRate SelectedRackRateItem { get; set; }
        public List<ReservationResourceType> ReservationResourcesTypes { get; set; }
        public ReservationResourceType SelectReservationResourceType { get; set; }
        public long? PunchCardTypeRateUsageStrategyId { get; set; }
    }
}

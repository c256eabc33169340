/*
 * One reservation resource type: its title, whether users can select its resources in online
 * reservations, policies text, club and timestamps, plus selection and read-only flags held
 * alongside the data.
 */
using System;
namespace POSApp.Data.DataModels.Settings
{
    public class ReservationResourceType
    {
        public long ID { get; set; }
        public bool UserCanSelectResourcesInOnlineReservations { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// The resource type's reservation policies, as rich text (XAML).
        /// </summary>
        public string ReservationPolicies { get; set; }
        public long? ClubId { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        /// <summary>
        /// A nested ReservationResourceType, so one type instance can hold another.
        /// </summary>
        public ReservationResourceType CloneReservationResourceType { get; set; }

        public bool IsSelected { get; set; }
    }
}

/*
 * Holds reservation policies for a course, each with a title, description and resource type, in a
 * view-model form. Some setters raise property-change notifications and others don't. A response
 * body wraps the policy list in Record.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Models
{
    /// <summary>
    /// Title, Description, IsEditable and ReservationResourceTypes notify on every assignment. Id,
    /// CourseId and the timestamps do not, so bound views don't refresh when those change.
    /// </summary>
    public class ReservationPolicies : ViewModelBase, INotifyPropertyChanged
    {
        private bool isEditable;
        /// <summary>
        /// Raises the notification even when the new value equals the old one.
        /// </summary>
        public bool IsEditable { get => isEditable; set { isEditable = value; RaisePropertyChanged("IsEditable"); } }

        private string title;
        private string description;
        public long Id { get; set; }
        public long CourseId { get; set; }
        public string Title { get => title; set { title = value; RaisePropertyChanged("Title"); } }
        public string Description { get => description; set { description = value; RaisePropertyChanged("Description"); } }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        private ReservationResourceType reservationResourceTypes;
        public ReservationResourceType ReservationResourceTypes {
            get { return reservationResourceTypes; }
            set {
                reservationResourceTypes = value;
                RaisePropertyChanged("ReservationResourceTypes");
            }
        }
    }
    public class ReservationPolicyResponseBody : BaseResponseBody
    {
        public ReservationPolicyData Record { get; set; }
    }

    /// <summary>
    /// The list is null if the payload has no policies field.
    /// </summary>
    public class ReservationPolicyData
    {
        public List<ReservationPolicies> ReservationPolicies { get; set; }
    }
}

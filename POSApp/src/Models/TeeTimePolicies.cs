/*
 * Holds one tee-time policy for display and editing. IsEditable, Title and Description notify
 * bindings on every set, while the other properties are plain and raise no change notice.
 */
using System;
using POSApp;

namespace POSApp.Models
{
	public class TeeTimePolicies : ViewModelBase
	{
		private bool isEditable;
		private string title;
		private string description;

		#region Properties
		public bool IsEditable
		{
			get { return isEditable; }
			set
			{
				isEditable = value;
				// Raises the notice even when the new value equals the old one.
				RaisePropertyChanged(nameof(IsEditable));
			}
		}
		public long Id { get; set; }
		public long CourseId { get; set; }
		public string Title
		{
			get { return title; }
			set
			{
				title = value;
				RaisePropertyChanged(nameof(Title));
			}
		}
		public string Description
		{
			get { return description; }
			set
			{
				description = value;
				RaisePropertyChanged(nameof(Description));
			}
		}
		public DateTime? CreatedAt { get; set; }
		public DateTime? UpdatedAt { get; set; }
		#endregion Properties
	}
}

using System;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A flag on a customer's membership. The Original* members hold the values loaded from the
    /// server so an edit of the row can be cancelled.
    /// </summary>
    public class GF_CustomerMembershipFlag : Bindable
    {
        public long ID { get; set; }
        public long CustomerID { get; set; }
        public long? CourseMembershipID { get; set; }
        public long? FlagTypeID { get; set; }
        public string FlagNote { get; set; }
        public string Status { get; set; }
        public long? TerminalID { get; set; }
        public DateTime? CreatedDate { get; set; }
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
        public bool IsDeleted { get; set; }
        public GF_Flagtypes SelectedFlagType { get; set; }
        public GF_Flagtypes OriginalSelectedFlagType { get; set; }
        public DateTime? OriginalFlagDate { get; set; }
        public string OriginalFlagNote { get; set; }
        public string OriginalFlagStatus { get; set; }

        public bool IsEditMode
        {
            get => GetPropertyValue<bool>();
            set => SetPropertyValue(value);
        }
    }
}

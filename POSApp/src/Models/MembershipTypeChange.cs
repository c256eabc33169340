/*
 * Describes one membership class type change with its action, dates and who made it, by id and
 * display name; the paged response holds these rows in a bindable collection. Both dates are
 * nullable, so missing values stay null.
 */
using POSApp.Data.DataModels;
using System;
using System.Collections.ObjectModel;

namespace POSApp.Models
{
    public class MembershipTypeChange 
    {
        public string MembershipId { get; set; }
        public string MemberName { get; set; }
        public string MembershipClassType { get; set; }
        public string Action { get; set; }
        public DateTime? DateOfchange { get; set; }
        public DateTime? LastChangedAt { get; set; }
        public long ChangedBy{ get; set; }
        public string ChangedByName{ get; set; }
    }
    public class MembershipTypeChangeResponse : BaseResponseBodyWithPagingSupport
    {
        public ObservableCollection<MembershipTypeChange> Record { get; set; }
    }

}

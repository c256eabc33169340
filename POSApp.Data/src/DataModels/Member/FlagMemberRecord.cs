using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Member
{
    public class FlagMemberRecord
    {
        /// <summary>
        /// The spelling matches the payload field name.
        /// </summary>
        public bool Availabilty { get; set; }
        public ObservableCollection<ActiveMembershipFlag> MembershipFlags { get; set; }
    }
}

using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Member
{
    /// <summary>
    /// The active flags of one membership, as returned by the active-flags lookup.
    /// </summary>
    public class ActiveMembershipFlag
    {
        public ObservableCollection<SerializableFlag> Flags { get; set; }
    }
}

/*
 * Record that holds the list of members of a customers group.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.CRM
{
    public class CustomersGroupMemberRecord
    {
        public List<CustomersGroupMember> CustomersGroupMembers { get; set; }
    }
}

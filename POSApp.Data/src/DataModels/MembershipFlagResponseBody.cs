/*
 * Response body whose Record lists GF_CustomerMembershipFlag entries.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class MembershipFlagResponseBody : BaseResponseBody
    {
        public List<GF_CustomerMembershipFlag> Record { get; set; }
    }
}

/*
 * Response shape for a policy query: the base response fields plus a Record whose TeeTimePolicies
 * list holds the policies.
 */
using System.Collections.Generic;
using POSApp.Data.DataModels;

namespace POSApp.Models
{
    public class TeeTimePolicyResponseBody : BaseResponseBody
    {
        public TeeTimePolicyData Record {get;set;}
    }
    public class TeeTimePolicyData
    {
        public List<TeeTimePolicies> TeeTimePolicies { get; set; }
    }
}

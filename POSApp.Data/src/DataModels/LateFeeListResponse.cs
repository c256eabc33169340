/*
 * Response body whose Record carries a list of late fees.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class LateFeeListResponse : BaseResponseBody
    {
        public List<LateFee> Record { get; set; }
    }
}

/*
 * Paged response that lists memberships directly in Record, with no wrapper record, plus the page
 * number.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class MembershipsListingResponseBody : BaseResponseBodyWithPagingSupport
    {
        public List<Membership> Record { get; set; }
        public int Page { get; set; }
    }
}

/*
 * A list of CustomerOrder rows in Record, with paging fields and Status/Message.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class CustomerOrderResponseBody : BaseResponseBodyWithPagingSupport
    {
        public List<CustomerOrder> Record { get; set; }
        public int Page { get; set; }
    }
}

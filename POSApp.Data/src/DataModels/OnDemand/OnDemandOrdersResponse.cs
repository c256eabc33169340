/*
 * Response listing on-demand delivery orders in Record, with a status code and message.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.OnDemand
{
    public class OnDemandOrdersResponse
    {
        public List<OnDemandOrder> Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}

/*
 * Response listing LightSpeed sales in Record, with a status code.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.LightSpeed
{
    public class LsSalesResponse
    {
        public List<LsSale> Record { get; set; }

        public int Status { get; set; }
    }
}

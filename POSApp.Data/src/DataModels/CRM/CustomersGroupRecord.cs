/*
 * Record that holds the list of customer groups under CustomersGroup.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.CRM
{
    public class CustomersGroupRecord
    {
        public List<CustomersGroup> CustomersGroup { get; set; }
    }
}

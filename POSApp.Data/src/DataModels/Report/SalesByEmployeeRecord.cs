/*
 * Wraps the list of SalesByEmployee lines.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class SalesByEmployeeRecord
    {
        public List<SalesByEmployee> SalesByEmployee { get; set; }
    }
}

/*
 * Wraps the list of chart of accounts classifications.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ChartofAccountClassificationRecord
    {
        public List<ChartOfAccountClassifications> ChartOfAccountClassifications { get; set; }
    }
}

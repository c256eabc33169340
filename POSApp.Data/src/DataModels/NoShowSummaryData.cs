/*
 * Wraps a list of NoShowSummary rows under a property of the same name.
 */
using System.Collections.Generic;
using POSApp.Data.DataModels;

namespace POSApp.Data.DataModels
{
    public class NoShowSummaryData
    {
        public List<NoShowSummary> NoShowSummary { get; set; }
    }
}

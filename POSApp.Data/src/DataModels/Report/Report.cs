using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// Expected response for LedgerAdjustment
    /// </summary>
    public class LedgerAdjustmentResponce
    {

        /// <summary>
        /// Records of Provided by API
        /// </summary>
        public List<LedgerAdjustment> Record { get; set; }
        /// <summary>
        /// Status return by API
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Message return by API
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Page Number requested
        /// </summary>
        public int Page { get; set; }
        /// <summary>
        /// Total Availabe pages for requested query
        /// </summary>
        public int TotalPages { get; set; }
    }

    /// <summary>
    /// Mini expected response for LedgerAdjustment
    /// </summary>
    public class LedgerAdjustmentRecords
    {
        /// <summary>
        /// Records for Ledger Adjustment
        /// </summary>
        public List<LedgerAdjustment> LedgerAdjustment { get; set; }
    }  
}

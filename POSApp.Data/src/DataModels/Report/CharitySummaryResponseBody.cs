/*
 * Reply for a charity summary, where Record wraps a list of CharityRecord entries, each a named
 * charity with its ID and a double amount.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class CharitySummaryResponseBody
    {
        public CharityRecords Record { get; set; }
        /// <summary>
        /// Status is an int here, while the aging and voucher-import replies use a bool.
        /// </summary>
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class CharityRecord
    {
        public string Name { get; set; }
        public int CharityID { get; set; }
        public double Amount { get; set; }
    }

    public class CharityRecords
    {
        public List<CharityRecord> Records { get; set; }
    }
}

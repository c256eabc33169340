/*
 * One billing line: its type and description, nullable billing, service charge, tax and discount
 * amounts, a total, a frequency and a cycle end date.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class BillingDetailItem
    {
        public string Type { get; set; }
        public string Description { get; set; }
        public decimal? BillingAmount { get; set; }
        public decimal? ServiceCharge { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? DiscountAmount { get; set; }
        /// <summary>
        /// Not nullable, so it reads 0 when never set.
        /// </summary>
        public decimal TotalBillingAmount { get; set; }
        public string Frequency { get; set; }
        public DateTime? CycleEndingDate { get; set; }
    }
}

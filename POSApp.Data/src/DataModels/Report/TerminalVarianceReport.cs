/*
 * One terminal closing: the closing date, terminal and admin, nullable float, cash and cheque
 * amounts, a note, and the created and updated times.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class TerminalVarianceReport
    {
        public long ID { get; set; }
        public DateTime? ClosingDate { get; set; }
        public string Terminal { get; set; }
        public string Admin { get; set; }
        public decimal? Float { get; set; }
        public decimal? Cash { get; set; }
        public decimal? Cheque { get; set; }
        public string Note { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}

/*
 * Holds the server banking report rows together with decimal totals for cash collected, cash owed,
 * cash tips, non-cash tips, shared tips and tip balance.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class LogListOfAlls
    {
        public List<ServerBankingReport> ServerBankingReport { get; set; }
        public decimal TotalCashCollected { get; set; }
        public decimal TotalNonCashTips { get; set; }
        public decimal TotalCashOwed { get; set; }
        public decimal TotalCashTips { get; set; }
        public decimal TotalTipShared { get; set; }
        public decimal TotalTipBalance { get; set; }
    }
}

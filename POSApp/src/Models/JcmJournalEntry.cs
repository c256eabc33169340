/*
 * Journal entry header holding codes, a user id, a record date kept as an unparsed string, and a
 * list of account distributions.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class JcmJournalEntry
    {
        public string CompanyCode { get; set; }
        public string DateOfRecord { get; set; }
        public string JournalCode { get; set; }
        public string UserId { get; set; }
        public List<AccountDistribution> AccountDistributions { get; set; }
    }
}

/*
 * Wraps the charity contribution rows under the lower-case name charityContribution.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class CharityContributionRecord
    {
        public List<CharityContribution> charityContribution { get; set; }
    }
}

/*
 * Report payload grouping BillingDetailItem lists for class, minimum spend and late fee billings;
 * a list missing from the JSON stays null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.Report
{
    public class BillingDetails
    {
        [JsonProperty("class_billings")]
        public List<BillingDetailItem> ClassBillings { get; set; }

        [JsonProperty("minimum_spend_billings")]
        public List<BillingDetailItem> MinimumSpendBillings { get; set; }

        [JsonProperty("late_fee_billings")]
        public List<BillingDetailItem> LateFeeBillings { get; set; }
    }
}

/*
 * Response envelopes for discount voucher type rules. One carries the list directly under
 * "record". The other nests it inside a record object under "discount_vocher_type_rules", a key
 * that must match the payload spelling exactly for the list to bind.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscountVoucherTypeRuleListResponse
    {
        [JsonProperty("record")]
        public List<DiscountVoucherTypeRule> Record { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    public class DiscountVoucherTypeRuleRecordsList
    {
        [JsonProperty("discount_vocher_type_rules")]
        public List<DiscountVoucherTypeRule> DiscountVoucherTypeRuleRecord { get; set; }
    }

    public class DiscountVoucherTypeRuleResponseBody
    {
        [JsonProperty("record")]
        public DiscountVoucherTypeRuleRecordsList Record { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}

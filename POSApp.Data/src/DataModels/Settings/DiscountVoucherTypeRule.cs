/*
 * Settings row that links a discount to a club voucher type, with a value type and either a
 * percentage or an amount, bound to an editable grid. The JSON-mapped fields are plain
 * auto-properties. The UI-only SelectedVoucherType and IsReadOnlyModeRow store their values
 * through Bindable's GetPropertyValue and SetPropertyValue.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscountVoucherTypeRule : Bindable
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("club_id")]
        public long ClubId { get; set; }

        /// <summary>
        /// Non-nullable with NullValueHandling.Ignore, so a null discount_id in JSON is skipped and
        /// the id stays 0 instead of failing conversion.
        /// </summary>
        [JsonProperty("discount_id", NullValueHandling = NullValueHandling.Ignore)]
        public long DiscountId { get; set; }

        [JsonProperty("club_voucher_type_id")]
        public long ClubVoucherTypeId { get; set; }

        [JsonProperty("club_voucher_type_name")]
        public string ClubVoucherTypeName { get; set; }

        [JsonProperty("value_type", NullValueHandling = NullValueHandling.Ignore)]
        public string ValueType { get; set; }

        [JsonProperty("value_percentage", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? ValuePercentage { get; set; }

        [JsonProperty("value_amount", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? ValueAmount { get; set; }

        [JsonProperty("is_deleted", NullValueHandling = NullValueHandling.Ignore)]
        public bool? IsDeleted { get; set; }

        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }

        [JsonIgnore]
        public ClubVoucherType SelectedVoucherType
        {
            get { return GetPropertyValue<ClubVoucherType>(); }
            set { SetPropertyValue(value); }
        }

        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Has neither JsonIgnore nor JsonProperty, so unlike the other UI members it is serialized
        /// under its C# name.
        /// </summary>
        public string SelectedDiscountType { get; set; }

        /// <summary>
        /// Excluded from JSON; a separate DiscountVoucherTypeRule instance kept on the row that
        /// serialization never touches.
        /// </summary>
        [JsonIgnore]
        public DiscountVoucherTypeRule CloneDiscountVoucherTypeRule { get; set; }
    }
}

/*
 * Bindable row for a customer class type. Plain auto-properties hold server fields, a few
 * properties go through the Bindable base's property store, and two computed strings format the
 * optional effective and expiry dates. JsonIgnore keeps the client-only flags and the Clone slot
 * out of JSON. CustomerClassTypeModelProrate is a separate response shape carrying a prorated
 * amount.
 */
using Newtonsoft.Json;
using System;

namespace POSApp.Data.DataModels
{
    public class CustomerClassTypeModel : Bindable
    {
        public long? ID { get; set; }
        public long ClassTypeId { get; set; }
        public bool IsActive { get; set; }
        public string Status { get; set; }
        public string ClassTypeName { get; set; }
        public bool IsMember { get; set; }
        public bool IsArchived { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? EffectiveDate { get; set; }
        public DateTime? ExpiredDate { get; set; }

        public string Frequency { get; set; }

        /// <summary>
        /// Short date pattern of the current culture with the time part dropped, or null when
        /// EffectiveDate has no value.
        /// </summary>
        public string EffectiveDateString
        {
            get
            {

                if (EffectiveDate.HasValue)
                    return EffectiveDate.Value.ToShortDateString();
                else
                    return null;
            }
        }
        /// <summary>
        /// Same formatting for ExpiredDate, also null when unset.
        /// </summary>
        public string ExpiredDateString
        {
            get
            {

                if (ExpiredDate.HasValue)
                    return ExpiredDate.Value.ToShortDateString();
                else
                    return null;
            }
        }
        public long? ExpiredBy { get; set; }
        public DateTime? ExpiredAt { get; set; }

        public string ExpirationStrategy { get; set; }

        public DateTime? ExpiresOnSpecificDate { get; set; }

        public int? ExpiresAfterActivationDateYears { get; set; }
        public int? ExpiresAfterActivationDateMonth { get; set; }
        public int? ExpiresAfterActivationDateDays { get; set; }
        public long? SaleStrategyId { get; set; }
        public decimal? TaxRate { get; set; }
        public decimal? ProcessFeeAmount { get; set; }
        public int? AccountType { get; set; }
        public bool? ProrateOnSale { get; set; }
        public TaxGroupModel TaxGroup { get; set; }

        /// <summary>
        /// Stored through the base class's property store rather than as an auto-property, unlike
        /// the neighbouring dates.
        /// </summary>
        public DateTime? BilledTillDate
        {
            get { return GetPropertyValue<DateTime?>(); }
            set { SetPropertyValue(value); }
        }

        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// No JsonIgnore here, so this flag is sent and read with the JSON, while
        /// ShouldGenerateLedgerShow below is client-only.
        /// </summary>
        public bool ShouldGenerateLedger
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        [JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool ShouldGenerateLedgerShow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// A slot for another instance, not a copy method. It stays null until code assigns it and
        /// is never serialized.
        /// </summary>
        [JsonIgnore]
        public CustomerClassTypeModel Clone { get; set; }
    }

    public class CustomerClassTypeModelProrate
    {
        /// <summary>
        /// Record is of this same type, so a response can nest another instance with its own
        /// ProrateAmount and status.
        /// </summary>
        public CustomerClassTypeModelProrate Record { get; set; }
        public Decimal ProrateAmount { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }

    }

}

/*
 * Describes one billing-schedule entry for a customer class type, a list wrapper for it, and the
 * response envelope that carries it, all serialized with Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using System.ComponentModel;

namespace POSApp.Data.DataModels.CRM
{
    public class CustomerClassTypeBillingSchedule : Bindable
    {
        public long Id { get; set; }
        public long? CustomerClassTypeId { get; set; }
        public decimal Percentage { get; set; }
        /// <summary>
        /// BilledAmount is nullable, so a missing value stays null, whereas a missing Percentage
        /// becomes 0.
        /// </summary>
        public decimal? BilledAmount { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public bool HasBilled { get; set; }
        /// <summary>
        /// JsonIgnore keeps this out of JSON. The value lives in the Bindable base's store through
        /// GetPropertyValue and SetPropertyValue, not in a field here.
        /// </summary>
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get => GetPropertyValue<bool>();
            set => SetPropertyValue(value);
        }

        /// <summary>
        /// JsonIgnore means this second instance is never serialized. Nothing in this class assigns
        /// it.
        /// </summary>
        [JsonIgnore]
        public CustomerClassTypeBillingSchedule CloneCustomerClassTypeBillingSchedule { get; set; }
    }

   

    public class CustomerClassTypeBillingScheduleRecord
    {
        public List<CustomerClassTypeBillingSchedule> CustomerClassTypeBillingSchedule { get; set; }
    }

    public class CustomerClassTypeBillingScheduleResponseBody : BaseResponseBody
    {
        public CustomerClassTypeBillingScheduleRecord Record { get; set; }

    }
}

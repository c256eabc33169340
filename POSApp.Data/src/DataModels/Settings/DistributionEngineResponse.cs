/*
 * Replies for the distribution engine settings. One bundles the class types, class rules, channel
 * slots, rack rates, override rules and rate schedules together with tee booking data. Another
 * returns an estimated revenue as a bare decimal. ChannelSlot and DistributionEngineSheet keep
 * every property in the Bindable store, so each read and write goes through GetPropertyValue and
 * SetPropertyValue rather than a field.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DistributionEngineResponse : BaseResponseBody
    {
        public GetDistributionEngineSettings Record { get; set; }
    }

    public class EstimatedRevenueResponse : BaseResponseBody
    {
        /// <summary>
        /// Record is the decimal itself, not an object, so it stays 0 when no value is set.
        /// </summary>
        public decimal Record { get; set; }
    }

    public class GetDistributionEngineSettings
    {
       public List<ClassType> DistributionClassList { get; set; }
       public List<ClassRuleInfo> DistributionClassRuleList { get; set; }
       public List<ChannelSlot> DistributionSlotList { get; set; }
       public List<RACKRate> DistributionRackRatelist { get; set; }
       public List<ReservationRateOverrideRules> ReservationOverrideRatesList { get; set; }
       public List<RackRateSchedule> RackScheduleList { get; set; }
       public List<ClassRateSchedule> ClassRateScheduleList { get; set; }
       public Record TeeBookingData { get; set; }
    }

    public class ChannelSlot : Bindable
    {
        public long ID { get { return GetPropertyValue<long>(); } set { SetPropertyValue(value); } }
        /// <summary>
        /// Start and end times are strings, so any ordering or range check needs them parsed first.
        /// </summary>
        public string StartTime { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }
        public string EndTime { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }
        public bool PreventFurtherOverrideFromOtherProviders { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
    }

    public class DistributionEngineSheet : Bindable
    {
        public long ID { get { return GetPropertyValue<long>(); } set { SetPropertyValue(value); } }
        public string Name { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }
        public long? RackrateId { get { return GetPropertyValue<long?>(); } set { SetPropertyValue(value); } }
        public long? ClassRuleId { get { return GetPropertyValue<long?>(); } set { SetPropertyValue(value); } }
        public long? OverrideRuleId { get { return GetPropertyValue<long?>(); } set { SetPropertyValue(value); } }
        /// <summary>
        /// Amount is text, and each of the three rule ids is nullable, so one sheet row can point
        /// at any mix of rack rate, class rule and override rule.
        /// </summary>
        public string Amount { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }
        public long? ClassTypeID { get { return GetPropertyValue<long?>(); } set { SetPropertyValue(value); } }
    }



}

using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// Membership billing response. Status is an int here, and the class also inherits a base
    /// response body. Keep the JSON field names consistent with any members on that base type.
    /// </summary>
    public class MembershipBillingResponceBody : BaseResponseBody
    {
        /// <summary>
        /// Status return from API
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// Message return from API
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Records of Membership Billing
        /// </summary>
        public Billing Record { get; set; }
    }

    /// <summary>
    /// Membership billing figures as parallel lists. Entries in the count lists are tied to a class
    /// type through Metric, and next-to-bill amounts are tied through ID. List order is not
    /// guaranteed to match ClassType.
    /// </summary>
    public class Billing
    {

        /// <summary>
        /// Availabe Membership Type
        /// </summary>
        public List<ClassType> ClassType { get; set; }
        /// <summary>
        /// LifeTime Class Assined Count
        /// </summary>
        public List<LifetimeClassAssignCounts> LifetimeClassAssignCounts { get; set; }
        /// <summary>
        /// Current Class Assined Count
        /// </summary>
        public List<CurrentClassAssignCounts> CurrentClassAssignCounts { get; set; }
        /// <summary>
        /// Next To billing Count
        /// </summary>
        public List<NextToBillCount> NextToBillCount { get; set; }
        /// <summary>
        /// Next Billing Amount
        /// </summary>
        public List<NextToBillAmount> NextToBillAmount { get; set; }

        /// <summary>
        /// Membership Total
        /// </summary>
        public List<MembershipBillingTotal> Total { get; set; }

        /// <summary>
        /// Class Assined Count by date range
        /// </summary>
        public List<ClassAssignCountsDateRange> ClassAssignCountsDateRange { get; set; }
        /// <summary>
        /// Class Expired Count by date range
        /// </summary>
        public List<ClassExpiredCountsDateRange> ClassExpiredCountsDateRange { get; set; }
    }

    /// <summary>
    /// Per-class totals keyed by class type ID. The lower-case property names still bind, because
    /// Newtonsoft.Json matches JSON names case-insensitively by default. nextToBillAmountTotal is
    /// not nullable, so a missing value reads as 0.
    /// </summary>
    public class MembershipBillingTotal
    {
        /// <summary>
        /// Membership Class Type ID 
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// LifecycleClassAssignCounts Total
        /// </summary>
        public int? lifetimeClassAssignCountsTotal { get; set; }
        /// <summary>
        /// MembershipClassAssignExpire Total
        /// </summary>
        public int? MembershipClassAssignExpireTotal { get; set; }
        /// <summary>
        /// currentClassAssignCounts Total
        /// </summary>
        public int? currentClassAssignCountsTotal { get; set; }
        /// <summary>
        /// nextToBillCount Total
        /// </summary>
        public int? nextToBillCountTotal { get; set; }
        /// <summary>
        /// nextToBillAmount Total
        /// </summary>
        public decimal nextToBillAmountTotal { get; set; }
        /// <summary>
        /// classAssignCountsDateRange Total
        /// </summary>
        public int? classAssignCountsDateRangeTotal { get; set; }
        /// <summary>
        /// classExpiredCountsDateRange Total
        /// </summary>
        public int? classExpiredCountsDateRangeTotal { get; set; }
    }

    public class ClassType
    {
        /// <summary>
        /// Membership Class Type ID for index
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Membership Class Type Name
        /// </summary>
        public string ClassTypeName { get; set; }
    }
    /// <summary>
    /// Flattened row holding every billing figure for one class. Counts are long here, while the
    /// matching totals are int?, so copying a count into a total needs an explicit narrowing cast.
    /// </summary>
    public class SourceList
    {
        /// <summary> ID
        /// Membership Class ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// Membership Class name
        /// </summary>
        public string classTypeName { get; set; }

        /// <summary>
        /// Lifetime Class assign count 
        /// </summary>
        public long? lifetimeClassAssignCounts { get; set; }

        /// <summary>
        /// Membership Class assign Expire
        /// </summary>
        public long? MembershipClassAssignExpire { get; set; }

        /// <summary>
        /// Current Class aAssign
        /// </summary>
        public long? currentClassAssignCounts { get; set; }

        /// <summary>
        /// Next billing Count 
        /// </summary>
        public long? nextToBillCount { get; set; }

        /// <summary>
        /// Next billing amount
        /// </summary>
        public decimal nextToBillAmount { get; set; }

        /// <summary>
        /// Class Assign count by date range
        /// </summary>
        public long? classAssignCountsDateRange { get; set; }

        /// <summary>
        /// Class expired count
        /// </summary>
        public long? classExpiredCountsDateRange { get; set; }
    }

    /// <summary>
    /// Lifetime Class Assign Count 
    /// </summary>
    public class LifetimeClassAssignCounts
    {
        /// <summary>
        /// Serial Number 
        /// </summary>
        public long Metric { get; set; }
        /// <summary>
        /// Count
        /// </summary>
        public long Count { get; set; }
    }

    /// <summary>
    /// Current Class Assign Count 
    /// </summary>
    public class CurrentClassAssignCounts
    {
        /// <summary>
        /// Serial Number 
        /// </summary>
        public long Metric { get; set; }
        /// <summary>
        /// Count
        /// </summary>
        public long Count { get; set; }
    }

    /// <summary>
    /// Next To Bill Count
    /// </summary>
    public class NextToBillCount
    {
        /// <summary>
        /// Serial Number 
        /// </summary>
        public long Metric { get; set; }
        /// <summary>
        /// Count
        /// </summary>
        public long Count { get; set; }
    }

    /// <summary>
    /// Nect To Bill Amount
    /// </summary>
    public class NextToBillAmount
    {
        /// <summary>
        /// ID of Membership 
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// Amount
        /// </summary>
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// Class Assign Count By Date Range
    /// </summary>
    public class ClassAssignCountsDateRange
    {
        /// <summary>
        /// Serial Number
        /// </summary>
        public long Metric { get; set; }
        /// <summary>
        /// count
        /// </summary>
        public long Count { get; set; }
    }

    /// <summary>
    /// Class Expire Count by date range
    /// </summary>
    public class ClassExpiredCountsDateRange
    {
        /// <summary>
        /// Serial Number
        /// </summary>
        public long Metric { get; set; }
        /// <summary>
        /// count
        /// </summary>
        public long Count { get; set; }
    }
}

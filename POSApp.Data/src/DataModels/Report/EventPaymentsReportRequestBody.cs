/*
 * Request and reply shapes for event reports. The two request bodies share a club, a search term,
 * a date range and optional paging fields, and the payments request adds an EventType. The paged
 * replies wrap lists of payment rows, charge summary rows with a totals row, or an untyped
 * DataTable of service-type data.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class EventPaymentsReportRequestBody
    {
        public long? ClubId { get; set; }
        public string SearchTerm { get; set; }
        /// <summary>
        /// FromDate and ToDate are not nullable, so an unset one is DateTime.MinValue rather than
        /// missing.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        /// <summary>
        /// PageIndex, PageSize and Paging are nullable, so a request can leave paging unspecified.
        /// </summary>
        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        public bool? Paging { get; set; }
        /// <summary>
        /// EventType is the only member this request has beyond EventServiceTypeReportRequestBody.
        /// </summary>
        public string EventType { get; set; }
    }

    public class EventServiceTypeReportRequestBody
    {
        public long? ClubId { get; set; }
        public string SearchTerm { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        public bool? Paging { get; set; }
    }

    public class EventPaymentsReportModel
    {
        public long Id { get; set; }
        public long CourseEventId { get; set; }
        public long ClubId { get; set; }
        public DateTime? PaymentDate { get; set; }
        public string Type { get; set; }
        public string Title { get; set; }
        public decimal DepositedAmount { get; set; }
    }

    /// <summary>
    /// Charges are split into addon, menu and golfer parts, a subtotal, service charge, tax, event
    /// charges, total, payment received and balance due. No arithmetic here ties them together.
    /// </summary>
    public class EventChargeSummaryModel
    {
        public DateTime? EventStartDate { get; set; }
        public string EventName { get; set; }
        public string EventType { get; set; }
        public decimal AddonCharges { get; set; }
        public decimal MenuCharges { get; set; }
        public decimal GolferCharges { get; set; }
        public decimal SubTotal { get; set; }
        public decimal ServiceCharge { get; set; }
        public decimal Tax { get; set; }
        public decimal EventCharges { get; set; }
        public decimal TotalCharges { get; set; }
        public decimal PaymentReceived { get; set; }
        public decimal BalanceDue { get; set; }
    }

    public class EventChargeSummaryResponce
    {
        public List<EventChargeSummaryModel> EventCharges { get; set; }
        /// <summary>
        /// Totals reuses the row type of the list items, so one shape serves both rows and totals.
        /// </summary>
        public EventChargeSummaryModel Totals { get; set; }
    }

    public class EventChargeSummaryModelResponce : BaseResponseBodyWithPagingSupport
    {
        public EventChargeSummaryResponce Record { get; set; }
    }

    public class EventPaymentsReportData
    {
        public List<EventPaymentsReportModel> EventPaymentsReport { get; set; }
    }

    public class EventPaymentsReportModelResponce : BaseResponseBodyWithPagingSupport
    {
        public EventPaymentsReportData Record { get; set; }
    }

    public class EventServiceTypeReportModelResponse : BaseResponseBodyWithPagingSupport
    {
        public EventServiceTypeReportData Record { get; set; }
    }

    public class EventServiceTypeReportData
    {
        /// <summary>
        /// A DataTable, so its columns are not fixed by any type here and must be read by name or
        /// index at runtime.
        /// </summary>
        public System.Data.DataTable EventsData { get; set; }
    }
}

/*
 * Plain data shapes for a report of customers grouped by class type, with no behaviour of their
 * own. Flat per-customer rows travel in a response carrying Record, Status and Message. Export
 * rows are nested under a class-type name and a nullable total, and those groups are wrapped in a
 * response of the same Record, Status and Message form. DataToExportList puts a group's ID, name
 * and total together with one customer's fields in a single row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.Report
{
    public class ClassTypeCustomerModel
    {
        public string ClassTypeName { get; set; }
        public string CustomerName { get; set; }
        /// <summary>
        /// NoOfTime is a plain int, so it reads 0 when never set.
        /// </summary>
        public int NoOfTime { get; set; }
        public string CurrentStatus { get; set; }
        /// <summary>
        /// The dates and the amount are nullable, so a missing value stays null instead of
        /// defaulting to DateTime.MinValue or zero.
        /// </summary>
        public DateTime? BilledTillDate { get; set; }
        public DateTime? CustomScheduleDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public decimal? BillingAmount { get; set; }
    }

    #region class type and customer response
    public class ClassTypeCustomerModelResponse
    {
        /// <summary>
        /// Record has no initialiser, so it is null until assigned and callers must check it before
        /// iterating.
        /// </summary>
        public List<ClassTypeCustomerModel> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
    #endregion class type and customer response


    #region class for export
    public class ClassTypeCustomerModelExportReport
    {
        public string CustomerName { get; set; }
        public string MemberShipID { get; set; }
        public DateTime? MemberSince { get; set; }
        public string MembershipAccountStatus { get; set; }
        public string MembershipClassStatus { get; set; }
        public decimal? DuesAmount { get; set; }
        public string Frequency { get; set; }
        public decimal? CurrentBalance { get; set; }
        public decimal? LastPaymentAmount { get; set; }
        public DateTime? LastPaymentDate { get; set; }
        public DateTime? ExpiredDate { get; set; }
        public DateTime? BilledTillDate { get; set; }
        public DateTime? CustomScheduleDate { get; set; }
    }
    #endregion class for export

    #region class for export group wise
    public class ClassTypeCustomerModelExportResponse
    {
        public string ClassTypeName { get; set; }
        /// <summary>
        /// Totals is stored apart from the customer rows, and nothing here ties it to their
        /// amounts.
        /// </summary>
        public decimal? Totals { get; set; }
        /// <summary>
        /// Unlike the List used by the response types, ObservableCollection raises change
        /// notifications when items are added or removed; it is also null until assigned.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ClassTypeCustomerModelExportReport> CustomerClassTypes { get; set; }
    }
    #endregion class for export group wise

    #region Data to show on export group wise
    public class DataToExportList
    {
        public long ClassTypeID { get; set; }
        public string ClassTypeName { get; set; }
        public decimal? Totals { get; set; }
        public string CustomerName { get; set; }
        public string MemberShipID { get; set; }
        public DateTime? MemberSince { get; set; }
        public string MembershipAccountStatus { get; set; }
        public string MembershipClassStatus { get; set; }
        /// <summary>
        /// Text rather than the decimal? used on the export row, so it cannot be summed or compared
        /// as a number without parsing.
        /// </summary>
        public string DuesAmount { get; set; }
        public string Frequency { get; set; }
        public decimal? CurrentBalance { get; set; }
        public decimal? LastPaymentAmount { get; set; }
        public DateTime? LastPaymentDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public DateTime? BilledTillDate { get; set; }
        public DateTime? AdvanceBillingScheduleDate { get; set; }
    }
    #endregion Data to show on export group wise


    #region response for export group wise
    public class ListofClassTypeCustomerModel
    {
        public List<ClassTypeCustomerModelExportResponse> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
    #endregion response for export group wise
}

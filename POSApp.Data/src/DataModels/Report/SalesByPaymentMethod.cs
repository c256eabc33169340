using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// Sales by payment method response. Status and message come from the inherited base type.
    /// </summary>
    public class SalesByPaymentMethodSummaryReportResponse : BaseResponseBody
    {

        /// <summary>
        /// Holds record for the SalesByPaymentMethodSummaryReportResponse response body
        /// </summary>
        public SalesByPaymentMethodDetails Record { get; set; }
    }

    /// <summary>
    /// The JSON field is named ItemCostByPaymentType, so renaming this property breaks
    /// deserialization unless a JsonProperty attribute is added.
    /// </summary>
    public class SalesByPaymentMethodDetails
    {


        /// <summary>
        /// Holds ItemCostByPaymentTypes List
        /// </summary>
        public List<SalesByPaymentMethodData> ItemCostByPaymentType { get; set; }
    }

    /// <summary>
    /// One sales row split across payment methods. Each method column is nullable, so null means
    /// the server sent no value, not necessarily zero. GrandTotal is sent by the server and is not
    /// computed from the columns here.
    /// </summary>
    public class SalesByPaymentMethodData
    {
        /// <summary>
        /// Type of order record
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Department of order record
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        /// SubDepartment of order record
        /// </summary>
        public string SubDepartment { get; set; }

        /// <summary>
        /// Category of order record
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Name of order record
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Display order of order record
        /// </summary>
        public int? DisplayOrder { get; set; }
        /// <summary>
        /// Title of order record
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Quantity of order record
        /// </summary>
        public int? Quantity { get; set; }

        /// <summary>
        /// Membership payment of order record
        /// </summary>
        public decimal? Membership { get; set; }
        /// <summary>
        /// cash payment of order record
        /// </summary>
        public decimal? Cash { get; set; }
        /// <summary>
        /// check payment of order record
        /// </summary>
        public decimal? CheckPayments { get; set; }

        /// <summary>
        /// Credit Card payment of order record
        /// </summary>
        public decimal? CreditCard { get; set; }
        /// <summary>
        /// credit voucher payment of order record
        /// </summary>
        public decimal? CreditVoucher { get; set; }
        /// <summary>
        /// Refund voucher payment of order record
        /// </summary>
        public decimal? RefundVoucher { get; set; }
        /// <summary>
        /// Raincheck payment of order record
        /// </summary>
        public decimal? Raincheck { get; set; }
        /// <summary>
        /// Credit book payment of order record
        /// </summary>
        public decimal? CreditBook { get; set; }
        /// <summary>
        /// Holding account payment of order record
        /// </summary>
        public decimal? HoldingAccount { get; set; }
        /// <summary>
        /// Award payment of order record
        /// </summary>
        public decimal? Award { get; set; }
        /// <summary>
        /// Event Charge payment of order record
        /// </summary>
        public decimal? EventCharge { get; set; }
        /// <summary>
        /// Tee booking payment of order record
        /// </summary>
        public decimal? TeebookingPayment { get; set; }
        /// <summary>
        /// Custom payment of order record
        /// </summary>
        public decimal? Custom { get; set; }

        /// <summary>
        /// GrandTotal of order record
        /// </summary>
        public decimal? GrandTotal { get; set; }
    }
}

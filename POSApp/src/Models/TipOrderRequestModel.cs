/*
 * Data shapes for tip order lists. There is a request body with club, admin user, date range and
 * paging; a response that wraps the order list with paging and status fields; and the per-order
 * record. The types carry no logic, and nullable members let a value be absent rather than zero or
 * false.
 */
using System;
using System.Collections.Generic;
using POSApp.Data.DataModels.EventManager;

namespace POSApp.Models
{
    public class TipOrderRequestModel
    {
        /// <summary>
        /// A public field rather than a property, unlike every other member in this file.
        /// </summary>
        public List<TipOrders> Orders;
    }

    public class TipOrders
    {
        public long ID { get; set; }
        public long? CourseID { get; set; }
        /// <summary>
        /// ClubId, AmountLeft and CustomerName have internal setters, so only code in the same
        /// assembly can assign them.
        /// </summary>
        public long? ClubId { get; internal set; }
        public string MemberShipID { get; set; }
        public decimal? CoursePlatformFee { get; set; }
        public long? CustomerId { get; set; }
        public decimal? DiscountAmt { get; set; }
        public long? GolferID { get; set; }
        public decimal? GolferPlatformFee { get; set; }
        public decimal? GrandTotal { get; set; }
        public int? HoleNo { get; set; }
        public bool? IsActive { get; set; }
        public bool? IsDelivered { get; set; }
        public bool? IsPickup { get; set; }
        public bool? IsReadyByKitchen { get; set; }
        public bool? IsReadyByProshop { get; set; }
        public bool? IsRejected { get; set; }
        public DateTime? OrderDate { get; set; }
        public DateTime? PaidAt { get; set; }
        public string OrderStatus { get; set; }
        public string OrderType { get; set; }
        public string PaymentStatus { get; set; }
        public string PaymentType { get; set; }
        public string PreparationInstructions { get; set; }
        public string Status { get; set; }
        public string StatusString { get; set; }
        public decimal? Subtotal { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? ProcessingAmount { get; set; }
        public decimal? Tip { get; set; }
        public string CheckNumber { get; set; }
        public string CustomPaymentIdentifier { get; set; }
        public string BT_ResponseText { get; set; }
        public string BT_TransId { get; set; }
        public decimal? Commission { get; set; }
        public UserModel User { get; set; }
        public string PaymentTypeCode { get; set; }
        public string VoucherNumber { get; set; }
        public decimal? AmountLeft { get; internal set; }
        public string CustomerName { get; internal set; }
        public string EmployeeName { get; set; }
        public decimal? RefundTotal { get; set; }
        public decimal? RefundAmount { get; set; }
        public string VoidReason { get; set; }
        /// <summary>
        /// IsVoidable and IsArchived are plain bools, so they are false when not set.
        /// </summary>
        public bool IsVoidable { get; set; }
        public string TabName { get; set; }
        public string TableNumber { get; set; }
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime VoidedAt { get; set; }
        public decimal? ServiceCharge { get; set; }
        /// <summary>
        /// Typed as object, so it holds whatever value is assigned, with no shape fixed here.
        /// </summary>
        public object PaymentMethods2 { get; set; }
        public bool IsArchived { get; set; }
    }

    /// <summary>
    /// Record holds the orders of one page, and Page, PageSize and TotalPages describe where that
    /// page sits.
    /// </summary>
    public class TipOrderResponseBody
    {
        public TipOrderRequestModel Record { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

	/// <summary>
	/// ClubId is the only non-nullable member, so it is 0 when not set; the other fields may be
	/// left null.
	/// </summary>
	public class TipOrderRequestBody
	{
		public long ClubId { get; set; }
		public long? AdminUserId { get; set; }
		public DateTime? StartDate { get; set; }
		public DateTime? EndDate { get; set; }
		public int? PageSize { get; set; }
		public int? Page { get; set; }
	}
}

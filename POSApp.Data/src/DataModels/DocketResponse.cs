/*
 * Response shapes that Docket.Save deserializes the server reply into. DocketResponseRoot wraps a
 * status code, a message and one DocketResponseRecord. The record nests a primary-order summary
 * and a list of orders, each with its ordered items, and each item lists its preparations using
 * the shared OrderDetailPreperation model. Properties typed object take whatever JSON value
 * arrives and leave it for the caller to interpret.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Summary of the docket's primary order; TerminalId is nullable, so a JSON null deserializes
    /// without error.
    /// </summary>
    public class DocketResponsePrimaryOrder
    {
        public int ID { get; set; }
        public object TableName { get; set; }
        public object Tablenumber { get; set; }
        public string TerminalName { get; set; }
        public int? TerminalId { get; set; }
        public string ServerName { get; set; }
    }

    /// <summary>
    /// One ordered line as returned by the server, carrying pricing, tax and loyalty fields that
    /// the request never sends.
    /// </summary>
    public class DocketResponseItemsOrdered
    {
        public int ID { get; set; }
        public double CostPrice { get; set; }
        public string MenuItemName { get; set; }
        public object MenuItemId { get; set; }
        public int CourseFoodItemDetailId { get; set; }
        public string DepartmentName { get; set; }
        public int Quantity { get; set; }
        public double Amount { get; set; }
        public double UnitPrice { get; set; }
        public double DiscountAmount { get; set; }
        public double UnitListPrice { get; set; }
        public double TaxAmount { get; set; }
        public bool TaxExempt { get; set; }
        public object TaxPercentage { get; set; }
        public object PreparationInstructions { get; set; }
        public string Title { get; set; }
        public List<object> OrderMenuOptionDetail { get; set; }
        public List<object> ComboOrderDetails { get; set; }
        public object InventoryItemQBDetails { get; set; }
        public object ErangeProduct { get; set; }
        public object OrderLineItemTax { get; set; }
        public object TaxGroup { get; set; }
        public object Item { get; set; }
        public object ItemType { get; set; }
        public object RefundedOrderLineItemId { get; set; }
        public object RefundedOrderLineItemType { get; set; }
        public object DiscountedFloorPrice { get; set; }
        public object LoyaltyPoint { get; set; }
        public object TotalLoyaltyPoint { get; set; }
        /// <summary>
        /// Reuses the app's OrderDetailPreperation model rather than a response-specific type, so
        /// replies map straight onto it.
        /// </summary>
        public List<OrderDetailPreperation> OrderDetailPreperations { get; set; }
        public object PushedOrderDetailPreperationsByDocket { get; set; }
        public object OrderLineItemServiceCharge { get; set; }            
        public object ServiceCharge { get; set; }
        public object ServiceChargePercentage { get; set; }
        public int PreprationTime { get; set; }
        public object Status { get; set; }
    }

    public class DocketResponseOrder
    {
        public string Type { get; set; }
        public List<DocketResponseItemsOrdered> ItemsOrdered { get; set; }
        public int ID { get; set; }
        public object TableNumber { get; set; }
        public object TableName { get; set; }
        public string TerminalName { get; set; }
        public int? TerminalId { get; set; }
        public string ServerName { get; set; }
    }

    /// <summary>
    /// The saved docket itself; OrderDate is parsed from the JSON date text by Json.NET.
    /// </summary>
    public class DocketResponseRecord
    {
        public int Id { get; set; }
        public string DocketNumber { get; set; }
        public object PreparationInstructions { get; set; }
        public DocketResponsePrimaryOrder PrimaryOrder { get; set; }
        public int OrderId { get; set; }
        public DateTime OrderDate { get; set; }
        public string CustomerName { get; set; }
        public string TerminalName { get; set; }
        public string CourseName { get; set; }
        public object TableName { get; set; }
        public object Tablenumber { get; set; }
        public string ServerName { get; set; }
        public int PreprationTime { get; set; }
        public List<DocketResponseOrder> Orders { get; set; }
    }

    /// <summary>
    /// Top-level reply from Save; Record stays null when the JSON has no record field.
    /// </summary>
    public class DocketResponseRoot
    {
        public DocketResponseRecord Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }


}

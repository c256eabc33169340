/*
 * Defines the shapes that the one-way sync report endpoint's JSON is deserialized into. The
 * response is a paged envelope whose Record list holds one row per sold line item. The report view
 * model reads Status, Page and TotalPages from the envelope and appends Record to its grid.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace POSApp.ViewModels.Report
{
    public class YellowDogOneWaySyncResponseBody
    {
        public List<YellowDogOneWaySync> Record { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
        /// <summary>
        /// The view model treats only Status 1 as success; any other value leaves the grid
        /// unchanged and only hides the spinner.
        /// </summary>
        public int Status { get; set; }
        public string Message { get; set; }
    }
    /// <summary>
    /// One report row. Grid columns and the CSV export follow these property names and types.
    /// </summary>
    public class YellowDogOneWaySync
    {
        public long ItemNumber { get; set; }

        public string SKU { get; set; }

        public string ItemDescription { get; set; }

        public int QuantitySold { get; set; }

        public decimal UnitRetail { get; set; }

        public decimal UnitDiscount { get; set; }

        public string CheckClosed { get; set; }

        public long TransactionNumber { get; set; }

        public string LineNumber { get; set; }

        public string RevenueCenter { get; set; }

        public string Tender { get; set; }

        public string DiscountDescription { get; set; }

        public string RegisterName { get; set; }

        public long RegisterNumber { get; set; }

        public string BaseRetail { get; set; }

        public long EmployeeNumber { get; set; }

        public string EmployeeName { get; set; }

        public string ItemID { get; set; }

        public string StoreID { get; set; }
    }
}

/*
 * Shared static search and paging state: search text, an optional date range, page counters and
 * cached order lists, all reset together by setDefault.
 */
using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    public class SearchCustomerOrdersDetail
    {
        public static List<CustomerOrder> orderList { get; set; }
        public static List<CustomerOrder> ReOpendOrderList { get; set; }

        public static int totalPage = 0;
        /// <summary>
        /// Zero until setDefault first runs, which sets it to 100.
        /// </summary>
        public static int pageSize;
        public static int currentPage = 0;
        public static string searchString = string.Empty;
        public static System.DateTime? fromDate;
        public static System.DateTime? toDate;

        /// <summary>
        /// searchString is not cleared here, so the last search text outlives a reset unless a
        /// caller clears it separately.
        /// </summary>
        public static void setDefault()
        {
            totalPage = 0;
            pageSize = 100;
            currentPage = 0;
            fromDate = null;
            toDate = null;
            orderList = null;
            ReOpendOrderList = null;
        }
    }
}

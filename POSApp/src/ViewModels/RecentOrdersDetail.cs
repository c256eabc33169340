/*
 * Process-wide static paging state for order lists, so every caller shares one copy; setDefault
 * restores zero counters, a page size of 100 and empty lists.
 */
using POSApp.Data.DataModels;
using System.Collections.Generic;

namespace POSApp.ViewModels
{
    public class RecentOrdersDetail
    {
        public static List<CustomerOrder> orderList { get; set; }
        public static List<CustomerOrder> ReOpendOrderList { get; set; }

        public static int totalPage=0;
        /// <summary>
        /// Zero until setDefault first runs.
        /// </summary>
        public static int pageSize;
        public static int currentPage=0;

        public static void setDefault()
        {
            totalPage = 0;
            pageSize = 100;
            currentPage = 0;
            orderList = null;
            ReOpendOrderList = null;
        }
    }
}

using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// Membership history page. Paging fields come from the inherited base type, and Record holds
    /// only the current page.
    /// </summary>
    public class MembershipHistoryResponseBody : BaseResponseBodyWithPagingSupport
    {
        /// <summary>
        /// Contains membership orders and event payments.
        /// </summary>
        public Records Record { get; set; }
        public int Page { get; set; }
    }

    /// <summary>
    /// Orders and event payments are separate lists. They are not merged or sorted here, so a
    /// combined timeline has to be built by the caller.
    /// </summary>
    public class Records
    {
        /// <summary>
        /// Contains record of membership orders.
        /// </summary>
        public List<CustomerOrder> Orders { get; set; }
        /// <summary>
        /// Contains record of membership event payments.
        /// </summary>
        public List<EventPayment> EventPayments { get; set; }
    }
}

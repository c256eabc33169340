/*
 * Two paged replies for credit voucher orders. One has a Record listing CreditVoucherOrder rows,
 * and the one suffixed 1 lists CustomerOrder values from the Sales namespace.
 */
using POSApp.Data.DataModels.Sales;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Report
{
    public class CreditVoucherOrderResponseBody : BaseResponseBodyWithPagingSupport
    {
        public CreditVoucherOrderData Record { get; set; }
    }

    public class CreditVoucherOrderData
    {
        /// <summary>
        /// An ObservableCollection, so views bound to it see orders being added or removed.
        /// </summary>
        public ObservableCollection<CreditVoucherOrder> Orders { get; set; }
    }

    public class CreditVoucherOrderResponseBody1 : BaseResponseBodyWithPagingSupport
    {
        public CreditVoucherOrderData1 Record { get; set; }
    }

    public class CreditVoucherOrderData1
    {
        public ObservableCollection<CustomerOrder> Orders { get; set; }
    }
}

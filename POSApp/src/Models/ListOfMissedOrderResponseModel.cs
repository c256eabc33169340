/*
 * Paged missed-order response that inherits from BaseResponseBodyWithPagingSupport; Record.Orders
 * holds a bindable collection of CustomerOrder.
 */
using POSApp.Data.DataModels;
using System.Collections.ObjectModel;

namespace POSApp.Models
{
    public class ListOfMissedOrderResponseModel : BaseResponseBodyWithPagingSupport
    {
        public ListOfMissedOrderData Record { get; set; }
    }

    public class ListOfMissedOrderData
    {
        public ObservableCollection<CustomerOrder> Orders { get; set; }
    }
}

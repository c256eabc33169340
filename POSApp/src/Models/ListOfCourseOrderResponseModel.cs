using POSApp.Data.DataModels;
using System.Collections.ObjectModel;

namespace POSApp.Models
{
    /// <summary>
    /// One page of a course's orders, the orders themselves under Record.
    /// </summary>
    public class ListOfCourseOrderResponseModel : BaseResponseBodyWithPagingSupport
    {
        public ObservableCollection<CustomerOrder> Record { get; set; }

        public int Page { get; set; }

        public int PageSize { get; set; }
    }
}

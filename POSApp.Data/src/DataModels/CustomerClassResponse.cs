/*
 * Response body whose record is an observable list of class types.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels
{
    public class CustomerClassResponse : BaseResponseBody
    {
        public ObservableCollection<CustomerClassTypeModel> Record { get; set; }
    }
}

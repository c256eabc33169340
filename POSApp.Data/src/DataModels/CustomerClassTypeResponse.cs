/*
 * Response whose record holds three separate observable lists of class types, named for customer,
 * parent and available entries. Any list missing from the JSON stays null.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels
{
    public class CustomerClassTypeResponse : BaseResponseBody
    {
        public CustomerClassRecord Record { get; set; }
    }

    public class CustomerClassRecord
    {
        public ObservableCollection<CustomerClassTypeModel> CustomerClassTypeModels { get; set; }
        public ObservableCollection<CustomerClassTypeModel> ParentCustomerClassTypeModels { get; set; }
        public ObservableCollection<CustomerClassTypeModel> AvailalbeClassTypeModels { get; set; }
    }
}

/*
 * Plain data shapes for customer lists: a paged list answer whose Record holds Customer rows, a
 * customer form with its own customer collection and single-customer fields, and a light Customer
 * row with a selection flag.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// Paged customer response. Record is the collection itself, and the paging counts are longs,
    /// unlike CourseCustomerResponseBody.
    /// </summary>
    public class CustomerResponseBody
    {
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.CRM.Customer> Record { get; set; }

        public long TotalRecords { get; set; }
        public long PageSize { get; set; }
        public long Page { get; set; }
        public long TotalPages { get; set; }
        /// <summary>
        /// Status and Message are declared here directly, since this class does not derive from
        /// BaseResponseBody.
        /// </summary>
        public int Status { get; set; }

        public string Message { get; set; }

    }
    public class CustomerData
    {
        public System.Collections.ObjectModel.ObservableCollection<Customer> Customers { get; set; }
        /// <summary>
        /// CustomerId is an int? here, while Customer.CustomerId is a long?, so copying a
        /// Customer's id in needs a narrowing conversion.
        /// </summary>
        public int? CustomerId { get; set; }
        public long? GolferID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string Address { get; set; }
        public string Gender { get; set; }
        public CustomerCourseMemberShip CourseMemberShip { get; set; }
    }
    public class Customer
    {
        public long? CustomerId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        /// <summary>
        /// IsSelected is plain state without change notice, so a view bound to it is not told when
        /// code sets it.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}

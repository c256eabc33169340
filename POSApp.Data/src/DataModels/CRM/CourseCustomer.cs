/*
 * Holds a customer row that a list can mark as selected, plus a paged response whose record
 * carries a collection of group members. Only IsSelected raises PropertyChanged. The other
 * properties are plain auto-properties, so changing them does not notify listeners.
 */
using System.ComponentModel;

namespace POSApp.Data.DataModels.CRM
{
    public class CourseCustomer: INotifyPropertyChanged
    {

        #region Property Changed Define
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check makes raising with no subscribers a no-op.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Data Members
        private bool isSelected;
        #endregion

        public long CustomerId { get; set; }
        public long GolferId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        public string MobileNo { get; set; }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The value is stored before the event is raised, so handlers read the new value.
                // The event is raised even when the value did not change.
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    /// <summary>
    /// Paging counts sit beside an integer Status and a Message. The items themselves are nested
    /// under Record.Customers.
    /// </summary>
    public class CourseCustomerResponseBody
    {
        public CourseCustomerData Record { get; set; }

        public int TotalRecords { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
        public int Status { get; set; }

        public string Message { get; set; }

    }
    public class CourseCustomerData
    {
        /// <summary>
        /// Holds CustomersGroupMember items, not CourseCustomer. ObservableCollection raises its
        /// own events when items are added or removed.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CustomersGroupMember> Customers { get; set; }
    }
}

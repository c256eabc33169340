/*
 * Holds a response body whose record property carries a collection of customer groups.
 */
using POSApp.Data.DataModels.CRM;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.CRM
{
    public class ManageGroupResponseBody
    {
        public ObservableCollection<CustomersGroup> record { get; set; }
    }
}

/*
 * A plain record of a nullable Id and one customer name; no setter raises notifications.
 */
using System.ComponentModel;

namespace POSApp.Views.CRM
{
    public class MergeCustomers : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int? Id { get; set; }
        public string CustomerName1 { get; set; }

    }
}

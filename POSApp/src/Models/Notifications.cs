/*
 * A named, bindable collection of Notification items that adds no members.
 */
using System.Collections.ObjectModel;

namespace POSApp.Models
{
    public class Notifications : ObservableCollection<Notification>
    {

    }
}

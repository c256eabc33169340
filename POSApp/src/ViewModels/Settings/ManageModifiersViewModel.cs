/*
 * Response shapes for modifier calls: each carries a Status flag and a Message, with Record
 * holding a single MenuOption in the first and a collection in the second.
 */
using System.Collections.ObjectModel;
using POSApp.Data.DataModels;

namespace POSApp.ViewModels.Settings
{
    public class ModifiersListResponseBody
    {
        public bool Status { get; set; }
        public string Message { get; set; }

        public MenuOption Record { get; set; }
    }

    public class ModifiersResponseBody
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public ObservableCollection<MenuOption> Record { get; set; }
    }
}

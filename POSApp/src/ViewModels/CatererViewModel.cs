using POSApp.Data.DataModels;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The caterer panel of the order: the event's guests in their groups, each guest with the
    /// menu chosen for it.
    /// </summary>
    public class CatererViewModel : ViewModelBase
    {
        private GuestAction action;
        public GuestAction Action
        {
            get { return action; }
            set
            {
                action = value;
                RaisePropertyChanged("Action");
            }
        }

        public ObservableCollection<ObservableCollection<GuestInformation>> Guests { get; set; } = new ObservableCollection<ObservableCollection<GuestInformation>>();
    }
}

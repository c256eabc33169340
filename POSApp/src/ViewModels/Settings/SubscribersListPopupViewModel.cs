/*
 * Holds the event whose subscribers are shown, along with a bindable copy of its customer list.
 */
using System.Collections.ObjectModel;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The customers who signed up for an online event.
    /// </summary>
    public class SubscribersListPopupViewModel : ViewModelBase
    {
        public CourseEvent SubscribeEvent { get; private set; }

        public ObservableCollection<GF_Customer> Subscribers { get; private set; }

        public SubscribersListPopupViewModel(CourseEvent subscribeEvent)
        {
            SubscribeEvent = subscribeEvent;
            // A null event or null Customers list gives an empty collection; the elements are
            // copied once, so later additions to the event's list are not reflected.
            Subscribers = new ObservableCollection<GF_Customer>(subscribeEvent?.Customers ?? new System.Collections.Generic.List<GF_Customer>());
        }
    }
}

using POSApp.Data.DataModels.EventManager;
using System.ComponentModel.Composition;
using System.Linq;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Backs the activity league check-in popup of the reservations sheet.
    /// </summary>
    [Export(typeof(ActivityLeagueCheckinPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ActivityLeagueCheckinPopupViewModel : LeagueCheckinPopupViewModelBase
    {
        public ActivityLeagueCheckinPopupViewModel()
        {
        }

        public ActivityLeagueCheckinPopupViewModel(BanquetEvent eventobj) : base(eventobj)
        {
        }

        /// <summary>
        /// A golfer ticked on the roster, by full name, goes to the register as a rain check or a
        /// quick check-in.
        /// </summary>
        public void Checkin(string fullName)
        {
            var customer = GetCustomer(Roster.First(x => x.FullName == fullName));
            if (IsPrintRainCheck)
            {
                ApplicationData.Instance.OrderViewModel.ActivityLeaguePrintRainCheckinPayment(this, customer, null, EventAggregator, false);
            }
            else
            {
                ApplicationData.Instance.OrderViewModel.ActivityLeagueQuickCheckinPayment(this, customer, null, EventAggregator, false);
            }
            RaiseAfterEdit();
        }
    }
}

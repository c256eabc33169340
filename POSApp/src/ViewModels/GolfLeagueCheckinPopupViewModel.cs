using POSApp.Data.DataModels.EventManager;
using POSApp.DialogWindows.SpecialEvent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Backs the golf league check-in popup of the tee sheet.
    /// </summary>
    [Export(typeof(GolfLeagueCheckinPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GolfLeagueCheckinPopupViewModel : LeagueCheckinPopupViewModelBase
    {
        public GolfLeagueCheckinPopupViewModel()
        {
        }

        public GolfLeagueCheckinPopupViewModel(BanquetEvent eventobj) : base(eventobj)
        {
        }

        /// <summary>
        /// A golfer ticked on the roster: a rain check goes to the register as one, otherwise the
        /// check-in options open for the golfer.
        /// </summary>
        public void Checkin(GF_Customer golfer)
        {
            if (IsPrintRainCheck)
            {
                ApplicationData.Instance.OrderViewModel.GolfLeaguePrintRainCheckinPayment(this, GetCustomer(golfer), null, EventAggregator, false);
            }
            else
            {
                var checkinOptionWindow = new GolfLeagueCheckinOptionWindow(new List<object> { golfer });
                checkinOptionWindow.viewModel.Customer = GetCustomer(golfer);
                checkinOptionWindow.viewModel.EventAggregator = EventAggregator;
                checkinOptionWindow.Owner = Application.Current.MainWindow;
                checkinOptionWindow.ShowDialog();
            }
            RaiseAfterEdit();
        }
    }
}

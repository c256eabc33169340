/*
 * Hands opening the add-booking window to the shared static loader, passing this view model's tee
 * view model, event aggregator and a callback that clears IsBusy.
 */
using System;
using System.Threading.Tasks;

namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel
    {
        private Task LoadAddBookingWindow(int holeGroup, DateTime startTime, DateTime endTime)
        {
            return AddEditTeeBookingPopupViewModel.LoadAddBookingWindow(reserveTeeViewModelObj, EventAggregator, () => IsBusy = false, holeGroup, startTime, endTime);
        }
    }
}

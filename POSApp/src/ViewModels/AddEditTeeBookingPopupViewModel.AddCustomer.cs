/*
 * Opens a dialog for adding a customer to a tee-booking player, copies the saved customer details
 * back onto that player, and then refreshes the player's price. Adding a booking is passed
 * straight to the check-in routine.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Win32;
using POSApp.Views;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace POSApp.ViewModels
{
    public partial class AddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private async void OpenAddCustomerPopupHandler(PlayerDetail player)
        {
            // A player already linked to a customer gets a blank PlayerDetail in the dialog, so
            // the dialog starts empty instead of showing that customer.
            var viewModel = new POSApp.DialogWindows.Customers.TeeBookingAddCustomerPopup(player.CustomerId.HasValue ? new PlayerDetail() : player, EventAggregator);

            // Player fields change only on a true result. False or null leaves the player
            // untouched.
            if (viewModel.ShowDialog() == true)
            {
                player.CustomerId = viewModel.viewModel.CustomerId;
                player.Search = viewModel.viewModel.Customer.LastName;
                player.LastName = viewModel.viewModel.Customer.LastName;
                player.FirstName = viewModel.viewModel.Customer.FirstName;
                player.MobileNum = viewModel.viewModel.Customer.MobileNo;
                player.EmalAddress = viewModel.viewModel.Customer.Email;
                // Member number is empty unless the membership save succeeded, and null when
                // CourseMembership is null.
                player.MemberNum = viewModel.viewModel.IsMemberSaveSuccess ? viewModel.viewModel.CourseMembership?.MembershipId : string.Empty;
                // Runs after every field is copied, so pricing sees the new customer details.
                await GetCustomerPrice(player, false, false);
            }
        }

        private void AddTeeBooking(object bookingConfiguration)
        {
            AddTeeBookingCheckin2(bookingConfiguration);
        }
    }
}

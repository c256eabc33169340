/*
 * Player-level handlers for the tee booking popup view model. They set the booking's times from a
 * chosen tee slot, clear or remove players in PlayerList, keep only one price plan dialog open at
 * a time, and fill a player from customer dialogs. Each path that changes a player's customer or
 * plan then reprices, through GetCustomerPrice or UpdateTotalAmount. PlayerList is the shared
 * state: the player with GId 1 is cleared instead of removed, and after a removal the GIds are
 * renumbered so they run from 1 with no gaps.
 */
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using MTLIB;
using POSApp.Data.DataModels;
using POSApp.DialogWindows.Customers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class StarterAddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Copies the slot's start time, formatted as invariant "HH:mm", and derives the end time
        /// by adding Interval. Turn times are also set, but only for a new 18-hole booking when the
        /// BlockTurnTimes setting is on. Example: start 08:00, Interval 10 and turn time 120 give
        /// an end of 08:10, a turn start of 10:00 and a turn end of 10:10.
        /// </summary>
        private void SetTeeBookingSlot(StarterAddEditTeeBookingPopupViewModel teeBookingSlot)
        {
            var defaultBlockTurnTime = string.IsNullOrEmpty(ApplicationData.Instance.Settings?.DefaultBlockTurnTime) ? "120" : ApplicationData.Instance.Settings?.DefaultBlockTurnTime;

            if (teeBookingSlot.NumOfHolesChecked == 18 && Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && !this.IsEdit)
            {
                StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                EndTime = Convert.ToDateTime(StartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
                TeeTurnStartTime = Convert.ToDateTime(StartTime).AddMinutes(Convert.ToInt32(defaultBlockTurnTime)).ToString("HH:mm", CultureInfo.InvariantCulture);
                TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
            }
            else
            {
                StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                EndTime = Convert.ToDateTime(StartTime).AddMinutes(this.Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
            }

            // Each player's price is fetched on its own background task, and none of these tasks
            // is awaited. Prices therefore arrive after this method returns. ToList iterates over
            // a snapshot of PlayerList.
            PlayerList.ToList().ForEach((PlayerDetail p) =>
            {
                Task.Factory.StartNew(async () =>
                {
                    await GetCustomerPrice(p, false, true);
                });
            });
        }

        /// <summary>
        /// Acts only on a PlayerDetail that is currently in PlayerList. The first player keeps its
        /// slot but is cleared, and any other player is removed. In both cases the booking is then
        /// marked dirty and the total is recalculated.
        /// </summary>
        public void RemoveItem(object item)
        {
            PlayerDetail castItem = item as PlayerDetail;

            if (PlayerList.IndexOf(castItem) >= 0)
            {
                // The first slot keeps its row. Its customer fields are cleared, and its plans are
                // reset to fresh copies of DefaultPricePlans. If DefaultPricePlans is null, the
                // selected plan becomes null and the plan list stays empty.
                if (castItem.GId == 1)
                {
                    castItem.CustomerId = null;
                    castItem.EmalAddress = null;
                    castItem.FirstName = null;
                    castItem.LastName = null;
                    castItem.MobileNum = null;
                    castItem.Search = null;
                    castItem.MemberNum = null;
                    castItem.CartNumber = null;
                    castItem.SelectPricePlan = this.DefaultPricePlans?.FirstOrDefault();

                    castItem.CustomerPricingPlans = new ObservableCollection<PriceInfo>();
                    this.DefaultPricePlans?.ForEach(i =>
                    {
                        castItem.CustomerPricingPlans.Add(new PriceInfo
                        {
                            RuleId = i.RuleId,
                            RuleType = i.RuleType,
                            ClassName = i.ClassName,
                            Price = i.Price,
                        });
                    });
                }
                else
                {
                    PlayerList.Remove(castItem);
                    // Renumbers the remaining players so their GIds start at 1. Example: removing
                    // GId 2 from players 1, 2 and 3 leaves GIds 1 and 2.
                    for (int i = 1; i <= PlayerList.Count; i++)
                    {
                        PlayerList[i - 1].GId = i;
                    }
                    // The number of visible serial-number slots is the golfer limit. The error
                    // stays shown while there are still more players than that limit.
                    int playerVisibilityCount = PlrSerialNumLst.Where(p => p.Visibility == "Visible").Count();
                    if (playerVisibilityCount < PlayerList.Count)
                    {
                        this.ErrorMessage = $"You can't book more than {playerVisibilityCount} golfers.";
                        this.ShowErrorMessage = true;
                    }
                    else
                    {
                        this.ErrorMessage = string.Empty;
                        this.ShowErrorMessage = false;
                    }
                    SetValidationBrush(PlayerList);
                }
                isDirty = true;
                UpdateTotalAmount();
            }
        }

        /// <summary>
        /// Closes and unchecks whichever player's price plan dialog is open before opening this
        /// player's dialog, so only one is open at a time.
        /// </summary>
        private void PricePlanOpenHandler(PlayerDetail player)
        {
            if (player == null)
            {
                return;
            }

            var openedPricePlan = PlayerList.FirstOrDefault(x => x.IsPricePlanDialogOpen);
            if (openedPricePlan != null)
            {
                openedPricePlan.IsPricePlanDialogOpen = false;
                openedPricePlan.IsChecked = false;
            }

            player.IsPricePlanDialogOpen = true;
        }

        /// <summary>
        /// Closes the dialog and recalculates the total only when the player has plans. With no
        /// plans, the dialog stays open and the total is unchanged.
        /// </summary>
        private void PlanSelectionChangedHandler(PlayerDetail player)
        {
            if (player == null)
            {
                return;
            }

            if (player.CustomerPricingPlans != null && player.CustomerPricingPlans.Count > 0)
            {
                player.IsPricePlanDialogOpen = false;
                player.IsChecked = false;
                UpdateTotalAmount();
            }
        }

        /// <summary>
        /// A result is read only when ShowDialog returns false, and a customer counts as created
        /// when its CustomerId is above 0. Errors from the dialog or from pricing are reported
        /// through HandleExceptionErrorMessage. Because the method is async void, callers cannot
        /// await it.
        /// </summary>
        private async void AddCustomerTee(PlayerDetail player)
        {
            try
            {
                var addCustomer = new AddCustomerPopUp(EventAggregator, false);
                addCustomer.viewModel.ModalTitle = "ADD CUSTOMER";
                addCustomer.Owner = Application.Current.MainWindow;
                if (addCustomer.ShowDialog() == false)
                {
                    if (addCustomer.viewModel.CustomerId > 0)
                    {
                        CustomerData cd = new CustomerData();
                        cd.LastName = addCustomer.viewModel.Customer.LastName;
                        cd.FirstName = addCustomer.viewModel.Customer.FirstName;
                        cd.Email = addCustomer.viewModel.Customer.Email;
                        cd.MobileNo = addCustomer.viewModel.Customer.MobileNo;
                        cd.GolferID = 0;
                        cd.CustomerId = (int)addCustomer.viewModel.CustomerId;
                        cd.CourseMemberShip = addCustomer.viewModel.CourseMemberShip;
                        if (player != null)
                        {
                            // The new customer is assigned to the player that was passed in,
                            // the one whose prices are fetched next.
                            player.SelectedCustomer = cd;
                        }
                        await GetCustomerPrice(player, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// A player without a customer is edited directly in the dialog. A player who already has
        /// one gets a blank PlayerDetail instead, so the dialog does not change it. Results are
        /// copied back only when the dialog returns true.
        /// </summary>
        private async void OpenAddCustomerPopupHandler(PlayerDetail player)
        {
            var newTeeBookingPopupViewModel = player.CustomerId == null ? player : new PlayerDetail();

            TeeBookingAddCustomerPopup teebooking = new TeeBookingAddCustomerPopup(newTeeBookingPopupViewModel, EventAggregator);

            if (teebooking.ShowDialog() == true)
            {
                player.CustomerId = teebooking.viewModel.CustomerId;
                player.Search = teebooking.viewModel.Customer.LastName;
                player.LastName = teebooking.viewModel.Customer.LastName;
                player.FirstName = teebooking.viewModel.Customer.FirstName;
                player.MobileNum = teebooking.viewModel.Customer.MobileNo;
                player.EmalAddress = teebooking.viewModel.Customer.Email;
                // The membership ID is stored only when the dialog saved the membership. Otherwise
                // MemberNum is an empty string.
                player.MemberNum = teebooking.viewModel.IsMemberSaveSuccess ? teebooking.viewModel.CourseMembership?.MembershipId : string.Empty;
                await GetCustomerPrice(player, false, false);
            }
        }

        /// <summary>
        /// Passes the configuration straight to AddTeeBookingCheckin2.
        /// </summary>
        private void AddTeeBooking(object bookingConfiguration)
        {
            AddTeeBookingCheckin2(bookingConfiguration);
        }

        public List<string> MembershipsIds { get; set; }
        public List<string> CustomerIds { get; set; }
    }
}

/*
 * Sets the times and tee-sheet resources for a booking from a chosen slot, and manages the player
 * rows of the multi-player booking popup. Player rows can be cleared or removed, have a price plan
 * picked, or get a new or looked-up customer, and each change ends in repricing or a new total.
 * The slot methods read NumOfHolesChecked from the slot passed in, and the BlockTurnTimes setting
 * together with IsEdit. For a new 18-hole booking with turn blocking they also fill in a turn
 * resource and a turn time window. PlayerList is shared by all handlers: its GId 1 row stays in
 * place and the other rows are renumbered after a removal.
 */
using Microsoft.Web.WebView2.Wpf;
using MTLIB;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Customers;
using POSApp.Views;
using Rh.DateRange.Picker;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;


namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Fills SelectedExsitingTeesheetHoleGroup, the resource the group starts on. When turn
        /// times are blocked it also fills SelectedTeesTurnHoleGroup. It reads hole count from the
        /// argument but the chosen group from this instance's SelectedTeeBookingHoleGroup.
        /// </summary>
        private void SetTeeBookingGroupSlot(AddMultiPlayerTeeBookingPopupViewModel teeBookingSlot)
        {
            // Only 18-hole bookings can get a turn resource; every other hole count falls through
            // to the plain group mapping at the bottom.
            if (teeBookingSlot.NumOfHolesChecked == 18)
            {
                // A null Settings or null setting converts to false, and edit mode also skips turn
                // blocking, so both fall through to the plain mapping.
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && !IsEdit)
                {
                    // Matches the chosen group case-insensitively against the configured
                    // implementation names and maps it to a fixed key. If nothing matches, the key
                    // stays null, the switch does nothing and neither selection is changed below.
                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                    {
                        string TeesTurn = null;
                        string BookingTeeHoleGroup = null;
                        if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.BackImplementation.ToLower())
                        {
                            BookingTeeHoleGroup = "Back";
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.FrontImplementation.ToLower())
                        {
                            BookingTeeHoleGroup = "Front";
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.MiddleImplementation.ToLower())
                        {
                            BookingTeeHoleGroup = "Middle";
                        }

                        // Each fixed key is passed to RotateTee, and the key it returns is then
                        // translated by the lookup below.
                        switch (BookingTeeHoleGroup)
                        {
                            case "Front":
                                TeesTurn = RotateTee("Front");
                                break;
                            case "Back":
                                TeesTurn = RotateTee("Back");
                                break;                          
                            case "Middle":
                                TeesTurn = RotateTee("Middle");
                                break;
                        }

                        // Translates the rotated key into its configured value by scanning the
                        // dictionary. A key that is not present leaves TeesTurn unchanged instead
                        // of throwing.
                        foreach (KeyValuePair<string, string> keyValue in ApplicationData.Instance.TeeSheetResource)
                        {
                            if (keyValue.Key == TeesTurn)
                            {
                                TeesTurn = keyValue.Value;
                                break;
                            }
                        }

                        if (BookingTeeHoleGroup == "Back")
                        {                           
                            // Contains does a substring match and the first hit wins; when no
                            // resource contains the text, the property is set to null.
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(TeesTurn));
                        }
                        else if (BookingTeeHoleGroup == "Front")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(TeesTurn));
                           
                        }
                        else if (BookingTeeHoleGroup == "Middle")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(TeesTurn));
                        }
                    }
                    else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
                    {
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                    }
                    else
                    {
                        // In any other mode a fixed pairing is used, compared with literal group
                        // names: back turns to front, front turns to back, middle turns to front.
                        if (SelectedTeeBookingHoleGroup.ToLower() == "back")
                        {                            
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == "front")
                        {
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == "middle")
                        {                            
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        }
                    }
                }
                else
                {
                    // Without turn blocking, HoleGroup is set to front 1, back 2, middle 3, and
                    // only the start resource is chosen. The turn-blocking branches above leave
                    // HoleGroup untouched.
                    if (SelectedTeeBookingHoleGroup.ToLower() == "back")
                    {
                        HoleGroup = 2;
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                    }
                    else if (SelectedTeeBookingHoleGroup.ToLower() == "front")
                    {
                        HoleGroup = 1;
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                    }
                    else if (SelectedTeeBookingHoleGroup.ToLower() == "middle")
                    {
                        HoleGroup = 3;
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                    }
                }
            }
            else
            {
                // Same mapping as the no-blocking case, for any hole count other than 18.
                if (SelectedTeeBookingHoleGroup.ToLower() == "back")
                {
                    HoleGroup = 2;
                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                }
                else if (SelectedTeeBookingHoleGroup.ToLower() == "front")
                {
                    HoleGroup = 1;
                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                }
                else if (SelectedTeeBookingHoleGroup.ToLower() == "middle")
                {
                    HoleGroup = 3;
                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                }
            }
        }
        /// <summary>
        /// Derives the booking's time strings from the slot, then reprices every player in the
        /// background.
        /// </summary>
        private void SetTeeBookingSlot(AddMultiPlayerTeeBookingPopupViewModel teeBookingSlot)
        {
            // Falls back to 120 minutes when the setting is empty or Settings is null.
            string DefaultTeeTurnTime = string.IsNullOrEmpty(ApplicationData.Instance.Settings?.DefaultBlockTurnTime) ? "120" : ApplicationData.Instance.Settings?.DefaultBlockTurnTime;

            if (teeBookingSlot.NumOfHolesChecked == 18)
            {
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && !IsEdit)
                {
                    // Times are kept as "HH:mm" strings and parsed again for each step. With start
                    // 07:30, Interval 10 and a turn time of 120, EndTime is 07:40,
                    // TeeTurnStartTime 09:30 and TeeTurnEndTime 09:40. Only the time is kept, so
                    // 23:00 plus 120 minutes formats as 01:00.
                    StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                    EndTime = Convert.ToDateTime(StartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
                    TeeTurnStartTime = Convert.ToDateTime(StartTime).AddMinutes(Convert.ToInt32(DefaultTeeTurnTime)).ToString("HH:mm", CultureInfo.InvariantCulture);
                    TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
                }
                else
                {
                    // Without turn blocking, the turn times are left as they were.
                    StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                    EndTime = Convert.ToDateTime(StartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
                }
            }
            else
            {
                StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                EndTime = Convert.ToDateTime(StartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
            }            

            // Prices are fetched on a snapshot of the list, one started task per player, and none
            // of them is awaited. The method returns before prices arrive, and the requests may
            // finish in any order.
            PlayerList.ToList().ForEach(p => System.Threading.Tasks.Task.Factory.StartNew(async () =>
            {
                await GetCustomerPrice(p, false, true);
            }));
        }
        /// <summary>
        /// Remove PlayerId from List
        /// </summary>
        public void RemoveItem(object item)
        {
            // An argument that is not a row of PlayerList is ignored, so nothing changes.
            var itemObject = item as PlayerDetail;
            if (PlayerList.IndexOf(itemObject) >= 0)
            {
                // The first row is never removed. Its customer fields are cleared and it is reset
                // to the default plan, with new PriceInfo copies so later edits to the row leave
                // DefaultPricePlans alone.
                if (itemObject.GId == 1)
                {
                    itemObject.CustomerId = null;
                    itemObject.EmalAddress = null;
                    itemObject.FirstName = null;
                    itemObject.LastName = null;
                    itemObject.MobileNum = null;
                    itemObject.Search = null;
                    itemObject.MemberNum = null;
                    itemObject.CartNumber = null;
                    itemObject.SelectPricePlan = DefaultPricePlans?.FirstOrDefault();
                    itemObject.CustomerPricingPlans = new ObservableCollection<PriceInfo>();
                    DefaultPricePlans?.ForEach(i => itemObject.CustomerPricingPlans.Add(new PriceInfo
                    {
                        RuleId = i.RuleId,
                        RuleType = i.RuleType,
                        ClassName = i.ClassName,
                        Price = i.Price
                    }));
                }
                else
                {
                    // After removal, GIds are renumbered 1..Count in list order. Removing GId 2
                    // from rows 1,2,3 leaves the old rows 1 and 3 numbered 1 and 2.
                    PlayerList.Remove(itemObject);
                    for (int i = 1; i <= PlayerList.Count; i++)
                    {
                        PlayerList[i - 1].GId = i;
                    }

                    SetValidationBrush(PlayerList);
                }

                // The removed object keeps its old GId, so this is true only when the first row
                // was cleared, and only then is the list refreshed.
                if (itemObject.GId == 1)
                {
                    RefreshPlayerList(false, false);
                }

                // Both clearing and removal mark the popup dirty and recompute the total.
                isDirty = true;
                UpdateTotalAmount();
            }
        }
        /// <summary>
        /// Opens the price plan selector for one row. The first row found open is closed and
        /// unchecked first, and then each plan's IsPunchCardRate flag is set from whether it has a
        /// PunchCardRateId.
        /// </summary>
        private void PricePlanOpenHandler(PlayerDetail player)
        {
            if (player == null)
            {
                return;
            }
            //Clear previously opened price plan
            var enabledItem = PlayerList.FirstOrDefault(x => x.IsPricePlanDialogOpen);
            if (enabledItem != null)
            {
                enabledItem.IsPricePlanDialogOpen = false;
                enabledItem.IsChecked = false;
            }
            player.IsPricePlanDialogOpen = true;
            foreach (var customerPricingPlan in player.CustomerPricingPlans)
            {
                if (customerPricingPlan.PunchCardRateId == null)
                {
                    customerPricingPlan.IsPunchCardRate = false;
                }
                else
                {
                    customerPricingPlan.IsPunchCardRate = true;
                }
            }
        }
        /// <summary>
        /// Closes the selector and updates the total only when the row has plans; otherwise the
        /// selector stays open.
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
        /// Opens the add-customer dialog modally over the main window. A saved customer shows up as
        /// a false dialog result with CustomerId above zero; that customer is copied into a
        /// CustomerData with GolferID 0.
        /// </summary>
        private async void AddCustomerTee(PlayerDetail player)
        {
            try
            {
                var customerPopup = new AddCustomerPopUp(EventAggregator, false)
                {
                    viewModel =
                    {
                        ModalTitle = "ADD CUSTOMER"
                    }
                };
                customerPopup.Owner = Application.Current.MainWindow;
                var dialogResult = customerPopup.ShowDialog();
                if (dialogResult == false && customerPopup.viewModel.CustomerId > 0)
                {
                    var saveCustomerPostData = new CustomerData()
                    {
                        LastName = customerPopup.viewModel.Customer.LastName,
                        FirstName = customerPopup.viewModel.Customer.FirstName,
                        Email = customerPopup.viewModel.Customer.Email,
                        MobileNo = customerPopup.viewModel.Customer.MobileNo,
                        GolferID = 0,
                        CustomerId = (int)customerPopup.viewModel.CustomerId,
                        CourseMemberShip = customerPopup.viewModel.CourseMemberShip
                    };

                    // The new customer goes onto the player passed in. That player is then
                    // repriced, or the whole list is refreshed when it is the first player.
                    if (player != null)
                    {
                        player.SelectedCustomer = saveCustomerPostData;
                    }

                    if (player.GId == 1)
                    {
                        RefreshPlayerList(true, IsEdit);
                    }
                    else
                    {
                        await GetCustomerPrice(player, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // This method is async void, so any exception from the dialog, from building the
                // data, or from the awaited repricing is handled here rather than passed on to the
                // caller.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// When the row already has a customer, the popup gets a new blank PlayerDetail instead of
        /// the row itself. The row is updated only after the dialog confirms.
        /// </summary>
        private async void OpenAddCustomerPopupHandler(PlayerDetail player)
        {
            var addCustomerPopup =
                    new TeeBookingAddCustomerPopup(player.CustomerId != null ? new PlayerDetail() : player,
                        EventAggregator);
            // A null dialog result counts the same as cancel.
            if (addCustomerPopup.ShowDialog().GetValueOrDefault())
            {
                player.CustomerId = addCustomerPopup.viewModel.CustomerId;
                player.Search = addCustomerPopup.viewModel.Customer.LastName;
                player.LastName = addCustomerPopup.viewModel.Customer.LastName;
                player.FirstName = addCustomerPopup.viewModel.Customer.FirstName;
                player.MobileNum = addCustomerPopup.viewModel.Customer.MobileNo;
                player.EmalAddress = addCustomerPopup.viewModel.Customer.Email;
                // Search is set to the last name, and MemberNum is filled only when the membership
                // save succeeded; otherwise it becomes an empty string.
                player.MemberNum = addCustomerPopup.viewModel.IsMemberSaveSuccess ? addCustomerPopup.viewModel.CourseMembership?.MembershipId : string.Empty;

                // Reprices only this row once the customer fields are in place.
                await GetCustomerPrice(player, false, false);
            }
        }
        /// <summary>
        /// Passes the booking configuration on unchanged to AddTeeBookingCheckin2.
        /// </summary>
        private void AddTeeBooking(object bookingConfiguration)
        {
            AddTeeBookingCheckin2(bookingConfiguration);
        }
    }
}

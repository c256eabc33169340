/*
 * Places a tee booking on a chosen tee sheet slot and manages the golfer rows of the add/edit
 * popup. SetTeeBookingGroupSlot picks the hole group the booking starts on. For new 18-hole
 * bookings with block turn times on, it also picks the group the players turn onto.
 * SetTeeBookingSlot fills the start, end and turn times from the slot, restarts pricing for every
 * player and reruns the shotgun slot check when the times moved. The player handlers clear or
 * remove rows, open the price plan and customer dialogs, and pass new customers back through
 * GetCustomerPrice or RefreshPlayerList. Removing a player or picking a plan recalculates the
 * total through UpdateTotalAmount.
 */
#region Namespace
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using MvvmValidation;
using POSApp.Data;
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
#endregion
namespace POSApp.ViewModels
{
    public partial class TeeBookingAddEditPopupViewModel : AddEditTeeBookingPopupViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Chooses HoleGroup and the starting tee sheet resource, and for new 18-hole bookings with
        /// block turn times on, the resource the group turns onto. Each configured branch returns
        /// early. Everything else falls through to the tail at the end, which sets only the
        /// starting group and leaves SelectedTeesTurnHoleGroup as it was.
        /// </summary>
        private void SetTeeBookingGroupSlot(TeeBookingAddEditPopupViewModel teeBookingSlot)
        {
            // Only 18-hole bookings can get a turn resource; other hole counts go straight to the
            // tail.
            if (teeBookingSlot.NumOfHolesChecked == 18)
            {
                // Convert.ToBoolean gives false for a null value, so a missing Settings object or
                // BlockTurnTimes value skips turn handling. In edit mode this method never touches
                // SelectedTeesTurnHoleGroup.
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && !IsEdit)
                {
                    if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
                    {
                        string nextTeeSheetName = null;
                        string implementationType = null;
                        // Both sides are lowered before comparing, so the match ignores case. Back
                        // is tested first, then Front, then Middle, and the first match wins. A
                        // group matching none of them leaves implementationType null, so no switch
                        // case or branch below runs and the tail handles it.
                        if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.BackImplementation.ToLower())
                        {
                            implementationType = "Back";
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.FrontImplementation.ToLower())
                        {
                            implementationType = "Front";
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.MiddleImplementation.ToLower())
                        {
                            implementationType = "Middle";
                        }

                        // Each case passes its own type name to RotateTee, whose result names the
                        // tee the group rotates to.
                        switch (implementationType)
                        {
                            case "Front":
                                {
                                    nextTeeSheetName = RotateTee("Front");
                                    break;
                                }
                            case "Back":
                                {
                                    nextTeeSheetName = RotateTee("Back");
                                    break;
                                }
                            case "Middle":
                                {
                                    nextTeeSheetName = RotateTee("Middle");
                                    break;
                                }
                        }
                        // The rotated name is translated through TeeSheetResource by exact key.
                        // When no key matches, the RotateTee result is used unchanged.
                        foreach (KeyValuePair<string, string> kv in ApplicationData.Instance.TeeSheetResource)
                        {
                            if (kv.Key == nextTeeSheetName)
                            {
                                 nextTeeSheetName = kv.Value;
                                break;
                            }
                        }
                        // For a Back booking, the start resource is the first list entry
                        // containing the BackImplementation text, and the turn resource is the
                        // first entry containing the mapped name. Contains is case-sensitive,
                        // unlike the ToLower match above. FirstOrDefault gives null when no entry
                        // contains the text.
                        if (implementationType == "Back")
                        {
                            HoleGroup = (int)HolesGroupEnum.BACK;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(nextTeeSheetName));
                            return;
                        }
                        else if (implementationType == "Front")
                        {
                            HoleGroup = (int)HolesGroupEnum.FRONT;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(nextTeeSheetName));
                            return;
                        }
                        else if (implementationType == "Middle")
                        {
                            HoleGroup = (int)HolesGroupEnum.MIDDLE;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(nextTeeSheetName));
                            return;
                        }
                    }
                    else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
                    {
                        HoleGroup = (int)HolesGroupEnum.FRONT;
                        SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                        return;
                    }
                    else
                    {
                        // Any other implementation value uses fixed pairs: Back turns to Front,
                        // Front turns to Back, and Middle turns to Front.
                        if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.BackImplementation.ToLower())
                        {
                            HoleGroup = (int)HolesGroupEnum.BACK;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            return;
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.FrontImplementation.ToLower())
                        {
                            HoleGroup = (int)HolesGroupEnum.FRONT;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                            return;
                        }
                        else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.MiddleImplementation.ToLower())
                        {
                            HoleGroup = (int)HolesGroupEnum.MIDDLE;
                            SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                            SelectedTeesTurnHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                            return;
                        }
                    }
                }
            }

            // Handles 9-hole bookings, block turn times off, edit mode and unmatched groups. If
            // none of the three names match, HoleGroup and SelectedExsitingTeesheetHoleGroup keep
            // their previous values.
            if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.BackImplementation.ToLower())
            {
                HoleGroup = (int)HolesGroupEnum.BACK;
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
            }
            else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.FrontImplementation.ToLower())
            {
                HoleGroup = (int)HolesGroupEnum.FRONT;
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
            }
            else if (SelectedTeeBookingHoleGroup.ToLower() == ApplicationData.Instance.Settings.MiddleImplementation.ToLower())
            {
                HoleGroup = (int)HolesGroupEnum.MIDDLE;
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
            }
        }

        /// <summary>
        /// Copies the slot's start into StartTime and sets EndTime one Interval later. New 18-hole
        /// block-turn bookings also get turn times. It then reprices every player, moves the
        /// lottery time restriction and time picker, and rechecks shotgun slots only when the start
        /// or end actually changed.
        /// </summary>
        private void SetTeeBookingSlot(TeeBookingAddEditPopupViewModel teeBookingSlot)
        {
            string convertedTime;
            // Times are kept as "HH:mm" strings in invariant culture. Convert.ToDateTime on such a
            // string gives today's date at that time, so adding minutes past midnight wraps in the
            // formatted result: 23:55 plus 10 gives "00:05".
            convertedTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            DateTime newStartTime = Convert.ToDateTime(convertedTime);
            newStartTime = newStartTime.AddMinutes(Interval);
            string newEndTime = newStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            // Computed before StartTime and EndTime are overwritten below. Placed after those
            // assignments it would always be false, and the shotgun check at the end would never
            // run.
            bool StartEndTimeChanged = StartTime != convertedTime || EndTime != newEndTime;
            // Falls back to 120 minutes when the setting is null or empty. A value that is not a
            // whole number makes Convert.ToInt32 below throw.
            string blockTurnTime = string.IsNullOrEmpty(ApplicationData.Instance.Settings?.DefaultBlockTurnTime) ? "120" : ApplicationData.Instance.Settings?.DefaultBlockTurnTime;
            if (teeBookingSlot.NumOfHolesChecked == 18)
            {
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && !IsEdit)
                {
                    // Example with Interval 10, blockTurnTime 120 and a 09:00 slot: StartTime
                    // 09:00, EndTime 09:10, TeeTurnStartTime 11:00, TeeTurnEndTime 11:10. The turn
                    // is counted from StartTime, not from EndTime.
                    StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                    DateTime oldStartTime = Convert.ToDateTime(StartTime);
                    oldStartTime = oldStartTime.AddMinutes(Interval);
                    EndTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                    oldStartTime = Convert.ToDateTime(StartTime);
                    oldStartTime = oldStartTime.AddMinutes(Convert.ToInt32(blockTurnTime));
                    TeeTurnStartTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                    oldStartTime = Convert.ToDateTime(TeeTurnStartTime);
                    oldStartTime = oldStartTime.AddMinutes(Interval);
                    TeeTurnEndTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
                else
                {
                    // With block turn times off, or while editing, only the start and end are set,
                    // and TeeTurnStartTime and TeeTurnEndTime keep whatever they held.
                    StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                    DateTime oldStartTime = Convert.ToDateTime(StartTime);
                    oldStartTime = oldStartTime.AddMinutes(Interval);
                    EndTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
            }
            else
            {
                // Bookings of any other hole count follow the same start and end rule with no turn
                // times.
                StartTime = Convert.ToDateTime(teeBookingSlot.StartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
                DateTime oldStartTime = Convert.ToDateTime(StartTime);
                oldStartTime = oldStartTime.AddMinutes(Interval);
                EndTime = oldStartTime.ToString("HH:mm", CultureInfo.InvariantCulture);
            }

            // Loops over a ToList copy of PlayerList. Each player's price request starts on its
            // own task, and this method carries on without waiting for any of them.
            PlayerList.ToList().ForEach(p =>
            {
                Task.Factory.StartNew(async () =>
                {
                    await GetCustomerPrice(p, false, true);
                });
            });

            // set as the begin of new booking start time 
            DateTime startEndTime = Convert.ToDateTime(StartTime);
            // Only the time of day of the new start is kept for the lottery restriction, before
            // the time picker interval is refreshed.
            SelectedLotteryStartEndTimeRestrict = startEndTime.TimeOfDay;
            SetIntervalForTimePicker();
            if(StartEndTimeChanged)
            {
                // The shotgun check uses the hole group from GetHoleGroupBasedOnNumber with the
                // freshly set StartTime and EndTime.
                var holeGroup = GetHoleGroupBasedOnNumber();
                CheckIfBookingIsInShotGunSlot(StartTime, EndTime, holeGroup);
            }
        }

        #region Initialize Component        
        /// <summary>
        /// remove item
        /// </summary>
        /// <param name="item">priceplan items</param>
        public void RemoveItem(object item)
        {
            // The as cast turns any other type into null, and only an object actually found in
            // PlayerList is processed.
            PlayerDetail itemObject = item as PlayerDetail;
            if (PlayerList.IndexOf(itemObject) >= 0)
            {
                // The first golfer row is never removed. Its customer, contact, member, cart and
                // search fields are cleared, and its plans are reset to DefaultPricePlans, with
                // the first default selected.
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
                    // Each default plan is copied into a new PriceInfo carrying RuleId, RuleType,
                    // ClassName and Price, so the row's plan list holds its own objects rather
                    // than the default entries.
                    DefaultPricePlans?.ForEach(i =>
                    {
                        itemObject.CustomerPricingPlans.Add(new PriceInfo { RuleId = i.RuleId, RuleType = i.RuleType, ClassName = i.ClassName, Price = i.Price });
                    });
                }
                else
                {
                    PlayerList.Remove(itemObject);
                    // Renumbers GId from 1 so rows stay consecutive: removing GId 2 from rows 1,
                    // 2, 3 leaves 1, 2. The removed object keeps its old GId, which is not 1, so
                    // the refresh check below skips it.
                    for (var i = 1; i <= PlayerList.Count; i++)
                    {
                        PlayerList[i - 1].GId = i;
                    }

                    // The limit is the number of PlrSerialNumLst entries whose Visibility is
                    // "Visible". The error shows while the rows outnumber that limit and clears
                    // otherwise, before the validation brushes are reapplied.
                    var allowed = PlrSerialNumLst.Where(p => p.Visibility == "Visible").Count();
                    if (allowed < PlayerList.Count)
                    {
                        ErrorMessage = string.Format("You can't book more than {0} golfers.", allowed);
                        ShowErrorMessage = true;
                    }
                    else
                    {
                        ErrorMessage = string.Empty;
                        ShowErrorMessage = false;
                    }

                    SetValidationBrush(PlayerList);
                }
                // True only for the cleared first row, which then gets a RefreshPlayerList(false,
                // false).
                if (itemObject.GId == 1)
                {
                    RefreshPlayerList(false, false);
                }
                // Both paths mark the booking as changed and recompute the total.
                isDirty = true;
                UpdateTotalAmount();
            }
        }

        /// <summary>
        /// Keeps at most one price plan dialog open. The first row found open is closed and
        /// unchecked before this player's dialog opens, and if that row is this player it is simply
        /// reopened. Each plan is then flagged as a punch card rate exactly when it has a
        /// PunchCardRateId.
        /// </summary>
        private void PricePlanOpenHandler(PlayerDetail player)
        {
            if (player == null) return;
            var plan = PlayerList.FirstOrDefault(x => x.IsPricePlanDialogOpen);
            if (plan != null)
            {
                plan.IsPricePlanDialogOpen = false;
                plan.IsChecked = false;
            }
            player.IsPricePlanDialogOpen = true;

            foreach (var planInfo in player.CustomerPricingPlans)
            {
                if (!planInfo.PunchCardRateId.HasValue)
                {
                    planInfo.IsPunchCardRate = false;
                }
                else
                {
                    planInfo.IsPunchCardRate = true;
                }
            }
        }
        /// <summary>
        /// Set Selected Model On Selection Change
        /// </summary>
        /// <param name="player"></param>
        private void PlanSelectionChangedHandler(PlayerDetail player)
        {
            if (player == null) return;

            // With no plans the dialog stays open and the total is not recomputed. Otherwise the
            // dialog closes, the row is unchecked and UpdateTotalAmount runs.
            if (player.CustomerPricingPlans != null && player.CustomerPricingPlans.Count > 0)
            {
                player.IsPricePlanDialogOpen = false;
                player.IsChecked = false;
                UpdateTotalAmount();
            }
        }
        /// <summary>
        /// Add customer detail
        /// </summary>
        private async void AddCustomerTee(PlayerDetail player)
        {
            try
            {
                // Opens a modal add customer dialog owned by the main window.
                var win = new POSApp.DialogWindows.Customers.AddCustomerPopUp(EventAggregator, false);
                win.viewModel.ModalTitle = "ADD CUSTOMER";
                win.Owner = Application.Current.MainWindow;
                bool? dialogResult = win.ShowDialog();
                // Continues only when ShowDialog returns false and the dialog holds a positive
                // CustomerId. A null or true result, or an id of zero or less, leaves the player
                // unchanged.
                if (dialogResult == null || dialogResult == true || win.viewModel.CustomerId <= 0)
                {
                    return;
                }
                // GolferID is set to 0, and the dialog's CustomerId is cast to int.
                CustomerData customer = new CustomerData
                {
                    LastName = win.viewModel.Customer.LastName,
                    FirstName = win.viewModel.Customer.FirstName,
                    Email = win.viewModel.Customer.Email,
                    MobileNo = win.viewModel.Customer.MobileNo,
                    GolferID = 0,
                    CustomerId = (int)win.viewModel.CustomerId,
                    CourseMemberShip = win.viewModel.CourseMemberShip,
                };
                if (player != null)
                {
                    player.SelectedCustomer = customer;
                }
                // For the first golfer row, the whole player list is refreshed with the current
                // edit flag. Any other row only has its price fetched through GetCustomerPrice.
                if (player.GId == 1)
                {
                    RefreshPlayerList(true, IsEdit);
                }
                else
                {
                    Task.Factory.StartNew(async () => await GetCustomerPrice(player, false, false)).Wait();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog or the player update go to
                // HandleExceptionErrorMessage rather than leaving this async void method.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        private async void OpenAddCustomerPopupHandler(PlayerDetail player)
        {
            // A player who already has a CustomerId opens the dialog with a new blank
            // PlayerDetail. Otherwise the player's own row is passed in.
            var win = new POSApp.DialogWindows.Customers.TeeBookingAddCustomerPopup(player.CustomerId.HasValue ? new PlayerDetail() : player, EventAggregator);
            // GetValueOrDefault turns a null result into false, so only an explicit true copies
            // the customer back.
            if (win.ShowDialog().GetValueOrDefault())
            {
                player.CustomerId = win.viewModel.CustomerId;
                // Search shows the last name. MemberNum gets the membership id only when the
                // dialog reports a saved membership, and an empty string otherwise. The price is
                // then fetched and awaited for this player.
                player.Search = win.viewModel.Customer.LastName;
                player.LastName = win.viewModel.Customer.LastName;
                player.FirstName = win.viewModel.Customer.FirstName;
                player.MobileNum = win.viewModel.Customer.MobileNo;
                player.EmalAddress = win.viewModel.Customer.Email;
                player.MemberNum = win.viewModel.IsMemberSaveSuccess ? win.viewModel.CourseMembership?.MembershipId : string.Empty;
                await GetCustomerPrice(player, false, false);
            }
        }

        /// <summary>
        /// Add tee book
        /// </summary>
        /// <param name="bookingConfiguration"></param>
        private void AddTeeBooking(object bookingConfiguration)
        {
            // Passes the configuration object straight to AddTeeBookingCheckin2, which does all
            // the work.
            AddTeeBookingCheckin2(bookingConfiguration);
        }

        #endregion
    }
}

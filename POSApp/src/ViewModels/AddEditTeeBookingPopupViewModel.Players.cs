/*
 * Keeps the tee booking popup's player rows in step with the chosen player count and prices each
 * row. New rows start with copies of the "Rack" plans from DefaultPricePlans. GetCustomerPrice
 * later replaces a row's plans with the server's priced list and picks one. Both paths end by
 * recolouring the validation fields and recomputing TotalAmount from the selected plan prices.
 * SetTeeSheetSettins must run first, because it builds the six serial-number choices and copies
 * the MaxNumber and per-slot validation rules the other methods read. The customer search,
 * add-customer and remove handlers fill or clear a row and then re-price it.
 */
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.ViewModels.Settings;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;

namespace POSApp.ViewModels
{
    public partial class AddEditTeeBookingPopupViewModel
    {
        private bool _isOpen;
        public bool IsOpen
        {
            get { return _isOpen; }
            set { _isOpen = value; RaisePropertyChanged("IsOpen"); }
        }

        #region Player Account
        public void GeneratePlayersFromMembers(List<TeeBookingGroupMember> members)
        {
            GeneratePlayerHandler(members.Count);
        }

        /// <summary>
        /// Makes the player list as long as the checked player number: rows are added with the rack
        /// plans or the last ones removed.
        /// </summary>
        public void GeneratePlayerHandler(object playerNumObj)
        {
            // The player number arrives as an untyped command parameter, so Convert.ToInt32
            // accepts a boxed int or a numeric string.
            var playerNum = Convert.ToInt32(playerNumObj);

            // Going over MaxNumber only raises the error text; the list below is still resized to
            // playerNum. With MaxNumber 4 and playerNum 5, the error shows and five rows exist.
            // With no settings loaded, the limit is not checked at all.
            if (TeeSheetSettings != null && playerNum > TeeSheetSettings.MaxNumber)
            {
                ErrorMessage = string.Format("You can't book more than {0} golfers.", TeeSheetSettings.MaxNumber);
                ShowErrorMessage = true;
            }
            else
            {
                ErrorMessage = string.Empty;
                ShowErrorMessage = false;
            }

            if (this.PlayerList == null)
            {
                this.PlayerList = new ObservableCollection<PlayerDetail>();
            }

            int currentItemCount = this.PlayerList.Count;
            // Shrinking removes rows from the end, so the earlier players keep their data and GId.
            // Going from 4 to 2, i=4 removes index 3, then i=3 removes index 2.
            if (currentItemCount > 0 && playerNum < currentItemCount)
            {
                for (int i = currentItemCount; i > playerNum; i--)
                {
                    this.PlayerList.RemoveAt(i - 1);
                    isDirty = true;
                }
            }
            else
            {
                // Growing numbers the new rows from count+1, so going from 2 to 4 adds GId 3 and
                // 4. When playerNum equals the count, this loop adds nothing.
                for (int i = currentItemCount + 1; i <= playerNum; i++)
                {
                    var playerAccount = new PlayerDetail()
                    {
                        GId = i,
                        CustomerPricingPlans = new ObservableCollection<PriceInfo>()
                    };
                    // Only plans whose RuleType is "Rack" are copied, each into a new PriceInfo.
                    // When DefaultPricePlans is null, the row gets an empty plan list and no
                    // selection, and counts 0 in the total.
                    this.DefaultPricePlans?.Where(x => x.RuleType == "Rack").ToList().ForEach(item =>
                    {
                        playerAccount.CustomerPricingPlans.Add(new PriceInfo() { RuleId = item.RuleId, ClassName = item.ClassName, Price = item.Price, RuleType = item.RuleType, IsCart = item.IsCart, CourseFoodItemId = item.CourseFoodItemId });
                    });
                    playerAccount.SelectPricePlan = playerAccount.CustomerPricingPlans.FirstOrDefault();
                    this.PlayerList.Add(playerAccount);
                }
            }
            // Only the choice whose Id equals playerNum ends up checked. A null choice list is
            // skipped.
            foreach (var serialNum in PlrSerialNumLst ?? new ObservableCollection<PlayerNum>())
            {
                serialNum.IsChecked = serialNum.Id == playerNum;
            }
            // Brushes and total are refreshed after every resize, so added rows get their
            // validation colours straight away.
            SetValidationBrush(this.PlayerList);
            UpdateTotalAmount();
        }

        /// <summary>
        /// Asks the server for the price plans of the player (or of every player when none is
        /// given) at the booking's start time, holes and hole group. The plan whose class matches
        /// the player's member type is chosen, else the first one; isEdit keeps a chosen plan.
        /// </summary>
        public async Task GetCustomerPrice(PlayerDetail player = null, bool isDefault = false, bool isEdit = false)
        {
            // Nothing is priced without a player list or a selected course.
            if (PlayerList == null || ApplicationData.Instance.SelectedCourse == null) return;
            var players = player != null ? new List<PlayerDetail> { player } : PlayerList.ToList();
            // The organiser is the first row's CustomerId, or 0 if none. It goes with every
            // request, along with a flag set only for the row with GId 1.
            var organiserId = PlayerList.FirstOrDefault()?.CustomerId ?? 0;

            foreach (var playerAccount in players)
            {
                // A customer picked in the search (SelectedCustomer) takes precedence over the
                // stored CustomerId; with neither, 0 is sent.
                var customerId = playerAccount.SelectedCustomer?.CustomerId ?? playerAccount.CustomerId ?? 0;
                // The callback-style data call is bridged to await through a TaskCompletionSource.
                // Each player's request therefore finishes before the next one starts.
                var source = new TaskCompletionSource<IRestResponse>();
                POSDataAccess.GetTeeBookingPrice(customerId, ApplicationData.Instance.SelectedCourse.ID, ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    StartTime, NumOfHolesChecked, BookingId ?? 0, Interval, playerAccount.GId == 1, organiserId,
                    playerAccount.Id > 0 ? (int?)playerAccount.Id : null, HoleGroup.ToString(), x => source.SetResult(x));
                var response = await source.Task;
                // Unauthorized logs out and leaves the method. Later players stay unpriced, and
                // the final brush and total refresh is skipped.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // Any other non-OK status shows the error and also stops the loop.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, response);
                    return;
                }
                var result = JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>(response.Content);
                // A reply without records skips only this player.
                if (result?.Record == null) continue;
                // The first reply, or any reply when isDefault is set, becomes DefaultPricePlans.
                // New rows and organiser resets copy from that list.
                if (isDefault || DefaultPricePlans == null)
                {
                    DefaultPricePlans = result.Record;
                }
                // Plans are ordered by DisplaySequence, and ties are broken by the lower price
                // first.
                var plans = result.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).ToList();
                // Rows are updated through the dispatcher because this method is also started on a
                // background task by OnSearchEnterCustomer.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The old selection is captured before CustomerPricingPlans is replaced, so
                    // isEdit can find the same plan in the new list.
                    var selectedRuleId = playerAccount.SelectPricePlan?.RuleId;
                    var selectedRuleType = playerAccount.SelectPricePlan?.RuleType;
                    playerAccount.CustomerPricingPlans = new ObservableCollection<PriceInfo>(plans);
                    // Selection order: in edit mode, the plan with the same RuleId and RuleType;
                    // then the plan whose ClassName equals MemberType ignoring case; then the
                    // first sorted plan. For example, MemberType "senior" with plans Rack and
                    // Senior picks Senior.
                    var kept = isEdit ? plans.FirstOrDefault(p => p.RuleId == selectedRuleId && p.RuleType == selectedRuleType) : null;
                    var memberPlan = string.IsNullOrEmpty(playerAccount.MemberType) ? null : plans.FirstOrDefault(p => p.ClassName != null && p.ClassName.ToLower() == playerAccount.MemberType.ToLower());
                    playerAccount.SelectPricePlan = kept ?? memberPlan ?? plans.FirstOrDefault();
                });
            }
            // Brushes and total are refreshed once, after all requested players are priced.
            Application.Current.Dispatcher.Invoke(() =>
            {
                SetValidationBrush(this.PlayerList);
                UpdateTotalAmount();
            });
        }

        public void UpdateTotalAmount()
        {
            if (this.PlayerList != null)
            {
                var total = getTotalAmount();
                // A negative total leaves the previous text. Otherwise the double is shown with
                // default formatting, e.g. 45.5 becomes "$45.5".
                if (total >= 0)
                {
                    this.TotalAmount = $"${total}";
                }
            }
        }

        protected double getTotalAmount()
        {
            // Rows without a selected plan add 0.
            return this.PlayerList.Sum(p => p.SelectPricePlan != null ? p.SelectPricePlan.Price : 0);
        }

        public void SetValidationBrush(ObservableCollection<PlayerDetail> playerList)
        {
            if (this.TeeSheetSettings == null || playerList == null) return;
            foreach (var player in playerList)
            {
                // Rules are matched by the row's GId against SerialNumber. Rows with no rule, or
                // already saved (Id above 0), keep their current brushes.
                var playerValidation = this.TeeSheetSettings.PlayerValidationList.FirstOrDefault(p => p.SerialNumber == player.GId);
                if ((playerValidation != null) && (player.Id <= 0))
                {
                    // Orange marks a field whose rule flag is true; a false or unset flag gives
                    // LightGray.
                    player.ValidationFirstNameBrush = playerValidation.EnableFirstName == true ? "Orange" : "LightGray";
                    player.ValidationLastNameBrush = playerValidation.EnableLastName == true ? "Orange" : "LightGray";
                    player.ValidationEmailBrush = playerValidation.EnableEmail == true ? "Orange" : "LightGray";
                    player.ValidationPhoneBrush = playerValidation.EnablePhone == true ? "Orange" : "LightGray";
                }
            }
        }

        protected void SetTeeSheetSettins()
        {
            this.PlrSerialNumLst = new ObservableCollection<PlayerNum>();
            // There are always six choices, numbered 1 to 6, all unchecked.
            for (int i = 1; i <= 6; i++)
            {
                this.PlrSerialNumLst.Add(new PlayerNum() { Id = i, IsChecked = false });
            }

            var tempSettings = ApplicationData.Instance.TeeSheetSettings;
            // Settings are copied only when the stored validation list has entries. Otherwise
            // TeeSheetSettings keeps its previous value, and if that is null the limit check and
            // brushes are skipped.
            if ((tempSettings != null) && (tempSettings.PlayerValidationList.Count > 0))
            {
                this.TeeSheetSettings = new TeeSheetSettingsViewModel();
                this.TeeSheetSettings.PlayerValidationList = new ObservableCollection<PlayerValidationModel>();
                this.TeeSheetSettings.MaxNumber = tempSettings.MaxNumber;
                // At most six rules are copied, and rule i makes choice i visible. With 4 rules,
                // choices 1 to 4 are visible, and RemoveItem treats that count as the allowed
                // number of golfers.
                for (int i = 0; i < tempSettings.PlayerValidationList.Count && i < PlrSerialNumLst.Count; i++)
                {
                    var validation = tempSettings.PlayerValidationList[i];
                    this.TeeSheetSettings.PlayerValidationList.Add(new PlayerValidationModel()
                    {
                        SerialNumber = validation.SerialNumber,
                        Name = validation.Name,
                        EnableAnonymous = validation.EnableAnonymous,
                        EnableFirstName = validation.EnableFirstName,
                        EnableLastName = validation.EnableLastName,
                        EnableEmail = validation.EnableEmail,
                        EnablePhone = validation.EnablePhone
                    });
                    this.PlrSerialNumLst[i].Visibility = "Visible";
                }
            }
        }
        /// <summary>
        /// remove item
        /// </summary>
        /// <param name="item">priceplan items</param>
        public void RemoveItem(object item)
        {
            PlayerDetail itemObject = item as PlayerDetail;
            // An item that is not in the list, or is not a PlayerDetail, is ignored.
            if (PlayerList.IndexOf(itemObject) >= 0)
            {
                // The organiser row (GId 1) is never removed. Its customer fields are cleared, and
                // it falls back to the default plans.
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
                    // Here every default plan is copied, not only the "Rack" ones as for new rows.
                    DefaultPricePlans?.ForEach(i =>
                    {
                        itemObject.CustomerPricingPlans.Add(new PriceInfo { RuleId = i.RuleId, RuleType = i.RuleType, ClassName = i.ClassName, Price = i.Price });
                    });
                }
                else
                {
                    PlayerList.Remove(itemObject);
                    // The remaining rows are renumbered 1..n so GId stays contiguous and keeps
                    // matching the validation serial numbers. Removing GId 2 of 4 turns the old 3
                    // and 4 into 2 and 3.
                    for (var i = 1; i <= PlayerList.Count; i++)
                    {
                        PlayerList[i - 1].GId = i;
                    }

                    // The allowed count is the number of visible serial-number choices set up by
                    // SetTeeSheetSettins.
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
                // A removed row is out of the list and keeps its old GId, so only a cleared
                // organiser row reaches RefreshPlayerList here.
                if (itemObject.GId == 1)
                {
                    RefreshPlayerList(false, false);
                }
                isDirty = true;
                UpdateTotalAmount();
            }
        }

        #endregion

        protected void OnSearchCustomer(PlayerDetail playerDetail)
        {
            AddSelectCustomerPopupView addSelectCustomerPopupView = new AddSelectCustomerPopupView(null, null, this.EventAggregator);
            // ShowDialog blocks until the customer popup closes; a cancelled popup leaves Customer
            // null and the row untouched.
            addSelectCustomerPopupView.ShowDialog();
            if (addSelectCustomerPopupView.Customer != null)
            {
                playerDetail.CustomerId = Convert.ToInt32(addSelectCustomerPopupView.Customer.CustomerId);
                playerDetail.FirstName = addSelectCustomerPopupView.Customer.FirstName;
                // The customer's last name goes into the row's Search text.
                playerDetail.Search = addSelectCustomerPopupView.Customer.LastName;
                playerDetail.MobileNum = addSelectCustomerPopupView.Customer.MobileNo;
                playerDetail.EmalAddress = addSelectCustomerPopupView.Customer.Email;
                playerDetail.MemberNum = addSelectCustomerPopupView.SelectedCourseMember?.CourseMemberShip?.MembershipId;
                // The row shows the first default plan and an empty plan list until the queued
                // GetCustomerPrice fills them in.
                playerDetail.SelectPricePlan = this.DefaultPricePlans?.FirstOrDefault();
                playerDetail.CustomerPricingPlans = new ObservableCollection<PriceInfo>();
                isDirty = true;
                // BeginInvoke queues re-pricing on the dispatcher, so it runs after this handler
                // returns.
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await GetCustomerPrice(playerDetail);
                }));
            }
        }

        public void OnSearchEnterCustomer(CustomerData customerData)
        {
            // Without an explicit customer, the first search result of the selected row is used.
            var selectedCustomer = customerData ?? this.SelectedPlayer?.CustomerItems?.FirstOrDefault();
            if (this.SelectedPlayer == null) return;
            if (selectedCustomer != null)
            {
                // The search text is cleared only when a customer was found. Otherwise
                // SelectedCustomer is set to null, and pricing falls back to the stored
                // CustomerId.
                this.SelectedPlayer.Search = null;
            }
            this.SelectedPlayer.SelectedCustomer = selectedCustomer;
            // Pricing runs on a background task; GetCustomerPrice applies its row changes through
            // the dispatcher.
            Task.Factory.StartNew(async () =>
            {
                await GetCustomerPrice(this.SelectedPlayer);
            });
        }

        private void PricePlanOpenHandler(PlayerDetail player)
        {
            if (player == null) return;
            // Only one row's price plan popup is open at a time: the open one is closed and
            // unchecked before this row's opens.
            var plan = PlayerList.FirstOrDefault(x => x.IsPricePlanDialogOpen);
            if (plan != null)
            {
                plan.IsPricePlanDialogOpen = false;
                plan.IsChecked = false;
            }
            player.IsPricePlanDialogOpen = true;

            // IsPunchCardRate is set to whether the plan carries a PunchCardRateId.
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

            // A row without plans keeps its popup open and the total is not updated.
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
                var win = new POSApp.DialogWindows.Customers.AddCustomerPopUp(EventAggregator, false);
                win.viewModel.ModalTitle = "ADD CUSTOMER";
                win.Owner = Application.Current.MainWindow;
                bool? dialogResult = win.ShowDialog();
                // The code goes on only when the dialog returns false and a customer with a
                // positive id was created. A null or true result returns without any change.
                if (dialogResult == null || dialogResult == true || win.viewModel.CustomerId <= 0)
                {
                    return;
                }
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
                // The organiser row refreshes the whole list with the current edit flag; any other
                // row is re-priced on its own.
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
                // Failures from the dialog or from pricing are shown through the exception handler
                // instead of being thrown.
                HandleExceptionErrorMessage(true, ex);
            }
        }

        private void SetTeeTurnSlot(AddEditTeeBookingPopupViewModel teeTurnSlot)
        {
            // Times are kept as invariant 24-hour "HH:mm". The end is start plus Interval minutes,
            // e.g. "09:50" with Interval 10 gives "10:00".
            TeeTurnStartTime = Convert.ToDateTime(teeTurnSlot.TeeTurnStartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            TeeTurnEndTime = Convert.ToDateTime(TeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
        }
        private void SetExistingTeeTurnSlot(AddEditTeeBookingPopupViewModel teeTurnSlot)
        {
            // This sets StartTime, which GetCustomerPrice sends with each price request.
            StartTime = Convert.ToDateTime(teeTurnSlot.ExistingTeeTurnStartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            EndTime = Convert.ToDateTime(teeTurnSlot.ExistingTeeTurnStartTime).AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The hole group name of HoleGroup (1 front, 2 back, 3 middle).
        /// </summary>
        protected string GetHoleGroupBasedOnNumber()
        {
            // Any value other than BACK or MIDDLE, including unknown ones, gives "front".
            return HoleGroup == (int)HolesGroupEnum.BACK ? "back" : HoleGroup == (int)HolesGroupEnum.MIDDLE ? "middle" : "front";
        }

        /// <summary>
        /// Shows the shotgun disclaimer when the booking's times overlap a shotgun booking of the
        /// same hole group.
        /// </summary>
        protected void CheckIfBookingIsInShotGunSlot(string startTime, string endTime, string holeGroup)
        {
            // Unparsable times leave the disclaimer as it was.
            if (!DateTime.TryParse(startTime, out var start) || !DateTime.TryParse(endTime, out var end)) return;
            // A slot hits when it starts before the booking ends and ends after it starts,
            // comparing time of day only, so touching edges do not count. Slot 08:00–10:00 hits a
            // 09:50–10:00 booking but not 10:00–10:10. Hole groups are compared ignoring case.
            var hit = ApplicationData.Instance.TeeBookingsOnDateResponse?.Record?.TeeShotGunBookingSlots?
                .FirstOrDefault(x => string.Equals(x.HoleGroup, holeGroup, StringComparison.OrdinalIgnoreCase)
                    && TimeSpan.Parse(x.StartTime) < end.TimeOfDay && TimeSpan.Parse(x.EndTime) > start.TimeOfDay);
            ShotGunSlotDisclaimer = hit == null ? string.Empty : "This time is part of the shotgun booking " + hit.TeeShotGunBooking?.Title + ".";
            ShotGunDisclaimerVisibility = hit == null ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// The time pickers step by the tee sheet interval.
        /// </summary>
        protected void SetIntervalForTimePicker()
        {
            // With Interval 8, the pickers move in 8-minute steps.
            SelectedDateScheduleInterval = TimeSpan.FromMinutes(Interval);
        }

        /// <summary>
        /// The first player's plan of the rack rate the dialog was opened with (else the first
        /// plan), made the first player's selection.
        /// </summary>
        private PriceInfo GetRackRatePricePlan()
        {
            // At least one row is required. With no plan matching RackRateObject.ID the first plan
            // is used, and with no plans the result and selection are null.
            var priceInfo = PlayerList[0].CustomerPricingPlans?.FirstOrDefault(s => s.RuleId == RackRateObject.ID) ?? PlayerList[0].CustomerPricingPlans?.FirstOrDefault();
            PlayerList[0].SelectPricePlan = priceInfo;
            return priceInfo;
        }
    }
}

/*
 * Keeps the multi-player booking's player rows in step with the chosen number of golfers, along
 * with their price plans and the running total, and runs the split, check-in and quick-pay actions
 * for a booking. The member-based, increase and decrease paths all go through
 * GeneratePlayerHandler, which trims or appends rows, seeds new rows with the Rack plans from
 * DefaultPricePlans, and refreshes the validation colours and TotalAmount. TeeSheetSettings,
 * filled by SetTeeSheetSettins, drives the golfer limit and the validation colours; while it is
 * null, both are skipped. Customer lookups fill a row and then reprice it through
 * GetCustomerPrice. Server calls report back through callbacks that clear the busy state and move
 * UI work onto the dispatcher.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Events;
using POSApp.Notations;
using POSApp.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;

namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel
    {
        #region Player Account
        public void GeneratePlayersFromMembers(List<TeeBookingGroupMember> members)
        {
            // Only the number of members is used; the rows are built empty and do not take any
            // member's details.
            this.GeneratePlayerHandler(members.Count);
        }

        /// <summary>
        /// Makes the player list as long as the given number: rows are removed from the end or
        /// added with the rack plans of the booking.
        /// </summary>
        public void GeneratePlayerHandler(object playerNumObj)
        {
            // Convert.ToInt32 turns a null command parameter into 0, which removes every row; a
            // non-numeric string throws a FormatException.
            var playerNum = Convert.ToInt32(playerNumObj);

            // Going over the limit only sets the error text; the list below still grows to
            // playerNum. Being at or under the limit clears any earlier error.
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
            // Shrinking works from the end, so the first rows and their details are kept. For
            // example, with 4 rows and playerNum 2, indexes 3 and then 2 are removed, and the
            // total is recalculated after each removal.
            if (currentItemCount > 0 && playerNum < currentItemCount)
            {
                for (int i = currentItemCount; i > playerNum; i--)
                {
                    this.PlayerList.RemoveAt(i - 1);
                    isDirty = true;
                    UpdateTotalAmount();
                }
            }
            else
            {
                // New rows take GId values that follow the current count. For example, with 2 rows
                // and playerNum 4, rows with GId 3 and 4 are added. When playerNum equals the
                // count, no row is added, but the colours and total are still refreshed.
                for (int i = currentItemCount + 1; i <= playerNum; i++)
                {
                    var playerAccount = new PlayerDetail()
                    {
                        GId = i,
                        CustomerPricingPlans = new ObservableCollection<PriceInfo>()
                    };
                    // Each row gets its own new PriceInfo copies of the Rack plans, so changing
                    // one player's plans leaves the other rows and DefaultPricePlans untouched.
                    this.DefaultPricePlans?.Where(x => x.RuleType == "Rack").ToList()?.ForEach(item =>
                    {
                        playerAccount.CustomerPricingPlans.Add(new PriceInfo()
                        {
                            RuleId = item.RuleId,
                            ClassName = item.ClassName,
                            Price = item.Price,
                            RuleType = item.RuleType,
                            IsCart = item.IsCart,
                            CourseFoodItemId = item.CourseFoodItemId
                        });
                    });
                    // The first Rack plan is preselected. With no Rack plans, SelectPricePlan
                    // stays null and the row adds 0 to the total.
                    playerAccount.SelectPricePlan = playerAccount.CustomerPricingPlans?.FirstOrDefault();
                    this.PlayerList.Add(playerAccount);
                }

                SetValidationBrush(this.PlayerList);
                UpdateTotalAmount();
            }
        }

        private void OnDecreasePlayersCommand(object obj)
        {
            // The list never drops below one row: with a single row, the decrease command does
            // nothing.
            if (PlayerList != null && PlayerList.Count > 1)
            {
                GeneratePlayerHandler(PlayerList.Count - 1);
            }
        }

        private void OnIncreasePlayersCommand(object obj)
        {
            // With no list yet, this asks for one row, and GeneratePlayerHandler creates the
            // collection.
            GeneratePlayerHandler((PlayerList?.Count ?? 0) + 1);
        }

        /// <summary>
        /// Gives every other player the plan the first player (the captain) has, where that
        /// player is offered the same rule.
        /// </summary>
        private void onApplyFirstPlayerSelectedRateToAllPlayer(object obj)
        {
            var captainPlan = PlayerList?.FirstOrDefault()?.SelectPricePlan;
            // Nothing changes when there are no rows or the captain has no plan selected.
            if (captainPlan == null) return;
            foreach (var player in PlayerList.Skip(1))
            {
                // Plans are matched on both RuleId and RuleType. A player who is not offered the
                // captain's plan keeps their current plan; for example, a player who only has Rack
                // plans keeps a Rack plan when the captain is on a member rule.
                var plan = player.CustomerPricingPlans?.FirstOrDefault(p => p.RuleId == captainPlan.RuleId && p.RuleType == captainPlan.RuleType);
                if (plan != null)
                {
                    player.SelectPricePlan = plan;
                }
            }
            isDirty = true;
            UpdateTotalAmount();
        }

        /// <summary>
        /// Prices the organiser again for the given rack rate; the plans become the booking's
        /// default plans.
        /// </summary>
        private Task GetPricePlans(RACKRate RackRateObject)
        {
            // The rack rate is stored on the view model before the first row is priced. With an
            // empty list, null is passed as the player.
            this.RackRateObject = RackRateObject;
            return GetCustomerPrice(PlayerList?.FirstOrDefault(), true);
        }

        public void UpdateTotalAmount()
        {
            if (this.PlayerList != null)
            {
                var total = getTotalAmount();
                // A negative sum leaves the previously shown total unchanged.
                if (total >= 0)
                {
                    // The double is formatted with its default formatting: 90 shows as "$90" and
                    // 45.5 as "$45.5", with no fixed two decimals.
                    this.TotalAmount = $"${total}";
                }
            }
        }

        private double getTotalAmount()
        {
            // Rows without a selected plan count as 0.
            return this.PlayerList.Sum(p => p.SelectPricePlan != null ? p.SelectPricePlan.Price : 0);
        }

        public void SetValidationBrush(ObservableCollection<PlayerDetail> playerList)
        {
            if (this.TeeSheetSettings == null || playerList == null) return;
            foreach (var player in playerList)
            {
                // A row is tied to a validation rule when the row's GId equals the rule's
                // SerialNumber, so the second row follows the rule with SerialNumber 2.
                var playerValidation = this.TeeSheetSettings.PlayerValidationList.FirstOrDefault(p => p.SerialNumber == player.GId);
                // Only rows whose Id is 0 or less are coloured. Rows with no matching rule keep
                // their existing brushes.
                if ((playerValidation != null) && (player.Id <= 0))
                {
                    // The Enable flags are compared with true, so a false or null flag gives
                    // LightGray and only a true flag gives Orange.
                    player.ValidationFirstNameBrush = playerValidation.EnableFirstName == true ? "Orange" : "LightGray";
                    player.ValidationLastNameBrush = playerValidation.EnableLastName == true ? "Orange" : "LightGray";
                    player.ValidationEmailBrush = playerValidation.EnableEmail == true ? "Orange" : "LightGray";
                    player.ValidationPhoneBrush = playerValidation.EnablePhone == true ? "Orange" : "LightGray";
                }
            }
        }

        private void SetTeeSheetSettins()
        {
            this.PlrSerialNumLst = new ObservableCollection<PlayerNum>();
            // Six player-number entries are always built, numbered 1 to 6 and all unchecked,
            // whatever the settings hold.
            for (int i = 1; i <= 6; i++)
            {
                this.PlrSerialNumLst.Add(new PlayerNum() { Id = i, IsChecked = false });
            }

            var tempSettings = ApplicationData.Instance.TeeSheetSettings;
            // When the app-wide settings are missing or have no validation rules, TeeSheetSettings
            // is left as it was. The golfer limit and the validation colours then do not apply.
            if ((tempSettings != null) && (tempSettings.PlayerValidationList.Count > 0))
            {
                this.TeeSheetSettings = new TeeSheetSettingsViewModel();
                this.TeeSheetSettings.PlayerValidationList = new ObservableCollection<PlayerValidationModel>();
                this.TeeSheetSettings.MaxNumber = tempSettings.MaxNumber;
                // At most six rules are copied, one per player-number entry. For example, 8 rules
                // give 6 copies, and 3 rules make only entries 1 to 3 visible.
                for (int i = 0; i < tempSettings.PlayerValidationList.Count && i < PlrSerialNumLst.Count; i++)
                {
                    var validation = tempSettings.PlayerValidationList[i];
                    // New PlayerValidationModel objects are built here, so this view model does
                    // not share rule objects with the app-wide settings.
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
        #endregion

        private void OnSearchCustomer(PlayerDetail playerDetail)
        {
            AddSelectCustomerPopupView addSelectCustomerPopupView = new AddSelectCustomerPopupView(null, null, this.EventAggregator);
            addSelectCustomerPopupView.ShowDialog();
            // If the dialog closes without a customer, the row is left as it was.
            if (addSelectCustomerPopupView.Customer != null)
            {
                playerDetail.CustomerId = Convert.ToInt32(addSelectCustomerPopupView.Customer.CustomerId);
                playerDetail.FirstName = addSelectCustomerPopupView.Customer.FirstName;
                // The customer's last name goes into the row's Search field. MemberNum becomes
                // null when no course membership was chosen in the dialog.
                playerDetail.Search = addSelectCustomerPopupView.Customer.LastName;
                playerDetail.MobileNum = addSelectCustomerPopupView.Customer.MobileNo;
                playerDetail.EmalAddress = addSelectCustomerPopupView.Customer.Email;
                playerDetail.MemberNum = addSelectCustomerPopupView.SelectedCourseMember?.CourseMemberShip?.MembershipId;
                // The old selection and plans are replaced before repricing: the selection falls
                // back to the first default plan, and the plan list starts empty until
                // GetCustomerPrice runs.
                playerDetail.SelectPricePlan = this.DefaultPricePlans?.FirstOrDefault();
                playerDetail.CustomerPricingPlans = new ObservableCollection<PriceInfo>();
                isDirty = true;
                // The repricing is queued on the dispatcher, so it starts after this handler has
                // returned rather than inside it.
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await GetCustomerPrice(playerDetail);
                }));
            }
        }

        public void OnSearchEnterCustomer(CustomerData customerData)
        {
            // An explicit customer takes precedence; otherwise the first result of the selected
            // row's own search list is used.
            var selectedCustomer = customerData ?? this.SelectedPlayer?.CustomerItems?.FirstOrDefault();
            if (this.SelectedPlayer == null) return;
            if (selectedCustomer != null)
            {
                // The search text is cleared only when a customer was found, so a search with no
                // results keeps what was typed.
                this.SelectedPlayer.Search = null;
            }
            this.SelectedPlayer.SelectedCustomer = selectedCustomer;
            // Pricing is started on a task and not awaited, so this method returns before the row
            // is repriced.
            Task.Factory.StartNew(async () =>
            {
                await GetCustomerPrice(this.SelectedPlayer);
            });
        }

        #region Booking actions
        public void SplitBooking(long bookingId, bool isVirtual, DateTime? teeDate)
        {
            IsBusy = true;
            BusyContent = "Saving..";

            // The busy indicator is cleared at the start of the callback, whatever the response
            // turns out to be.
            POSDataAccess.EditSplitTeeBookings(new { bookingId = bookingId, isVirtual = isVirtual, teeDate = teeDate }, (x) =>
            {
                IsBusy = false;
                BusyContent = "";

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (x.StatusCode == HttpStatusCode.OK)
                {
                    JContainer json = JsonConvert.DeserializeObject<JContainer>(x.Content);
                    // A Status of 0 means the server refused the split. Its message is shown in a
                    // wrapping alert, and the tee sheet is not refreshed.
                    if ((long)json.SelectToken("Status").Value<JValue>() == 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert(new TextBlock { Text = json.SelectToken("Message").Value<JValue>().ToString(), TextWrapping = TextWrapping.Wrap, Width = 250 });
                        }));
                        return;
                    }
                    // On success, the tee sheet is told to refresh and the server's message is
                    // shown, both on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.EventAggregator.GetEvent<RefreshBookingEvent>().Publish(true);
                        AlertManager.ShowAlert(json.SelectToken("Message").Value<JValue>().ToString());
                    }));
                    return;
                }
                // Any status other than 401 or 200 ends up here.
                HandleUnprocessableResponseErrorMessage(true);
            });
        }

        public void CheckinBooking(int checkinId)
        {
            // The booking is set to checked in first; only the booking returned by that change is
            // sent to the register.
            reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(reserveTeeViewModelObj.GetTeeBooking(checkinId), TeeBookingStatus.CheckedIn, (changedTeeBooking) =>
            {
                // A null result means the status change produced no booking, so nothing is sent to
                // the register.
                if (changedTeeBooking == null) return;

                reserveTeeViewModelObj.CheckinTeeBookingToPOSOrder(changedTeeBooking, true);
            });
        }

        public void QuickPayBooking(int checkinId)
        {
            // This does the same as CheckinBooking but hands the checked-in booking to
            // QuickCheckinTeeBooking instead.
            reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(reserveTeeViewModelObj.GetTeeBooking(checkinId), TeeBookingStatus.CheckedIn, (changedTeeBooking) =>
            {
                if (changedTeeBooking == null) return;

                reserveTeeViewModelObj.QuickCheckinTeeBooking(changedTeeBooking, true);
            });
        }

        /// <summary>
        /// Sets the saved booking checked in and hands the booking the server returns to the
        /// register; the popup closes as soon as any reply arrives.
        /// </summary>
        public void InitiateCheckinTeeBookingToPOSOrder(TeeBooking TeeBookingData)
        {
            if (TeeBookingData == null) return;

            IsBusy = true;
            // The busy text is the check-in status value followed by "...".
            BusyContent = TeeBookingStatus.CheckedIn + "...";

            POSDataAccess.EditTeeBookings(new { id = TeeBookingData.Id, courseId = TeeBookingData.CourseId, status = TeeBookingStatus.CheckedIn, isVirtual = TeeBookingData.IsVirtual, teeDate = TeeBookingData.TeeDate }, (result) =>
            {
                // The close is queued before the status is examined, so it also happens on 401 and
                // on errors.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    addEditTeeBookingPopupView.Close();
                    IsBusy = false;
                    BusyContent = "";
                }));

                if (result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                // A 200 reply with an empty body is treated like any other failure and falls
                // through to the error handler below.
                if (result.StatusCode == HttpStatusCode.OK && result.Content != string.Empty)
                {
                    var response = JsonConvert.DeserializeObject<EditTeeBookingResponseBody>(result.Content);
                    // A Status of 0 means the server refused the change, and its message is shown
                    // instead.
                    if (response.Status is 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(response.Message);
                        }));
                        return;
                    }

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Record.TeeBooking is converted into a TeeBooking by serializing and
                        // deserializing it. A record that yields null stops the hand-off to the
                        // register.
                        var teeBooking = JsonConvert.DeserializeObject<TeeBooking>(JsonConvert.SerializeObject(response.Record.TeeBooking));
                        if (teeBooking == null) return;

                        reserveTeeViewModelObj.CheckinTeeBookingToPOSOrder(teeBooking, true);
                    }));
                    return;
                }
                HandleUnprocessableResponseErrorMessage(true);
            });
        }

        #endregion
    }
}

/*
 * Prices the players of a tee-booking popup, builds and trims its player rows, and sends check-in,
 * quick-pay and split requests for bookings. GetCustomerPrice fetches price rules, copies the rack
 * plans into each player's own list, picks a plan and then refreshes validation colours and the
 * total. GeneratePlayers grows or shrinks PlayerList to a requested count, filling new rows from
 * DefaultPricePlans. New rows only get plans once a pricing call has filled that list, and
 * validation colours only apply once SetTeeSheetSettins has copied the settings. Server calls
 * return through callbacks, and any work that touches the view is queued on the dispatcher.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Members;
using POSApp.Events;
using POSApp.Notations;
using POSApp.ViewModels.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;
using Calender = System.Windows.Controls.Calendar;

namespace POSApp.ViewModels
{
    public partial class StarterAddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region HoleChecked and Reservation Type UI Binding 
        /// <summary>
        /// With a player, the prices are built on a new PlayerDetail that carries only the copied
        /// GId, customer, search, member type and member number, and the resulting plans and
        /// selection are then given to that player. Without a player, every row in
        /// PlayerList is priced in place. When isEdit is true, only the price lookup runs and
        /// nothing is assigned.
        /// </summary>
        public async Task GetCustomerPrice(PlayerDetail player = null, bool isDefault = false, bool isEdit = false)
        {
            var pricePlan = await ApplyPriceRateRulesForPOSAccount(isDefault);
            // A single blank PlayerDetail is priced in place of a passed player, so the player's
            // bound collections are replaced only once, after pricing finishes.
            IList<PlayerDetail> playerModalValues = new List<PlayerDetail>() { new PlayerDetail() };

            if (player != null)
            {
                playerModalValues[0].GId = player.GId;
                playerModalValues[0].SelectedCustomer = player.SelectedCustomer;
                playerModalValues[0].Search = player.Search;
                playerModalValues[0].MemberType = player.MemberType;
                playerModalValues[0].MemberNum = player.MemberNum;
            }
            else
            {
                // Here the list is the live PlayerList, so plans and selections are written
                // directly onto the bound rows.
                playerModalValues = this.PlayerList;
            }

            // Get Default pricing plan list
            if (!isEdit)
            {
                if (pricePlan != null)
                {
                    ReservationType = pricePlan.TeeBookingLabel.Value.ToString();

                    // DefaultPricePlans keeps the full list, non-rack rules included;
                    // GeneratePlayers and OnSearchCustomer read it later to seed rows.
                    DefaultPricePlans = pricePlan.PriceInfoLst;
                    // Only plans whose rule type is "Rack" are offered to players.
                    var defaultPricePlansRack = PricePlanUtility.FilterByRulerType(DefaultPricePlans, new string[] { "Rack" });

                    // Get default pricing plan or class rule
                    foreach (var playerAccount in playerModalValues)
                    {
                        if (playerAccount != null && defaultPricePlansRack != null)
                        {
                            // Create customer pricing plan list
                            playerAccount.CustomerPricingPlans = new ObservableCollection<PriceInfo>();

                            // Set rack rule
                            defaultPricePlansRack.ForEach(item =>
                            {
                                // Each player gets new PriceInfo objects, so editing one player's
                                // entries leaves other players and DefaultPricePlans untouched.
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

                            // The first rack plan is the fallback selection; it is null when there
                            // are no rack plans.
                            playerAccount.SelectPricePlan = playerAccount.CustomerPricingPlans?.FirstOrDefault();

                            var isDefaultPlayerMemberType = !string.IsNullOrEmpty(playerAccount.MemberType);
                            if (isDefaultPlayerMemberType)
                            {
                                // The member type picks a plan by case-insensitive ClassName
                                // match, e.g. MemberType "Senior" selects a plan named "SENIOR";
                                // with no match the first plan stays selected.
                                var avaialbleCustomerRule = (from p in playerAccount.CustomerPricingPlans
                                                             where p.ClassName.ToLower().Equals(playerAccount.MemberType.ToLower())
                                                             select p).FirstOrDefault();

                                if (avaialbleCustomerRule != null)
                                {

                                    playerAccount.SelectPricePlan = avaialbleCustomerRule;
                                }
                            }
                        }

                    }

                    if (player != null)
                    {
                        // The caller's player now shares the collection built on the temporary
                        // copy.
                        player.CustomerPricingPlans = playerModalValues[0].CustomerPricingPlans;
                        player.SelectPricePlan = playerModalValues[0].SelectPricePlan;
                    }

                    // Brushes and the total are recomputed over the whole PlayerList even when
                    // only one player was priced.
                    SetValidationBrush(this.PlayerList);
                    UpdateTotalAmount();

                }
            }
        }

        /// <summary>
        /// Sets the booking to CheckedIn on the server. On success it builds a Customer from the
        /// organiser member and hands the returned booking to the order view model, which fills
        /// rack rates for the POS order.
        /// </summary>
        public void InitiateCheckinTeeBookingToPOSOrder(TeeBooking TeeBookingData)
        {
            if (TeeBookingData == null) return;

            IsBusy = true;
            BusyContent = TeeBookingStatus.CheckedIn + "...";

            POSDataAccess.EditTeeBookings(new { id = TeeBookingData.Id, courseId = TeeBookingData.CourseId, status = TeeBookingStatus.CheckedIn, isVirtual = TeeBookingData.IsVirtual, teeDate = TeeBookingData.TeeDate }, (result) =>
            {
                // The popup is closed and the busy state cleared before the result is checked, so
                // this happens on every outcome; it is queued because it touches the view.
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

                // An empty body counts as failure before the status code is looked at.
                if (result.Content == string.Empty)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to change TeeBooking status");
                    }));
                    return;
                }

                if (result.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<EditTeeBookingResponseBody>(result.Content);

                    // A body Status of 0 means the server refused the change, and its Message is
                    // shown.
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
                        // Record.TeeBooking is serialized and read back to turn it into a
                        // TeeBooking.
                        var teeBooking = JsonConvert.DeserializeObject<TeeBooking>(JsonConvert.SerializeObject(response.Record.TeeBooking));
                        if (teeBooking == null) return;

                        // The organiser is the group member flagged IsOrganiser; its nullable
                        // customer and golfer ids become 0 when missing.
                        var bookingOrganiser = teeBooking.TeeBookingGroupMember.Where(x => x.IsOrganiser).FirstOrDefault();
                        var CustomerDetail = new Customer();

                        CustomerDetail.CustomerId = bookingOrganiser.CustomerId.GetValueOrDefault();
                        CustomerDetail.GolferId = bookingOrganiser.GolferId.GetValueOrDefault();
                        CustomerDetail.FirstName = bookingOrganiser.FirstName;
                        CustomerDetail.LastName = bookingOrganiser.LastName;
                        CustomerDetail.MobileNo = bookingOrganiser.MobileNo;

                        var AttachedteeBookingsList = new List<TeeBooking>();
                        // The rack-rate call takes a list, so the one booking is wrapped.
                        AttachedteeBookingsList.Add(teeBooking);

                        // Fill Rack Rule 
                        ApplicationData.Instance.OrderViewModel.StarterTeeBookingFillRackRuleRate(
                                                        this.starterViewModelObj,
                                                       null,
                                                        CustomerDetail,
                                                        AttachedteeBookingsList,
                                                        null,
                                                        EventAggregator
                                                        );

                    }));

                    return;
                }
                // Reached for any non-OK status other than 401 that still had a body.
                HandleUnprocessableResponseErrorMessage(true);
            });
        }
        #endregion

        /// <summary>
        /// Closes the flag popup only when deactivation succeeded; otherwise it stays open.
        /// </summary>
        private void ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag(object sender, EventArgs e)
        {
            if (objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess)
            {
                objMembershipFlagAlertPopup.Close();
            }
        }

        /// <summary>
        /// Only starts deactivation; closing the popup is left to the AfterDeactivateFlag handler
        /// above.
        /// </summary>
        private void DeactivateAllBtn_Click(object sender, RoutedEventArgs e)
        {
            objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.OnDeactivateFlag();
        }

        /// <summary>
        /// Asks the server to split a booking and reads the reply as untyped JSON. A Status of 0
        /// shows the message in a wrapped alert, 250 wide. Any other status publishes
        /// RefreshBookingEvent with true and then shows the message.
        /// </summary>
        public void SplitBooking(long bookingId, bool isVirtual, DateTime? teeDate)
        {
            IsBusy = true;
            BusyContent = "Saving..";

           POSDataAccess.EditSplitTeeBookings(new { bookingId = bookingId, isVirtual = isVirtual, teeDate = teeDate }, (x) =>
            {
                // Unlike the check-in path, the busy state is cleared directly in the callback,
                // not through the dispatcher.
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

                    // Status is read as a number; only 0 is treated as refusal.
                    if ((long)((JContainer)json).SelectToken("Status").Value<JValue>() == 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert(new TextBlock { Text = ((JContainer)json).SelectToken("Message").Value<JValue>().ToString(), TextWrapping = TextWrapping.Wrap, Width = 250 });
                        }));
                        return;
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.EventAggregator.GetEvent<RefreshBookingEvent>().Publish(true);
                        }));

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(((JContainer)json).SelectToken("Message").Value<JValue>().ToString());
                        }));
                        return;
                    }
                }
                HandleUnprocessableResponseErrorMessage(true);
            });
        }

        /// <summary>
        /// The starter view model changes the status; only a non-null changed booking is passed on
        /// to the POS order.
        /// </summary>
        public void CheckinBooking(int checkinId)
        {
            starterViewModelObj.ChangeTeeBookingStatus(checkinId, TeeBookingStatus.CheckedIn, (changedTeeBooking) =>
            {
                if (changedTeeBooking == null) return;

                starterViewModelObj.CheckinTeeBookingToPOSOrder(changedTeeBooking);
            });
        }

        /// <summary>
        /// Same status change as CheckinBooking, but the changed booking goes to quick check-in
        /// instead.
        /// </summary>
        public void QuickPayBooking(int checkinId)
        {
            starterViewModelObj.ChangeTeeBookingStatus(checkinId, TeeBookingStatus.CheckedIn, (changedTeeBooking) =>
            {
                if (changedTeeBooking == null) return;

                starterViewModelObj.QuickCheckinTeeBooking(changedTeeBooking);
            });
        }

        #region Player Account
        /// <summary>
        /// BookingMembers is stored first; the row count then equals the member count, though the
        /// rows themselves start blank.
        /// </summary>
        public void GeneratePlayersFromMembers(List<TeeBookingGroupMember> members)
        {
            BookingMembers = members;
            this.GeneratePlayers(members.Count);
        }
        public void GeneratePlayers(object playerNumObj)
        {
            // The parameter arrives as object and is unboxed, so anything other than a boxed int
            // throws InvalidCastException.
            var playerNum = (int)playerNumObj;

            // Going over MaxNumber only shows an error; the rows are still built, e.g. MaxNumber 4
            // and a request for 5 leaves five rows with the message shown.
            if (playerNum > TeeSheetSettings.MaxNumber)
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
            // Shrinking removes rows from the end, e.g. from 4 to 2 removes indices 3 then 2,
            // marks the form dirty and recomputes the total after each removal.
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
                // Growing appends rows with 1-based GIds continuing the count, e.g. 2 rows and a
                // request for 4 adds GId 3 and 4. With an equal count no rows are added, but
                // brushes and the total are still refreshed.
                for (int i = currentItemCount + 1; i <= playerNum; i++)
                {
                    var playerAccount = new PlayerDetail()
                    {
                        GId = i,
                        EmalAddress = null,
                        FirstName = null,
                        LastName = null,
                        MobileNum = null,
                        CartNumber = null,
                        CustomerPricingPlans = new ObservableCollection<PriceInfo>()
                    };

                    // This filter compares the rule type to "Rack" directly; before any pricing
                    // call DefaultPricePlans is null, so the row gets no plans and a null
                    // selection.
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

                    playerAccount.SelectPricePlan = playerAccount.CustomerPricingPlans?.FirstOrDefault();
                    this.PlayerList.Add(playerAccount);
                }

                SetValidationBrush(this.PlayerList);
                UpdateTotalAmount();
            }
        }

        /// <summary>
        /// The total is shown with a "$" prefix; a negative sum leaves the previous text in place.
        /// </summary>
        public void UpdateTotalAmount()
        {
            if (this.PlayerList != null)
            {
                var total = getTotalAmount();
                if (total >= 0)
                {
                    this.TotalAmount = $"${total}";
                }
            }
        }

        private double getTotalAmount()
        {
            // Rows without a selected plan count as 0, e.g. plans of 45 and 30 plus one unselected
            // row give 75.
            return this.PlayerList.Sum(p => p.SelectPricePlan != null ? p.SelectPricePlan.Price : 0);
        }

        /// <summary>
        /// Rows are matched to validation entries by SerialNumber equal to GId. Only rows with an
        /// Id of 0 or less are coloured: "Orange" for enabled fields and "LightGray" otherwise.
        /// Nothing changes when TeeSheetSettings is null, and rows without a matching entry keep
        /// their brushes.
        /// </summary>
        public void SetValidationBrush(ObservableCollection<PlayerDetail> playerList)
        {
            PlayerValidationModel playerValidation = null;

            if (this.TeeSheetSettings != null)
            {
                foreach (var player in playerList)
                {
                    playerValidation = this.TeeSheetSettings.PlayerValidationList.Where(p => p.SerialNumber == player.GId).FirstOrDefault();
                    if ((playerValidation != null) && (player.Id <= 0))
                    {
                        player.ValidationFirstNameBrush = playerValidation.EnableFirstName == true ? "Orange" : "LightGray";
                        player.ValidationLastNameBrush = playerValidation.EnableLastName == true ? "Orange" : "LightGray";
                        player.ValidationEmailBrush = playerValidation.EnableEmail == true ? "Orange" : "LightGray";
                        player.ValidationPhoneBrush = playerValidation.EnablePhone == true ? "Orange" : "LightGray";
                    }
                }
            }
        }

        private void SetTeeSheetSettins()
        {
            // Six player-number slots, 1 to 6, are always rebuilt here.
            this.PlrSerialNumLst = new ObservableCollection<PlayerNum>();

            for (int i = 1; i <= 6; i++)
            {
                this.PlrSerialNumLst.Add(new PlayerNum()
                {
                    Id = i,
                    IsChecked = false,
                });
            }

            #region Set Tee Sheet Settings
            var tempSettings = ApplicationData.Instance.TeeSheetSettings;
            // Settings are copied into a new view model with new validation entries, so later
            // edits here do not change the shared ApplicationData instance. If there are no
            // settings or no entries, TeeSheetSettings keeps its previous value.
            if ((tempSettings != null) && (tempSettings.PlayerValidationList.Count > 0))
            {
                this.TeeSheetSettings = new TeeSheetSettingsViewModel();
                this.TeeSheetSettings.PlayerValidationList = new ObservableCollection<PlayerValidationModel>();
                this.TeeSheetSettings.MaxNumber = tempSettings.MaxNumber;

                for (int i = 0; i < tempSettings.PlayerValidationList.Count; i++)
                {
                    this.TeeSheetSettings.PlayerValidationList.Add(new PlayerValidationModel()
                    {
                        SerialNumber = tempSettings.PlayerValidationList[i].SerialNumber,
                        Name = tempSettings.PlayerValidationList[i].Name,
                        EnableAnonymous = tempSettings.PlayerValidationList[i].EnableAnonymous,
                        EnableFirstName = tempSettings.PlayerValidationList[i].EnableFirstName,
                        EnableLastName = tempSettings.PlayerValidationList[i].EnableLastName,
                        EnableEmail = tempSettings.PlayerValidationList[i].EnableEmail,
                        EnablePhone = tempSettings.PlayerValidationList[i].EnablePhone
                    });
                    // One slot is made visible per validation entry, by position; this indexing
                    // holds only while there are at most six entries.
                    this.PlrSerialNumLst[i].Visibility = "Visible";
                }
            }
            #endregion
        }
        #endregion

        #region Other Methods
        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Opens the customer dialog modally and copies the chosen customer onto the row, putting
        /// the last name into Search. Plans are reset and then pricing is queued on the dispatcher.
        /// Because the dialog runs on the UI thread, the queued pricing runs after this method
        /// returns and so sees the MemberNum set below.
        /// </summary>
        private void OnSearchCustomer(PlayerDetail playerDetail)
        {
            AddSelectCustomerPopupView addSelectCustomerPopupView = new AddSelectCustomerPopupView(null, null, this.EventAggregator);
            addSelectCustomerPopupView.ShowDialog();
            if (addSelectCustomerPopupView.Customer != null)
            {
                playerDetail.CustomerId = Convert.ToInt32(addSelectCustomerPopupView.Customer.CustomerId);
                playerDetail.FirstName = addSelectCustomerPopupView.Customer.FirstName;
                playerDetail.Search = addSelectCustomerPopupView.Customer.LastName;
                playerDetail.MobileNum = addSelectCustomerPopupView.Customer.MobileNo;
                playerDetail.EmalAddress = addSelectCustomerPopupView.Customer.Email;

                playerDetail.SelectPricePlan = this.DefaultPricePlans?.FirstOrDefault();
                playerDetail.CustomerPricingPlans = new ObservableCollection<PriceInfo>();

                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await GetCustomerPrice(playerDetail);
                }));

                if (addSelectCustomerPopupView.Customer != null)
                {
                    // MemberNum comes from the chosen course membership and is null when none was
                    // picked.
                    playerDetail.MemberNum = addSelectCustomerPopupView.SelectedCourseMember?.CourseMemberShip?.MembershipId;
                }
                else
                {
                    playerDetail.MemberNum = "";
                }
            }
        }
        /// <summary>
        /// Uses the passed customer, or else the selected player's first customer item, and clears
        /// the search text only when one is found.
        /// </summary>
        public void OnSearchEnterCustomer(CustomerData customerData)
        {
            var selectedCustomer = customerData ?? this.SelectedPlayer?.CustomerItems?.FirstOrDefault();
            if (this.SelectedPlayer != null && selectedCustomer != null)
            {
                this.SelectedPlayer.Search = null;
            }
            if (this.SelectedPlayer == null) return;
            this.SelectedPlayer.SelectedCustomer = selectedCustomer;

            // Pricing runs on a separate task and is not awaited, so this method returns before
            // any plans are assigned.
            Task.Factory.StartNew(async () =>
            {
                await GetCustomerPrice(this.SelectedPlayer);
            });
        }

        private void HoleChacked18()
        {
            // The hole count is passed to HolesChecked as a string.
            HolesChecked("18");
        }

        private void HoleChacked9()
        {
            HolesChecked("9");
        }

        /// <summary>
        /// Needs at least one player row. It selects the first player's plan whose RuleId equals
        /// RackRateObject.ID, falls back to that player's first plan, and returns the chosen plan.
        /// </summary>
        private PriceInfo DefaultPricePlansRackRules()
        {
            var priceInfo = PlayerList[0].CustomerPricingPlans?.FirstOrDefault(s => s.RuleId == this.RackRateObject.ID) ?? PlayerList[0].CustomerPricingPlans?.FirstOrDefault();
            PlayerList[0].SelectPricePlan = priceInfo;
            return priceInfo;
        }

        private bool CheckPlayerListRackRules(PriceInfo s)
        {
            // Matches on RuleId alone against the rack rate, the same test IsDefaultClassRule
            // applies.
            return s.RuleId == this.RackRateObject.ID;
        }

        private bool IsDefaultClassRule(PriceInfo s)
        {
            return s.RuleId == this.RackRateObject.ID;
        }

        private bool CheckForClassRules(PriceInfo s)
        {
            // Needs both the class rate's RuleId and a RuleType of exactly "CLASS",
            // case-sensitive; DefaultTeeClassRules gives the same result through a conditional.
            return (s.RuleId == this.ClasskRateObject.ID) && s.RuleType == "CLASS";
        }

        private bool DefaultTeeClassRules(PriceInfo s)
        {
            return s.RuleId == this.ClasskRateObject.ID ? s.RuleType == "CLASS" : false;
        }
        #endregion
    }
}

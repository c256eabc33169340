using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.ViewModels.Settings;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;

namespace POSApp.ViewModels
{
    public partial class TeeBookingAddEditPopupViewModel
    {
        [System.ComponentModel.Composition.Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        [System.ComponentModel.Composition.Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }

        public long CourseID { get; set; }

        /// <summary>
        /// The course's hole groups, key to display name ("back" to its tee sheet name).
        /// </summary>
        public Dictionary<string, string> SelectedTeesheetResourcesList
        {
            get { return ApplicationData.Instance.TeeSheetResource; }
        }

        private System.Windows.Visibility cancelledAtVisibility = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility CancelledAtVisibility
        {
            get { return cancelledAtVisibility; }
            set { cancelledAtVisibility = value; RaisePropertyChanged("CancelledAtVisibility"); }
        }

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
            var playerNum = Convert.ToInt32(playerNumObj);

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
                for (int i = currentItemCount + 1; i <= playerNum; i++)
                {
                    var playerAccount = new PlayerDetail()
                    {
                        GId = i,
                        CustomerPricingPlans = new ObservableCollection<PriceInfo>()
                    };
                    this.DefaultPricePlans?.Where(x => x.RuleType == "Rack").ToList().ForEach(item =>
                    {
                        playerAccount.CustomerPricingPlans.Add(new PriceInfo() { RuleId = item.RuleId, ClassName = item.ClassName, Price = item.Price, RuleType = item.RuleType, IsCart = item.IsCart, CourseFoodItemId = item.CourseFoodItemId });
                    });
                    playerAccount.SelectPricePlan = playerAccount.CustomerPricingPlans.FirstOrDefault();
                    this.PlayerList.Add(playerAccount);
                }
            }
            foreach (var serialNum in PlrSerialNumLst ?? new ObservableCollection<PlayerNum>())
            {
                serialNum.IsChecked = serialNum.Id == playerNum;
            }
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
            if (PlayerList == null || ApplicationData.Instance.SelectedCourse == null) return;
            var players = player != null ? new List<PlayerDetail> { player } : PlayerList.ToList();
            var organiserId = PlayerList.FirstOrDefault()?.CustomerId ?? 0;

            foreach (var playerAccount in players)
            {
                var customerId = playerAccount.SelectedCustomer?.CustomerId ?? playerAccount.CustomerId ?? 0;
                var source = new TaskCompletionSource<IRestResponse>();
                POSDataAccess.GetTeeBookingPrice(customerId, ApplicationData.Instance.SelectedCourse.ID, ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    StartTime, NumOfHolesChecked, BookingId ?? 0, Interval, playerAccount.GId == 1, organiserId,
                    playerAccount.Id > 0 ? (int?)playerAccount.Id : null, HoleGroup.ToString(), x => source.SetResult(x));
                var response = await source.Task;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, response);
                    return;
                }
                var result = JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>(response.Content);
                if (result?.Record == null) continue;
                if (isDefault || DefaultPricePlans == null)
                {
                    DefaultPricePlans = result.Record;
                }
                var plans = result.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).ToList();
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var selectedRuleId = playerAccount.SelectPricePlan?.RuleId;
                    var selectedRuleType = playerAccount.SelectPricePlan?.RuleType;
                    playerAccount.CustomerPricingPlans = new ObservableCollection<PriceInfo>(plans);
                    var kept = isEdit ? plans.FirstOrDefault(p => p.RuleId == selectedRuleId && p.RuleType == selectedRuleType) : null;
                    var memberPlan = string.IsNullOrEmpty(playerAccount.MemberType) ? null : plans.FirstOrDefault(p => p.ClassName != null && p.ClassName.ToLower() == playerAccount.MemberType.ToLower());
                    playerAccount.SelectPricePlan = kept ?? memberPlan ?? plans.FirstOrDefault();
                });
            }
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
                if (total >= 0)
                {
                    this.TotalAmount = $"${total}";
                }
            }
        }

        private double getTotalAmount()
        {
            return this.PlayerList.Sum(p => p.SelectPricePlan != null ? p.SelectPricePlan.Price : 0);
        }

        public void SetValidationBrush(ObservableCollection<PlayerDetail> playerList)
        {
            if (this.TeeSheetSettings == null || playerList == null) return;
            foreach (var player in playerList)
            {
                var playerValidation = this.TeeSheetSettings.PlayerValidationList.FirstOrDefault(p => p.SerialNumber == player.GId);
                if ((playerValidation != null) && (player.Id <= 0))
                {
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
            for (int i = 1; i <= 6; i++)
            {
                this.PlrSerialNumLst.Add(new PlayerNum() { Id = i, IsChecked = false });
            }

            var tempSettings = ApplicationData.Instance.TeeSheetSettings;
            if ((tempSettings != null) && (tempSettings.PlayerValidationList.Count > 0))
            {
                this.TeeSheetSettings = new TeeSheetSettingsViewModel();
                this.TeeSheetSettings.PlayerValidationList = new ObservableCollection<PlayerValidationModel>();
                this.TeeSheetSettings.MaxNumber = tempSettings.MaxNumber;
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
        #endregion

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
                playerDetail.MemberNum = addSelectCustomerPopupView.SelectedCourseMember?.CourseMemberShip?.MembershipId;
                playerDetail.SelectPricePlan = this.DefaultPricePlans?.FirstOrDefault();
                playerDetail.CustomerPricingPlans = new ObservableCollection<PriceInfo>();
                isDirty = true;
                Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await GetCustomerPrice(playerDetail);
                }));
            }
        }

        public void OnSearchEnterCustomer(CustomerData customerData)
        {
            // With no customer passed in, the first suggestion for the selected player is used.
            var selectedCustomer = customerData ?? this.SelectedPlayer?.CustomerItems?.FirstOrDefault();
            if (this.SelectedPlayer == null) return;
            if (selectedCustomer != null)
            {
                this.SelectedPlayer.Search = null;
            }
            this.SelectedPlayer.SelectedCustomer = selectedCustomer;
            Task.Factory.StartNew(async () =>
            {
                await GetCustomerPrice(this.SelectedPlayer);
            });
        }

        /// <summary>
        /// Checks the booking in on the server, closes the dialog and puts the checked-in booking
        /// on the POS order.
        /// </summary>
        public void InitiateCheckinTeeBookingToPOSOrder(TeeBooking teeBookingData)
        {
            if (teeBookingData == null) return;
            IsBusy = true;
            reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(teeBookingData, POSApp.Notations.TeeBookingStatus.CheckedIn, changed =>
            {
                IsBusy = false;
                addEditTeeBookingPopupView?.Close();
                if (changed != null)
                {
                    reserveTeeViewModelObj.CheckinTeeBookingToPOSOrder(changed, true);
                }
            });
        }

        /// <summary>
        /// Checks in the unchanged booking of the given tee booking slot.
        /// </summary>
        private void CheckinBooking(int teeCheckInId)
        {
            InitiateCheckinTeeBookingToPOSOrder(reserveTeeViewModelObj.GetTeeBooking(teeCheckInId));
        }

        /// <summary>
        /// Checks in the unchanged booking of the given tee booking slot and starts its quick payment.
        /// </summary>
        private void QuickPayBooking(int teeCheckInId)
        {
            var teeBooking = reserveTeeViewModelObj.GetTeeBooking(teeCheckInId);
            if (teeBooking == null) return;
            IsBusy = true;
            reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(teeBooking, POSApp.Notations.TeeBookingStatus.CheckedIn, changed =>
            {
                IsBusy = false;
                addEditTeeBookingPopupView?.Close();
                if (changed != null)
                {
                    reserveTeeViewModelObj.QuickCheckinTeeBooking(changed, true);
                }
            });
        }

        private string shotGunSlotDisclaimer;
        public string ShotGunSlotDisclaimer
        {
            get { return shotGunSlotDisclaimer; }
            set { shotGunSlotDisclaimer = value; RaisePropertyChanged("ShotGunSlotDisclaimer"); }
        }
        private System.Windows.Visibility _shotGunDisclaimerVisibility = System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility ShotGunDisclaimerVisibility
        {
            get { return _shotGunDisclaimerVisibility; }
            set { _shotGunDisclaimerVisibility = value; RaisePropertyChanged("ShotGunDisclaimerVisibility"); }
        }

        /// <summary>
        /// The hole group name of HoleGroup (1 front, 2 back, 3 middle).
        /// </summary>
        private string GetHoleGroupBasedOnNumber()
        {
            return HoleGroup == (int)HolesGroupEnum.BACK ? "back" : HoleGroup == (int)HolesGroupEnum.MIDDLE ? "middle" : "front";
        }

        /// <summary>
        /// Shows the shotgun disclaimer when the booking's times overlap a shotgun booking of the
        /// same hole group.
        /// </summary>
        private void CheckIfBookingIsInShotGunSlot(string startTime, string endTime, string holeGroup)
        {
            if (!DateTime.TryParse(startTime, out var start) || !DateTime.TryParse(endTime, out var end)) return;
            var hit = ApplicationData.Instance.TeeBookingsOnDateResponse?.Record?.TeeShotGunBookingSlots?
                .FirstOrDefault(x => string.Equals(x.HoleGroup, holeGroup, StringComparison.OrdinalIgnoreCase)
                    && TimeSpan.Parse(x.StartTime) < end.TimeOfDay && TimeSpan.Parse(x.EndTime) > start.TimeOfDay);
            ShotGunSlotDisclaimer = hit == null ? string.Empty : "This time is part of the shotgun booking " + hit.TeeShotGunBooking?.Title + ".";
            ShotGunDisclaimerVisibility = hit == null ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// The time pickers step by the tee sheet interval.
        /// </summary>
        private void SetIntervalForTimePicker()
        {
            SelectedDateScheduleInterval = TimeSpan.FromMinutes(Interval);
        }

        /// <summary>
        /// Splits each player of the booking into a booking of their own, closes the dialog and
        /// reloads the tee sheet.
        /// </summary>
        private void SplitBooking(long bookingId, bool isVirtual, DateTime? teeDate)
        {
            var split = new TeeBookingSplit
            {
                ID = bookingId,
                IsVirtual = isVirtual,
                TeeDate = teeDate,
                CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out var pinLockUserId) ? pinLockUserId : 0,
                AdminUserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id),
                TerminalId = ApplicationData.Instance.CurrentTerminal?.Id
            };
            IsBusy = true;
            POSDataAccess.EditSplitTeeBookings(split, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, x);
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    addEditTeeBookingPopupView?.Close();
                    reserveTeeViewModelObj?.GetData(null, false);
                }));
            });
        }
    }
}

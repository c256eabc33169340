/*
 * Holds the state of the reservation dialog and turns it into a booking request. The constructor
 * builds eight player-number entries and four commands: one resizes PlayerList, one builds the
 * resource rows, one saves and one removes a player. GetCustomerPrice loads price plans for the
 * players from the server, one player at a time. UpdateTotalAmount sums the chosen plans into
 * TotalAmount, which the save sends as BookingTotal. Saving reads only resource rows that have a
 * resource chosen, so GenerateReservationResourceAndType must have run first. A successful save
 * clears the static isDirty flag and asks the reservations view model to reload.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Adds or edits an activity reservation: its players with their price plans, and one row per
    /// reserved resource with its start and end time.
    /// </summary>
    [Export(typeof(ReservationBookingAddEditViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReservationBookingAddEditViewModel : ViewModelBase
    {
        /// <summary>
        /// Set when a resource row of an open dialog changes; shared by every dialog.
        /// </summary>
        public static bool isDirty;

        /// <summary>
        /// Most players one reservation can have.
        /// </summary>
        private const int MaxPlayers = 8;

        /// <summary>
        /// Asked to reload its bookings after a successful save; when null, nothing is refreshed.
        /// </summary>
        private readonly ReservationsViewModel reservationsViewModel;

        public ReservationBookingAddEditViewModel(string openFrom, IRegionManager regionManager, IServiceLocator serviceLocator, IEventAggregator eventAggregator, ReservationsViewModel reservationsViewModel)
        {
            OpenFromWhichView = openFrom;
            RegionManager = regionManager;
            ServiceLocator = serviceLocator;
            EventAggregator = eventAggregator;
            this.reservationsViewModel = reservationsViewModel;
            PlayerList = new ObservableCollection<PlayerDetail>();
            PlrSerialNumLst = new ObservableCollection<PlayerNum>();
            // Entries 1 to 8, all visible; GeneratePlayerHandler checks the ones up to the chosen
            // player count.
            for (int i = 1; i <= MaxPlayers; i++)
            {
                PlrSerialNumLst.Add(new PlayerNum { Id = i, Visibility = "Visible" });
            }
            ReservationResourcesAndTypesList = new ObservableCollection<ReservationResourcesAndTypesDetail>();
            // Each command passes its raw parameter as object; the handlers convert it themselves.
            PlayerCheckedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(GeneratePlayerHandler);
            GenerateReservationResourceCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(GenerateReservationResourceAndType);
            AddteeBookingCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnAddTeeBooking);
            DeleteRowCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(RemoveItem);
        }

        public IRegionManager RegionManager { get; set; }
        public IServiceLocator ServiceLocator { get; set; }
        public IEventAggregator EventAggregator { get; set; }
        public string OpenFromWhichView { get; set; }

        public ICommand PlayerCheckedCommand { get; set; }
        public ICommand GenerateReservationResourceCommand { get; set; }
        public ICommand AddteeBookingCommand { get; set; }
        public ICommand DeleteRowCommand { get; set; }

        public bool IsEdit { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        /// <summary>
        /// Minutes between the times offered by the time pickers.
        /// </summary>
        public int Interval { get => GetPropertyValue<int>(); set => SetPropertyValue(value); }
        /// <summary>
        /// Copied into each new resource row, and used by GetCustomerPrice when there is no row to
        /// read times from.
        /// </summary>
        public string StartTime { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        public string EndTime { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        public DateTime SelectedDate { get => GetPropertyValue<DateTime>(); set => SetPropertyValue(value); }
        /// <summary>
        /// The reservation resource the dialog was opened on.
        /// </summary>
        public long ResourseTypeid { get => GetPropertyValue<long>(); set => SetPropertyValue(value); }
        public string Initials { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        /// <summary>
        /// Null for a new booking.
        /// </summary>
        public int? BookingId { get => GetPropertyValue<int?>(); set => SetPropertyValue(value); }
        public int TeeCheckInID { get => GetPropertyValue<int>(); set => SetPropertyValue(value); }
        public int HoleGroup { get => GetPropertyValue<int>(); set => SetPropertyValue(value); }
        public string Notes { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        public string BookingSource { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        public string CreatedAt { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        public string CancelledAt { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        public Visibility CreateaAndCancelled { get => GetPropertyValue<Visibility>(); set => SetPropertyValue(value); }
        public Visibility CreatedAtVisibility { get => GetPropertyValue<Visibility>(); set => SetPropertyValue(value); }
        public Visibility CancelledAtVisibility { get => GetPropertyValue<Visibility>(); set => SetPropertyValue(value); }
        public bool EmailConfirmation { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        public bool TextConfirmation { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        /// <summary>
        /// Copied into every slot's IsVirtual when saving.
        /// </summary>
        public bool isVirtualBooking { get; set; }
        public bool isFromEditClick { get; set; }
        public string ErrorMessage { get => GetPropertyValue<string>(); set => SetPropertyValue(value); }
        public bool ShowErrorMessage { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        /// <summary>
        /// True while a save is on its way to the server.
        /// </summary>
        public bool IsTeeBookingBusy { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        public double TotalAmount { get => GetPropertyValue<double>(); set => SetPropertyValue(value); }
        /// <summary>
        /// The tee sheet's player validation rules.
        /// </summary>
        public POSApp.ViewModels.Settings.TeeSheetSettingsViewModel TeeSheetSettings { get => GetPropertyValue<POSApp.ViewModels.Settings.TeeSheetSettingsViewModel>(); set => SetPropertyValue(value); }

        public PlayerDetail SelectedPlayer { get => GetPropertyValue<PlayerDetail>(); set => SetPropertyValue(value); }
        public ObservableCollection<PlayerDetail> PlayerList { get => GetPropertyValue<ObservableCollection<PlayerDetail>>(); set => SetPropertyValue(value); }
        public ObservableCollection<PlayerNum> PlrSerialNumLst { get => GetPropertyValue<ObservableCollection<PlayerNum>>(); set => SetPropertyValue(value); }
        public ObservableCollection<ReservationResourcesAndTypesDetail> ReservationResourcesAndTypesList { get => GetPropertyValue<ObservableCollection<ReservationResourcesAndTypesDetail>>(); set => SetPropertyValue(value); }
        public ReservationResourcesAndTypesDetail SelectedReservationResourcesAndTypes { get => GetPropertyValue<ReservationResourcesAndTypesDetail>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Makes the player list as long as the checked player number: rows are added or the last
        /// ones removed, and the serial numbers up to it are checked.
        /// </summary>
        public void GeneratePlayerHandler(object prm)
        {
            // Convert.ToInt32 accepts a number or numeric string, for example "3" gives 3; a null
            // parameter gives 0.
            int count = Convert.ToInt32(prm);
            while (PlayerList.Count < count)
            {
                // Numbered from the current count, so new rows continue the sequence: a list of 2
                // grows with GId 3, 4 and so on.
                PlayerList.Add(new PlayerDetail { GId = PlayerList.Count + 1 });
            }
            // Never shrinks below one row; a count of 0 on a one-row list keeps that row.
            // Shrinking removes from the end: 5 rows to 2 drops GId 5, 4 and 3.
            while (PlayerList.Count > count && PlayerList.Count > 1)
            {
                PlayerList.RemoveAt(PlayerList.Count - 1);
            }
            foreach (var serialNum in PlrSerialNumLst)
            {
                // For a count of 3, numbers 1 to 3 are checked and 4 to 8 unchecked.
                serialNum.IsChecked = serialNum.Id <= count;
            }
            // The selection is reset to the first row after every resize, and becomes null only
            // when the list is empty.
            SelectedPlayer = PlayerList.FirstOrDefault();
            UpdateTotalAmount();
        }

        /// <summary>
        /// Fills the players of an existing booking: the organiser first, then the others.
        /// </summary>
        public void GeneratePlayersFromMembers(List<TeeBookingGroupMember> members)
        {
            // An empty member list still gives one row.
            GeneratePlayerHandler(Math.Max(1, members.Count));
        }

        /// <summary>
        /// Makes the given number of resource rows, each offering the club's resource types; the
        /// first row starts on the resource and times the dialog was opened with.
        /// </summary>
        public void GenerateReservationResourceAndType(object prm)
        {
            int count = Convert.ToInt32(prm);
            // When no resource types are loaded, the rows are still made, with an empty list to
            // choose from and nothing selected.
            var types = ApplicationData.Instance.ReservationResourcesAndTypeResponse?.Record?.ReservationResourceTypes ?? new List<ReservationResourcesAndTypes>();
            var rows = new ObservableCollection<ReservationResourcesAndTypesDetail>();
            for (int i = 1; i <= count; i++)
            {
                var row = new ReservationResourcesAndTypesDetail
                {
                    GId = i,
                    ReservationResourcesAndTypes1 = types,
                    ReservationStartTime = StartTime,
                    ReservationEndTime = EndTime,
                    TimePickerInterval = "0:" + Interval + ":0",
                };
                // The same lookup runs for every row, so every row starts on the type that
                // contains the dialog's resource. When no type contains it, the row has no
                // selection.
                var type = types.FirstOrDefault(t => t.ReservationResources != null && t.ReservationResources.Any(r => r.ID == ResourseTypeid));
                if (type != null)
                {
                    row.SelectReservationResourcesAndTypes1 = type;
                    // Cannot throw, because the type was chosen only if one of its resources
                    // matches this same id.
                    row.SelectReservationResources = type.ReservationResources.First(r => r.ID == ResourseTypeid);
                }
                rows.Add(row);
            }
            // Replaces the whole collection, so earlier rows and their choices are discarded; with
            // a count of 0, the selected row becomes null.
            ReservationResourcesAndTypesList = rows;
            SelectedReservationResourcesAndTypes = rows.FirstOrDefault();
        }

        /// <summary>
        /// Asks the server for the price plans of a player (or of every player) on the given
        /// resource and the first resource row's times, and puts the first plan on each player
        /// that has none yet; isEdit keeps the plans chosen before.
        /// </summary>
        public async Task GetCustomerPrice(string reservationResourceId, PlayerDetail player = null, bool isDefault = false, bool isEdit = false, int rackRateId = 0, int classRuleId = 0)
        {
            // Either the one player given or a snapshot of the whole list, so rows added during
            // the requests are not priced.
            var players = player != null ? new List<PlayerDetail> { player } : PlayerList.ToList();
            // Times come from the selected row, else the first row, else the dialog's own
            // StartTime and EndTime.
            var row = SelectedReservationResourcesAndTypes ?? ReservationResourcesAndTypesList.FirstOrDefault();
            string start = row?.ReservationStartTime ?? StartTime;
            string end = row?.ReservationEndTime ?? EndTime;
            // Returns without a request when either time is empty or the resource id is not a
            // whole number; the players' plans and the total stay as they were.
            if (string.IsNullOrEmpty(start) || string.IsNullOrEmpty(end) || !long.TryParse(reservationResourceId, out _))
            {
                return;
            }
            foreach (var playerDetail in players)
            {
                // Wraps the callback in a task so each player's request is awaited before the next
                // one is sent.
                var source = new TaskCompletionSource<IRestResponse>();
                POSDataAccess.GetResevationTeeBookingPrice(playerDetail.CustomerId ?? 0, ApplicationData.Instance.SelectedCourse.ID, ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    start, Convert.ToDateTime(end, CultureInfo.InvariantCulture).TimeOfDay, 18, reservationResourceId, BookingId ?? 0, rackRateId, classRuleId, x => source.SetResult(x));
                var response = await source.Task;
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    // Unauthorized or any other failed reply ends the loop at once: later players
                    // keep their old plans and the total is not recomputed.
                    return;
                }
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, response);
                    return;
                }
                var result = JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>(response.Content);
                // A reply without records skips only this player.
                if (result?.Record == null)
                {
                    continue;
                }
                // The first plan is the lowest DisplaySequence, and the cheapest among equal
                // sequences; for example, (seq 1, 30), (seq 1, 20) and (seq 0, 50) put the 50 plan
                // first.
                var plans = result.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).ToList();
                // Invoke waits for the UI thread, so the plans are set before the next request and
                // before the total is summed.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    playerDetail.CustomerPricingPlans = new ObservableCollection<PriceInfo>(plans);
                    // Without isEdit the first plan always replaces the current one; with isEdit,
                    // a plan already chosen is kept and only empty ones are filled.
                    if (!isEdit || playerDetail.SelectPricePlan == null)
                    {
                        playerDetail.SelectPricePlan = plans.FirstOrDefault();
                    }
                });
            }
            UpdateTotalAmount();
        }

        /// <summary>
        /// The total of the chosen price plans of all players.
        /// </summary>
        public void UpdateTotalAmount()
        {
            // Players with no plan add nothing, and an empty list gives 0.
            TotalAmount = PlayerList.Where(p => p.SelectPricePlan != null).Sum(p => p.SelectPricePlan.Price);
        }

        /// <summary>
        /// Removes a player row; the first row is only cleared.
        /// </summary>
        private void RemoveItem(object item)
        {
            var player = item as PlayerDetail;
            // Anything that is not a player in this list is ignored.
            if (player == null || PlayerList.IndexOf(player) < 0)
            {
                return;
            }
            // The first row is cleared instead of removed, so the list keeps at least one row;
            // clearing its plan also takes its price out of the total.
            if (player.GId == 1)
            {
                player.CustomerId = null;
                player.FirstName = null;
                player.LastName = null;
                player.EmalAddress = null;
                player.MobileNum = null;
                player.Search = null;
                player.SelectPricePlan = null;
            }
            else
            {
                PlayerList.Remove(player);
                // Renumbers from 1 so GIds stay continuous: removing GId 2 of 4 turns 1, 3, 4 into
                // 1, 2, 3. New rows from GeneratePlayerHandler then continue from the count.
                int gid = 1;
                foreach (var p in PlayerList)
                {
                    p.GId = gid++;
                }
            }
            UpdateTotalAmount();
        }

        /// <summary>
        /// Saves the booking: a new one (status "Reserve" or "Checkin" as the parameter says) or the
        /// edited one. IsTeeBookingBusy stays true while the request is out.
        /// </summary>
        private void OnAddTeeBooking(object prm)
        {
            // Only rows with a resource chosen become slots; other rows are left out of the
            // request without a message.
            var rows = ReservationResourcesAndTypesList.Where(r => r.SelectReservationResources != null).ToList();
            if (!rows.Any())
            {
                ErrorMessage = "Please select a resource.";
                ShowErrorMessage = true;
                return;
            }
            // Any earlier error is cleared before the request is built.
            ErrorMessage = string.Empty;
            ShowErrorMessage = false;
            // Every player row is sent, including empty ones, and Players is the row count. The
            // first row is the organiser. Check-in status is set only when the parameter is the
            // string "Checkin". A plan's rule id goes to RACKRateId when RuleType is exactly
            // "Rack", to ClassRuleId when it is exactly "CLASS", and to neither otherwise. Holes
            // and HoleGroup are fixed values.
            var body = new TeeBookingRequestBody
            {
                Id = BookingId ?? 0,
                Holes = 18,
                Players = PlayerList.Count,
                BookingTotal = TotalAmount,
                TeeDate = SelectedDate.ToString("yyyy-MM-dd"),
                CourseId = ApplicationData.Instance.SelectedCourse.ID.ToString(),
                Notes = Notes,
                BookingClerkName = Initials,
                SendConfirmationEmail = EmailConfirmation,
                SendConfirmationText = TextConfirmation,
                TeeBookingSlots = rows.Select(r => new TeeBookingSlot
                {
                    ID = r.TeeBookingSlotId,
                    StartTime = r.ReservationStartTime,
                    EndTime = r.ReservationEndTime,
                    HoleGroup = "front",
                    IsVirtual = isVirtualBooking,
                    ReservationResourceId = r.SelectReservationResources.ID,
                }).ToList(),
                TeeBookingGroupMember = PlayerList.Select((p, i) => new TeeBookingGroupMember
                {
                    ID = p.Id,
                    CustomerId = p.CustomerId,
                    GolferId = p.GolferId,
                    FirstName = p.FirstName,
                    LastName = p.LastName,
                    Email = p.EmalAddress,
                    MobileNo = p.MobileNum,
                    IsOrganiser = i == 0,
                    CheckInStatus = prm as string == "Checkin" ? "CheckedIn" : null,
                    Price = p.SelectPricePlan?.Price,
                    ClassName = p.SelectPricePlan?.ClassName,
                    RACKRateId = p.SelectPricePlan?.RuleType == "Rack" ? p.SelectPricePlan.RuleId : null,
                    ClassRuleId = p.SelectPricePlan?.RuleType == "CLASS" ? p.SelectPricePlan.RuleId : null,
                    PunchCardRateId = p.SelectPricePlan?.PunchCardRateId,
                }).ToList(),
            };
            // Set before the request goes out; every path of the callback sets it back to false.
            IsTeeBookingBusy = true;
            Action<IRestResponse> callback = x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsTeeBookingBusy = false;
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // A non-OK reply shows the error through the shared handler and keeps the dialog's
                // data, so the user can save again.
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    ShowErrorMessage = true;
                    IsTeeBookingBusy = false;
                    HandleUnprocessableResponseErrorMessage(true, x);
                    return;
                }
                var result = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsTeeBookingBusy = false;
                    // Status 0 means the server refused the booking: its message is shown and
                    // nothing is reloaded. Any other result, including a null one, counts as
                    // success.
                    if (result != null && result.Status == 0)
                    {
                        ErrorMessage = result.Message;
                        ShowErrorMessage = true;
                        return;
                    }
                    // Static, so clearing it here clears it for every open dialog.
                    isDirty = false;
                    reservationsViewModel?.GetReservationTeeBookingData(null, false);
                }));
            };
            // A booking id selects an update, and its absence an add; both requests use the same
            // callback.
            if (BookingId.HasValue)
            {
                POSDataAccess.UpdateReservationTeeBooking(body, callback);
            }
            else
            {
                POSDataAccess.AddReservationTeeBookings(body, callback);
            }
        }
    }
}

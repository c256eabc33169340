/*
 * Loads an existing tee booking into the add/edit popup so it can be changed.
 * LoadEditBookingWindow reads the appointment picked on the reserve tee sheet (EditObj) and the
 * cached bookings for the day. LoadEditBookingWindow1 takes a TeeBooking object and first rebuilds
 * each slot's TeeBooking list from it. Both loaders then set times and schedule bounds, pick holes
 * through HolesChecked, put the organiser first, build players, set buttons by OpenFromWhichView,
 * and copy member details and pricing into PlayerList. Each player's price is awaited in turn, and
 * then the total and the player count are checked. HolesChecked and RefreshPlayerList also serve
 * hole changes, and GetTeeSheetResourcesList filters course resources by the course's
 * implementation.
 */
using System;
using System.Globalization;
using RestSharp;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Generic;
using POSApp.Data.DataModels;
using System.Linq;
using POSApp.Models;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using System.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Telerik.Windows.Controls;
using Microsoft.Web.WebView2.Core;
using System.Data;

namespace POSApp.ViewModels
{
    /// <summary>
    /// This is partial code of AddEditTeeBookingPopupViewModel for Edit Tee booking 
    /// and Load Edit Booking Window
    /// </summary>
    public partial class AddEditTeeBookingPopupViewModel : ViewModelBase
    {
        /// Method to load edit booking window
        /// <param name="editTeebookingObject"></param>
        private async void LoadEditBookingWindow(customAppt editTeebookingObject)
        {
            // The JSON round trip builds new TeeBookingGroupMember instances, so ordering and
            // reading members below works on a separate list from EditObj.MemBerList.
            var obj = JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(JsonConvert.SerializeObject(EditObj.MemBerList));
            // Minutes is the minute component of the schedule TimeSpan, so a 10-minute tee
            // interval gives 10.
            Interval = reserveTeeViewModelObj.Interval.Interval.Minutes;
            StartTime = EditObj.Start.ToString("HH:mm", CultureInfo.InvariantCulture);
            EndTime = EditObj.End.ToString("HH:mm", CultureInfo.InvariantCulture);
            // DayOfWeek prints its enum name, so a start at half past seven on a Saturday gives
            // "Saturday 07:30".
            BookingTime = EditObj.Start.Date.DayOfWeek+" "+EditObj.Start.ToString("HH:mm", CultureInfo.InvariantCulture);
            SelectedDate = EditObj.Start.Date;
            ScheduleEndTime = reserveTeeViewModelObj.EndTime;
            Notes = EditObj.Notes;
            Initials = EditObj.BookingClerkName;
            SelectedDateScheduleStartTime = reserveTeeViewModelObj.StartTime;
            SelectedDateScheduleInterval = reserveTeeViewModelObj.TimeInterval;
            // The last start offered is one interval before the schedule end; for example, an end
            // of 18:00 with a 10-minute interval gives 17:50.
            SelectedDateScheduleEndTime = reserveTeeViewModelObj.EndTime.Subtract(SelectedDateScheduleInterval);
            SelectedLotteryStartEndTimeRestrict = EditObj.Start.TimeOfDay;
            // Lottery bounds default from the start of the day's schedule up to this booking's own
            // start time.
            SelectedLotteryEarliestStartingTime = SelectedDate.Date.Add(SelectedDateScheduleStartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            SelectedLotteryLatestStartingTime = StartTime;
            // Every slot on the date that belongs to this booking, matched through the first
            // TeeBooking of each slot. A slot with an empty TeeBooking list is skipped.
            TeeBookingSlotsforTeeTurnExistingList = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == EditObj.TeeBookingId).ToList();
            
            // This is the slot the user clicked on the tee sheet, found by its ID in the cached
            // slots for the date.
            SelectedTeeBookingSlotsforTeeTurn = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
              .FirstOrDefault(x => x.ID == reserveTeeViewModelObj.SelectedAppointment.ID);
            // The turn slot is the first other slot of the same booking; it is null when the
            // booking holds only the clicked slot.
            SelectedTeeTurnSlot = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault(s => s.ID != reserveTeeViewModelObj.SelectedAppointment.ID);

            // This runs the same match as the tee-turn list above, but the result is kept in its
            // own property for the existing-slot list.
            ExistingTeeBookingSlotsList = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.Where(x => x.TeeBooking.FirstOrDefault()?.Id == EditObj.TeeBookingId).ToList();
            SelectedTeeBookingSlots = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots.FirstOrDefault(x => x.ID == reserveTeeViewModelObj.SelectedAppointment.ID);
            // Hole is a string on EditObj. Any value other than "18" or "9" leaves both hole flags
            // as they were and skips HolesChecked.
            if (EditObj.Hole == "18")
            {
                IsEighteenHoleChecked = true;
                HolesChecked("18");
            }
            else if (EditObj.Hole == "9")
            {
                IsNineHoleChecked = true;
                HolesChecked("9");
            }

            BookingId = EditObj.TeeBookingId;
            TeeCheckInID = EditObj.ID;
            // A source of "Web" is shown as Online, and any other source is shown under its own
            // name.
            if (reserveTeeViewModelObj.GetTeeBooking(EditObj.ID).BookingSource == "Web")
            {
                BookingSource = "Booking Source : Online";
            }
            else
            {
                BookingSource = "Booking Source : " + reserveTeeViewModelObj.GetTeeBooking(EditObj.ID).BookingSource;
            }
            // Only the first member flagged as organiser is placed at the front. Members flagged
            // as organiser after it are not added, because the next range takes only
            // non-organisers.
            var organiser = obj.Where(x => x.IsOrganiser).FirstOrDefault();
            List<TeeBookingGroupMember> sortedMembers = new List<TeeBookingGroupMember>();

            // Add the organiser if it's not null
            if (organiser != null)
            {
                sortedMembers.Add(organiser);
            }

            // Add the rest of the members
            sortedMembers.AddRange(obj.Where(x => !x.IsOrganiser).ToList());

            // The loop below indexes PlayerList by member position, so it depends on PlayerList
            // having an entry for each sorted member after this call.
            GeneratePlayersFromMembers(sortedMembers);

            // From the reserve tee sheet, the add, split, edit and quick-pay buttons show. From
            // the lottery sheet, only the reserve button shows, relabelled "Request", and the
            // lottery time pickers are enabled. From any other view, only save-edit shows.
            if (OpenFromWhichView == "ReserveTeeView")
            {
                BtnReserveVisibility = false;
                BtnAddBookingVisibility = true;
                BtnSplitReserveVisibility = true;
                BtnEditBookingVisibility = true;
                BtnQuickPayBookingVisibility = true;
                BtnSaveEditBookingVisibility = false;
                ReserveBtnContent = "Reserve";
            }
            else if (OpenFromWhichView == "LotterySheetView")
            {
                BtnReserveVisibility = true;
                BtnAddBookingVisibility = false;
                BtnSplitReserveVisibility = false;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = false;
                BtnSaveEditBookingVisibility = false;
                LotteryTimeAvailability = true;
                ReserveBtnContent = "Request";
            }
            else
            {
                BtnReserveVisibility = false;
                BtnAddBookingVisibility = false;
                BtnSplitReserveVisibility = false;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = false;
                BtnSaveEditBookingVisibility = true;
                ReserveBtnContent = "Reserve";
            }

            // icnt runs from 1 to the member count, and icnt - 1 keeps PlayerList and
            // sortedMembers aligned position by position, with the organiser in slot 0.
            for (int icnt = 1; icnt <= sortedMembers.Count; icnt++)
            {
                //Global member detail update
                //Added customerId to avoid duplicate new member accounts if existing member getting changed
                PlayerList[icnt - 1].CustomerId = sortedMembers[icnt - 1].CustomerId;

                PlayerList[icnt - 1].GolferId = sortedMembers[icnt - 1].GolferId;
                PlayerList[icnt - 1].IsOrganiser = sortedMembers[icnt - 1].IsOrganiser;
                PlayerList[icnt - 1].Search = sortedMembers[icnt - 1].LastName;
                PlayerList[icnt - 1].FirstName = sortedMembers[icnt - 1].FirstName;
                PlayerList[icnt - 1].LastName = sortedMembers[icnt - 1].LastName;
                PlayerList[icnt - 1].MemberNum = sortedMembers[icnt - 1].MembershipId;
                PlayerList[icnt - 1].EmalAddress = sortedMembers[icnt - 1].Email;
                PlayerList[icnt - 1].MobileNum = sortedMembers[icnt - 1].MobileNo;
                PlayerList[icnt - 1].Id = sortedMembers[icnt - 1].ID;
                PlayerList[icnt - 1].CartNumber = sortedMembers[icnt - 1].CartNumber;
                PlayerList[icnt - 1].Notes = sortedMembers[icnt - 1].Notes;

                //Player pricing details update
                PlayerList[icnt - 1].SelectPricePlan = new PriceInfo()
                {
                    Price = sortedMembers[icnt - 1].Price ?? 0,
                    RuleId = (!sortedMembers[icnt - 1].RACKRateId.HasValue) ? sortedMembers[icnt - 1].ClassRuleId : sortedMembers[icnt - 1].RACKRateId,
                    ClassName = sortedMembers[icnt - 1].ClassName,
                    RuleType = (!sortedMembers[icnt - 1].RACKRateId.HasValue) ? "CLASS" : "Rack",
                    IsCart = sortedMembers[icnt - 1].ClassName.Contains("Ride") ? true : false
                };
                // In the plan above, a member with a RACKRateId gets RuleType "Rack" and that id;
                // otherwise it gets "CLASS" and ClassRuleId. A null Price becomes 0, and IsCart is
                // true when ClassName contains "Ride" (case-sensitive). IsHistoryBooking is true
                // whenever the member carries a TeePricingPlanId.
                PlayerList[icnt - 1].IsHistoryBooking = sortedMembers[icnt - 1].TeePricingPlanId.HasValue;
                // Unwrap makes the await cover the inner async lambda, so each player's pricing
                // finishes before the loop moves on and before UpdateTotalAmount reads the totals.
                await Task.Factory.StartNew(async () =>
                {
                    // Because the task is awaited before icnt is incremented, the captured icnt
                    // still points at this player when the lambda runs.
                    await GetCustomerPrice(PlayerList[icnt - 1], true, true);
                }).Unwrap();
            }

            // IsFirstTime is set on every player only after all price lookups have returned.
            PlayerList.ToList().ForEach(x => x.IsFirstTime = true);
            UpdateTotalAmount();
            // The serial-number entry for the member count is ticked; three members tick index 2.
            // At least one member is needed, since no members would give index -1.
            PlrSerialNumLst[sortedMembers.Count - 1].IsChecked = true;
            var visibleItemsCount = PlrSerialNumLst.Where(p => p.Visibility == "Visible").Count();
            // If, for example, 4 serial entries are visible and the booking has 5 members, the
            // message reads "You can't book more than 4 golfers." Otherwise any earlier message is
            // cleared.
            if (visibleItemsCount < sortedMembers.Count)
            {
                ErrorMessage = string.Format("You can't book more than {0} golfers.", visibleItemsCount);
                ShowErrorMessage = true;
            }
            else
            {
                this.ErrorMessage = string.Empty;
                this.ShowErrorMessage = false;
            }

            // Turn-slot selection needs the BlockTurnTimes setting and an 18-hole booking. A
            // missing Settings object converts to false.
            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && NumOfHolesChecked == 18;
            // The busy flag is cleared only after pricing, totals and the player-count check have
            // all run.
            IsBusy = false;
        }

        /// Method to load edit booking window
        /// <param name="reservedTeeBooking"></param>
        private async void LoadEditBookingWindow1(object reservedTeeBooking)
        {
            // The argument must be a TeeBooking; with any other object the cast yields null and
            // the loop below cannot run.
            TeeBooking teebooking = reservedTeeBooking as TeeBooking;
            foreach (var slot in teebooking.TeeBookingSlots)
            {
                // Each slot gets a fresh one-item TeeBooking list carrying this booking's fields.
                // Slots then match the booking through TeeBooking.FirstOrDefault(), the same way
                // the cached slots do in the other loader.
                slot.TeeBooking = new List<TeeBooking>();
                slot.TeeBooking.Add(new TeeBooking()
                {
                    Id = teebooking.Id,
                    BookingClerkName = teebooking.BookingClerkName,
                    BookingTotal = teebooking.BookingTotal,
                    BookingSource = teebooking.BookingSource,
                    CancelledAt = teebooking.CancelledAt,
                    CancelledBy = teebooking.CancelledBy,
                    Carts = teebooking.Carts,
                    CartTotal = teebooking.CartTotal,
                    CheckInStatus = teebooking.CheckInStatus,
                    CourseId = teebooking.CourseId,
                    CreatedAt = teebooking.CreatedAt,
                    DiscountAmount = teebooking.DiscountAmount,
                    Holes = teebooking.Holes,
                    IsVirtual = teebooking.IsVirtual,
                    Notes = teebooking.Notes,
                    Orderdate = teebooking.Orderdate,
                    OrderId = teebooking.OrderId,
                    PaymentStatus = teebooking.PaymentStatus,
                    Players = teebooking.Players,
                    ReservationResourceId = teebooking.ReservationResourceId,
                    ReservationResourceName = teebooking.ReservationResourceName,
                    TaxAmount = teebooking.TaxAmount,
                    TeeBookingGroupMember = teebooking.TeeBookingGroupMember,
                    TeeBookingRepetitionId = teebooking.TeeBookingRepetitionId,
                    TeeDate = teebooking.TeeDate
                });
                // Each slot also gets the booking's group members.
                slot.TeeBookingGroupMember = teebooking.TeeBookingGroupMember;
            }
            // The earliest slot by start time of day drives the times below; slots at "08:10" and
            // "08:00" pick the 08:00 slot. With no slots this is null and the parsing below fails.
            var TeeBookingSlot = teebooking.TeeBookingSlots.OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay).FirstOrDefault();
            // The round trip gives a separate member list to sort and read, built from the
            // booking's TeeBookingGroupMember.
            var obj = JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(JsonConvert.SerializeObject(teebooking.TeeBookingGroupMember));
            Interval = reserveTeeViewModelObj.Interval.Interval.Minutes;
            // The start and end times are formed on the current SelectedDate's day from the
            // earliest slot's time strings.
            StartTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime)).ToString("HH:mm", CultureInfo.InvariantCulture);
            EndTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.EndTime)).ToString("HH:mm", CultureInfo.InvariantCulture);
            // This format gives the weekday name, abbreviated month, day, year and a 12-hour time
            // with AM/PM, all in invariant culture.
            BookingTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime)).ToString("dddd, MMM dd, yyyy - h:mm tt", CultureInfo.InvariantCulture);
            // Taking .Date drops the time again, so for a start under 24 hours SelectedDate ends
            // up at midnight of the same day.
            SelectedDate = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime)).Date;
            ScheduleEndTime = reserveTeeViewModelObj.EndTime;
            Notes = teebooking.Notes;
            Initials = teebooking.BookingClerkName;
            SelectedDateScheduleStartTime = reserveTeeViewModelObj.StartTime;
            SelectedDateScheduleInterval = reserveTeeViewModelObj.TimeInterval;
            SelectedDateScheduleEndTime = reserveTeeViewModelObj.EndTime.Subtract(SelectedDateScheduleInterval);
            // Unlike the first loader, the restrict time comes from parsing the earliest slot's
            // start string rather than from an appointment's DateTime.
            SelectedLotteryStartEndTimeRestrict = TimeSpan.Parse(TeeBookingSlot.StartTime);
            SelectedLotteryEarliestStartingTime = SelectedDate.Date.Add(SelectedDateScheduleStartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            SelectedLotteryLatestStartingTime = StartTime;
            // Here every slot of the passed booking is used directly, with no lookup in the day's
            // cached bookings.
            TeeBookingSlotsforTeeTurnExistingList = teebooking.TeeBookingSlots.ToList();

            SelectedTeeBookingSlotsforTeeTurn = teebooking.TeeBookingSlots
              .FirstOrDefault(x => x.ID == TeeBookingSlot.ID);
            // The turn slot is the first slot other than the earliest one, or null for a
            // single-slot booking.
            SelectedTeeTurnSlot = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault(x => x.ID != TeeBookingSlot.ID);

            ExistingTeeBookingSlotsList = teebooking.TeeBookingSlots.ToList();
            SelectedTeeBookingSlots = teebooking.TeeBookingSlots.FirstOrDefault(x => x.ID == TeeBookingSlot.ID);
            // A lottery request on the booking replaces the default earliest and latest times set
            // a few lines above.
            SelectedLotteryRequest = teebooking.LotteryRequest;
            if (SelectedLotteryRequest != null)
            {
                SelectedLotteryEarliestStartingTime = SelectedLotteryRequest.EarliestStartTime;
                SelectedLotteryLatestStartingTime = SelectedLotteryRequest.LatestStartTime;
            }
            // Holes is numeric here, and any value other than 18 or 9 leaves the hole flags
            // unchanged.
            if (teebooking.Holes == 18)
            {
                IsEighteenHoleChecked = true;
                HolesChecked("18");
            }
            else if (teebooking.Holes == 9)
            {
                IsNineHoleChecked = true;
                HolesChecked("9");
            }

            BookingId = teebooking.Id;
            // The check-in ID is the earliest slot's ID, not the clicked appointment's ID as in
            // the first loader.
            TeeCheckInID = TeeBookingSlot.ID;
            if (teebooking.BookingSource == "Web")
            {
                BookingSource = "Booking Source : Online";
            }
            else
            {
                BookingSource = "Booking Source : " + teebooking.BookingSource;
            }

            // As in the first loader, only the first organiser leads, and the other members follow
            // in their original order.
            var organiser = obj.Where(x => x.IsOrganiser).FirstOrDefault();
            List<TeeBookingGroupMember> sortedMembers = new List<TeeBookingGroupMember>();

            // Add the organiser if it's not null
            if (organiser != null)
            {
                sortedMembers.Add(organiser);
            }

            // Add the rest of the members
            sortedMembers.AddRange(obj.Where(x => !x.IsOrganiser).ToList());

            GeneratePlayersFromMembers(sortedMembers);

            // The button visibility rules match those in LoadEditBookingWindow for the same view
            // names.
            if (OpenFromWhichView == "ReserveTeeView")
            {
                BtnReserveVisibility = false;
                BtnAddBookingVisibility = true;
                BtnSplitReserveVisibility = true;
                BtnEditBookingVisibility = true;
                BtnQuickPayBookingVisibility = true;
                BtnSaveEditBookingVisibility = false;
                ReserveBtnContent = "Reserve";
            }
            else if (OpenFromWhichView == "LotterySheetView")
            {
                BtnReserveVisibility = true;
                BtnAddBookingVisibility = false;
                BtnSplitReserveVisibility = false;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = false;
                BtnSaveEditBookingVisibility = false;
                LotteryTimeAvailability = true;
                ReserveBtnContent = "Request";
            }
            else
            {
                BtnReserveVisibility = false;
                BtnAddBookingVisibility = false;
                BtnSplitReserveVisibility = false;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = false;
                BtnSaveEditBookingVisibility = true;
                ReserveBtnContent = "Reserve";
            }

            // Members are copied onto PlayerList by position, so member n fills player slot n - 1.
            for (int icnt = 1; icnt <= sortedMembers.Count; icnt++)
            {
                //Global member detail update
                //Added customerId to avoid duplicate new member accounts if existing member getting changed
                PlayerList[icnt - 1].CustomerId = sortedMembers[icnt - 1].CustomerId;

                PlayerList[icnt - 1].GolferId = sortedMembers[icnt - 1].GolferId;
                PlayerList[icnt - 1].IsOrganiser = sortedMembers[icnt - 1].IsOrganiser;
                PlayerList[icnt - 1].Search = sortedMembers[icnt - 1].LastName;
                PlayerList[icnt - 1].FirstName = sortedMembers[icnt - 1].FirstName;
                PlayerList[icnt - 1].LastName = sortedMembers[icnt - 1].LastName;
                PlayerList[icnt - 1].MemberNum = sortedMembers[icnt - 1].MembershipId;
                PlayerList[icnt - 1].EmalAddress = sortedMembers[icnt - 1].Email;
                PlayerList[icnt - 1].MobileNum = sortedMembers[icnt - 1].MobileNo;
                PlayerList[icnt - 1].Id = sortedMembers[icnt - 1].ID;
                PlayerList[icnt - 1].CartNumber = sortedMembers[icnt - 1].CartNumber;
                PlayerList[icnt - 1].Notes = sortedMembers[icnt - 1].Notes;
                PlayerList[icnt - 1].Id = sortedMembers[icnt - 1].ID;

                //Player pricing details update
                if(sortedMembers[icnt - 1].SelectedCustomerPricingPlans == null)
                {
                    // When the member has no saved plan, one is built from its stored fields using
                    // the same Rack/CLASS and "Ride" rules as the first loader.
                    PlayerList[icnt - 1].SelectPricePlan = new PriceInfo()
                    {
                        Price = sortedMembers[icnt - 1].Price ?? 0,
                        RuleId = (!sortedMembers[icnt - 1].RACKRateId.HasValue) ? sortedMembers[icnt - 1].ClassRuleId : sortedMembers[icnt - 1].RACKRateId,
                        ClassName = sortedMembers[icnt - 1].ClassName,
                        RuleType = (!sortedMembers[icnt - 1].RACKRateId.HasValue) ? "CLASS" : "Rack",
                        IsCart = sortedMembers[icnt - 1].ClassName.Contains("Ride") ? true : false
                    };
                }
                else
                {
                    // A plan already carried on the member is assigned as is, so its rule and
                    // price are not rebuilt.
                    PlayerList[icnt - 1].SelectPricePlan = sortedMembers[icnt - 1].SelectedCustomerPricingPlans;
                }
                PlayerList[icnt - 1].IsHistoryBooking = sortedMembers[icnt - 1].TeePricingPlanId.HasValue;

                // Awaiting the unwrapped task finishes this player's price lookup before icnt
                // advances and before the totals are updated.
                await Task.Factory.StartNew(async () =>
                {
                    await GetCustomerPrice(PlayerList[icnt - 1], true, true);
                }).Unwrap();
            }

            PlayerList.ToList().ForEach(x => x.IsFirstTime = true);
            UpdateTotalAmount();
            // This assumes at least one member, as in the first loader; the last member's serial
            // entry is ticked.
            PlrSerialNumLst[sortedMembers.Count - 1].IsChecked = true;
            var visibleItemsCount = PlrSerialNumLst.Where(p => p.Visibility == "Visible").Count();
            if (visibleItemsCount < sortedMembers.Count)
            {
                ErrorMessage = string.Format("You can't book more than {0} golfers.", visibleItemsCount);
                ShowErrorMessage = true;
            }
            else
            {
                this.ErrorMessage = string.Empty;
                this.ShowErrorMessage = false;
            }

            // Turn slots again require BlockTurnTimes and the 18 holes set by HolesChecked above.
            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && NumOfHolesChecked == 18;
            IsBusy = false;
        }

        /// <summary>
        /// Get tee sheet resources list
        /// </summary>
        private void GetTeeSheetResourcesList()
        {
            // A new dictionary is created on each call, so earlier selections are not kept.
            SelectedTeesheetResourcesList = new Dictionary<string, string>();
            Dictionary<string, string> localDict= CommonFunctions.GetCourseTeesheetResourceListFromCourseID(CourseID);

            // The implementation name decides which resource keys are kept. The comparisons below
            // lower-case the key, so "Front" and "front" match alike.
            CourseResourseImplementationSelected = CommonFunctions.GetCourseTeesheetResourceImplementationFromCourseID(CourseID);
            if (CourseResourseImplementationSelected == "Front")
            {
                // With "Front", only the entry whose key is front is kept.
                SelectedTeesheetResourcesList.AddRange(localDict.Where(a => a.Key.ToLower() == "front"));
            }
            else if (CourseResourseImplementationSelected == "Front Middle and Back")
            {
                // With "Front Middle and Back", all course resources are kept.
                SelectedTeesheetResourcesList.AddRange(localDict);
            }
            else
            {
                // Any other implementation name, including none, keeps every resource except
                // middle.
                SelectedTeesheetResourcesList.AddRange(localDict.Where(a => a.Key.ToLower() != "middle"));
            }
            // The display list holds the kept values in the dictionary's enumeration order.
            TeesheetResourcesList = SelectedTeesheetResourcesList.Values.ToList();
        }
        /// <summary>
        /// Sets the hole selection from "9" or "18", passes the count to the turn-time handling,
        /// and reprices existing players. In the two loaders it runs before
        /// GeneratePlayersFromMembers, so any repricing here uses PlayerList as it stood at that
        /// moment.
        /// </summary>
        private void HolesChecked(string num)
        {
            IsNineHoleChecked = num == "9";
            IsEighteenHoleChecked = num == "18";
            // int.Parse needs a numeric string; both loaders pass only "9" or "18".
            NumOfHolesChecked = int.Parse(num);

            //Start of Adding Logic for TurnTimesHole
            HolesCheckedTeeTrunOn(NumOfHolesChecked.ToString());
            //End of Adding Logic for TurnTimesHole
            if (this.PlayerList == null) return;
            // Repricing runs with isDefault true and isEdit false. The call is not awaited, so
            // HolesChecked returns before the prices are updated.
            RefreshPlayerList(true, false);
        }

        /// <summary>
        /// The method is async void, so callers cannot await it. Iterating a ToList snapshot means
        /// the loop does not enumerate PlayerList itself while the awaits are pending.
        /// </summary>
        public async void RefreshPlayerList(bool isDefault, bool isEdit)
        {
            // Each player's price lookup finishes before the next starts, and the total is
            // updated once all of them are done.
            foreach (var player in PlayerList.ToList())
            {
                await GetCustomerPrice(player, isDefault, isEdit);
            }
            UpdateTotalAmount();
        }
        private bool CanHolesCheckedHandler(string num)
        {
            // The method returns true for every argument.
            return true;
        }
    }

}

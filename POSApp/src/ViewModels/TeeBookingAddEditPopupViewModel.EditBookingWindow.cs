/*
 * Fills the tee-booking add/edit popup with an existing booking so it can be changed. One entry
 * point starts from a schedule appointment, reading the booking through EditObj and the day's
 * cached slots in ApplicationData. The other starts from a TeeBooking object and takes the slots
 * from the booking itself. Both copy schedule bounds from reserveTeeViewModelObj, set the hole
 * count through HolesChecked, put the organiser first, fill PlayerList and price each player one
 * at a time before totalling. HolesChecked also reprices every player, and
 * GetTeeSheetResourcesList builds the resource names that the hole-group selection searches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Printing.IndexedProperties;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using POSApp.Data;
using POSApp.Data.DataModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using System.Data;
using System.Windows.Controls;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Take Tee Booking View Model
    /// </summary>
    public partial class TeeBookingAddEditPopupViewModel : AddEditTeeBookingPopupViewModel, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Load the Edit booking Window from Reserve Tee View Window.
        /// </summary>
        /// <param name="editTeebookingObject"></param>
        private async void LoadEditBookingWindow(customAppt editTeebookingObject)
        {
            // The JSON round trip builds new member objects, so reordering and editing them below
            // does not touch the list held by EditObj.
            List<TeeBookingGroupMember> editTeeBookingObject = Newtonsoft.Json.JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(
                Newtonsoft.Json.JsonConvert.SerializeObject(EditObj.MemBerList));

            // Minutes is the minutes part of the TimeSpan, not its total, so an interval of 0:10
            // gives 10 and one of 1:00 gives 0.
            Interval = reserveTeeViewModelObj.Interval.Interval.Minutes;
            StartTime = EditObj.Start.ToString("HH:mm", CultureInfo.InvariantCulture);
            EndTime = EditObj.End.ToString("HH:mm", CultureInfo.InvariantCulture);
            // Gives the weekday name followed by the 24-hour start, for example "Saturday 07:30".
            BookingTime = EditObj.Start.Date.DayOfWeek.ToString() + " " + EditObj.Start.ToString("HH:mm", CultureInfo.InvariantCulture);
            SelectedDate = EditObj.Start.Date;
            ScheduleEndTime = reserveTeeViewModelObj.EndTime;
            Notes = EditObj.Notes;
            Initials = EditObj.BookingClerkName;
            SelectedDateScheduleStartTime = reserveTeeViewModelObj.StartTime;
            SelectedDateScheduleInterval = reserveTeeViewModelObj.TimeInterval;
            // This is the start of the last slot: a schedule ending at 18:00 with a 0:10 interval
            // gives 17:50.
            SelectedDateScheduleEndTime = reserveTeeViewModelObj.EndTime.Subtract(SelectedDateScheduleInterval);
            SelectedLotteryStartEndTimeRestrict = EditObj.Start.TimeOfDay;
            // Lottery defaults run from the schedule's first slot on the selected date up to this
            // booking's own start time.
            SelectedLotteryEarliestStartingTime = SelectedDate.Date.Add(SelectedDateScheduleStartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            SelectedLotteryLatestStartingTime = StartTime;
            // A slot on the date without a nested TeeBooking is skipped.
            TeeBookingSlotsforTeeTurnExistingList = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                   .Where(x => x.TeeBooking.FirstOrDefault()?.Id == EditObj.TeeBookingId)
                   .ToList();

            // Picks the cached slot of the clicked appointment; it is null if that slot is not in
            // the day's data.
            SelectedTeeBookingSlotsforTeeTurn = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                .FirstOrDefault(x => x.ID == reserveTeeViewModelObj.SelectedAppointment.ID);

            // For a booking spread over two slots, such as a front and a back nine, this is the
            // slot that was not clicked, or null for a single-slot booking.
            SelectedTeeTurnSlot = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault(s => s.ID != reserveTeeViewModelObj.SelectedAppointment.ID);


            // Same filter as the turn list above, kept as its own list.
            ExistingTeeBookingSlotsList = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                  .Where(x => x.TeeBooking.FirstOrDefault()?.Id == EditObj.TeeBookingId)
                  .ToList();

            SelectedTeeBookingSlots = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
              .FirstOrDefault(x => x.ID == reserveTeeViewModelObj.SelectedAppointment.ID);

            // Hole is compared as text here; any value other than "18" or "9" leaves the hole
            // flags as they were and skips repricing.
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
            // On this path the source label is always POS, whatever the booking recorded.
            BookingSource = "Booking Source : POS ";
            // The first member flagged as organiser goes first and the rest keep their order; a
            // second member flagged as organiser would be in neither part and is left out.
            var selelectedMember = editTeeBookingObject.Where(x => x.IsOrganiser).FirstOrDefault();

            var sortedMembers = new List<TeeBookingGroupMember>();

            if (selelectedMember != null)
            {
                sortedMembers.Add(selelectedMember);
            }

            sortedMembers.AddRange(editTeeBookingObject.Where(x => !x.IsOrganiser).ToList());
            // PlayerList is indexed by sortedMembers positions below, so it must hold at least as
            // many entries as there are members.
            GeneratePlayersFromMembers(sortedMembers);

            // HoleGroup 1, 2 and 3 select the front, back and middle resource by substring match;
            // other values leave both selections unchanged, and no match gives null.
            if (HoleGroup == 2)
            {
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
            }
            else if (HoleGroup == 1)
            {
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
            }
            else if (HoleGroup == 3)
            {
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
            }

            // The view that opened the popup decides which buttons show. From the lottery sheet
            // the reserve button reads "Request" and lottery times become editable.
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

            CancelledAtVisibility = System.Windows.Visibility.Collapsed;

            // Player loop
            for (var icnt = 1; icnt <= sortedMembers.Count; icnt++)
            {
                // Each sorted member is copied into the player at the same index, with the search
                // box seeded with the last name.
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
                // A member with a stored pricing plan id is flagged as a history booking.
                PlayerList[icnt - 1].IsHistoryBooking = sortedMembers[icnt - 1].TeePricingPlanId.HasValue;

                // StartNew with an async lambda returns a task of a task; Unwrap makes the await
                // last until GetCustomerPrice finishes. Because of that, players are priced one
                // after another, and icnt still holds this pass's value when the lambda reads it.
                await Task.Factory.StartNew(async () => { await GetCustomerPrice(PlayerList[icnt - 1], true, false); }).Unwrap();
            }

            // IsFirstTime is set only after every player has been priced.
            PlayerList.ToList().ForEach(x => x.IsFirstTime = true);
            UpdateTotalAmount();
            // Checks the serial-number entry that matches the member count, for example index 2
            // for three members; at least one member is required or the index is -1.
            PlrSerialNumLst[sortedMembers.Count - 1].IsChecked = true;

            // Compares visible player slots with members: with 3 visible slots and 4 members the
            // message reads "You can't book more than 3 golfers."
            var cnt = PlrSerialNumLst.Where(p => p.Visibility == "Visible").Count();
            if (cnt < sortedMembers.Count)
            {
                ErrorMessage = string.Format("You can't book more than {0} golfers.", cnt);
                ShowErrorMessage = true;
            }
            else
            {
                ErrorMessage = string.Empty;
                ShowErrorMessage = false;
            }

            // The turn slot shows only for 18 holes with BlockTurnTimes on; missing Settings
            // converts to false.
            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && NumOfHolesChecked == 18;
            // The method is async void, so the caller does not wait for it; clearing IsBusy here
            // ends the busy state once loading and pricing are done.
            IsBusy = false;
        }



        /// <summary>
        /// Load the Edit booking Window from Reserve Tee View Window.
        /// </summary>
        /// <param name="reservedTeeBooking"></param>
        private async void LoadEditBookingWindow1(object reservedTeeBooking)
        {
            // The argument must be a TeeBooking; anything else gives null and the loop below
            // throws.
            var editTeebookingObject = reservedTeeBooking as TeeBooking;
            foreach (var item in editTeebookingObject.TeeBookingSlots)
            {
                // Each slot gets a fresh one-item nested list holding a copy of the booking. This
                // lets slot.TeeBooking.FirstOrDefault() find the booking as in the cached-day
                // path. The copy does not carry LotteryRequest or TeeBookingSlots.
                item.TeeBooking = new List<TeeBooking>();
                //Edit_tee_Click will use the editTeebookingObject as the object, modified the CRM could come from TeeBookingSlot with Nested Tee Booking
                item.TeeBooking.Add(new TeeBooking()
                {
                    Id = editTeebookingObject.Id,
                    BookingClerkName = editTeebookingObject.BookingClerkName,
                    BookingTotal =      editTeebookingObject.BookingTotal,
                    BookingSource =     editTeebookingObject.BookingSource,
                    CancelledAt =       editTeebookingObject.CancelledAt,
                    CancelledBy =       editTeebookingObject.CancelledBy,
                    Carts =             editTeebookingObject.Carts,
                    CartTotal =         editTeebookingObject.CartTotal,
                    CheckInStatus =     editTeebookingObject.CheckInStatus,
                    CourseId =          editTeebookingObject.CourseId,
                    CreatedAt =         editTeebookingObject.CreatedAt,
                    DiscountAmount =    editTeebookingObject.DiscountAmount,
                    Holes =             editTeebookingObject.Holes,
                    IsVirtual =         editTeebookingObject.IsVirtual,
                    Notes =             editTeebookingObject.Notes,
                    Orderdate =         editTeebookingObject.Orderdate,
                    OrderId =           editTeebookingObject.OrderId,
                    PaymentStatus =     editTeebookingObject.PaymentStatus,
                    Players =           editTeebookingObject.Players,
                    ReservationResourceId = editTeebookingObject.ReservationResourceId,
                    ReservationResourceName = editTeebookingObject.ReservationResourceName,
                    TaxAmount =         editTeebookingObject.TaxAmount,
                    TeeBookingGroupMember = editTeebookingObject.TeeBookingGroupMember,
                    TeeBookingRepetitionId = editTeebookingObject.TeeBookingRepetitionId,
                    TeeDate =           editTeebookingObject.TeeDate
                });

                // Slots share the booking's member list by reference.
                item.TeeBookingGroupMember = editTeebookingObject.TeeBookingGroupMember;

            }
            // The earliest slot by time of day drives all times below; the booking must have at
            // least one slot, or the TimeSpan.Parse calls that follow fail on null.
            var TeeBookingSlot = editTeebookingObject.TeeBookingSlots.OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay).FirstOrDefault();
            // JSON copy so the members sorted and edited below are separate from the booking's own
            // objects.
            List<TeeBookingGroupMember> editTeeBookingObject = Newtonsoft.Json.JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(
                Newtonsoft.Json.JsonConvert.SerializeObject(editTeebookingObject.TeeBookingGroupMember));

            Interval = reserveTeeViewModelObj.Interval.Interval.Minutes;
            // Times are built on SelectedDate as it stood before this call; a slot start of
            // "07:30" gives StartTime "07:30".
            StartTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime))
                .ToString("HH:mm", CultureInfo.InvariantCulture);
            EndTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.EndTime))
                .ToString("HH:mm", CultureInfo.InvariantCulture);
            // Gives the full weekday, month, day and year, then a 12-hour time such as 7:30 AM.
            BookingTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime))
               .ToString("dddd, MMM dd, yyyy - h:mm tt", CultureInfo.InvariantCulture);
            // Adding a time of day and taking Date again keeps the same day and only drops any
            // time part.
            SelectedDate = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime)).Date;
            ScheduleEndTime = reserveTeeViewModelObj.EndTime;
            Notes = editTeebookingObject.Notes;
            Initials = editTeebookingObject.BookingClerkName;
            SelectedDateScheduleStartTime = reserveTeeViewModelObj.StartTime;
            SelectedDateScheduleInterval = reserveTeeViewModelObj.TimeInterval;
            SelectedDateScheduleEndTime = reserveTeeViewModelObj.EndTime.Subtract(SelectedDateScheduleInterval);
            SelectedLotteryStartEndTimeRestrict = TimeSpan.Parse(TeeBookingSlot.StartTime);
            SelectedLotteryEarliestStartingTime = SelectedDate.Date.Add(SelectedDateScheduleStartTime).ToString("HH:mm", CultureInfo.InvariantCulture);
            SelectedLotteryLatestStartingTime = StartTime;

            // Unlike the appointment path, the slots come straight from the booking, with no
            // lookup in the cached day data.
            TeeBookingSlotsforTeeTurnExistingList = editTeebookingObject.TeeBookingSlots.ToList();

            // Here the selected slot is the earliest one, not a clicked appointment.
            SelectedTeeBookingSlotsforTeeTurn = editTeebookingObject.TeeBookingSlots
                .Where(x => x.ID == TeeBookingSlot.ID)
                .FirstOrDefault();

            SelectedTeeTurnSlot = TeeBookingSlotsforTeeTurnExistingList
                .Where(x => x.ID != TeeBookingSlot.ID)
                .FirstOrDefault();

            ExistingTeeBookingSlotsList = editTeebookingObject.TeeBookingSlots.ToList();

            SelectedTeeBookingSlots = editTeebookingObject.TeeBookingSlots
                .Where(x => x.ID == TeeBookingSlot.ID)
                .FirstOrDefault();

            // A stored lottery request replaces the earliest and latest defaults set just above.
            SelectedLotteryRequest = editTeebookingObject.LotteryRequest;
            if(SelectedLotteryRequest != null)
            {
                SelectedLotteryEarliestStartingTime = SelectedLotteryRequest.EarliestStartTime;
                SelectedLotteryLatestStartingTime = SelectedLotteryRequest.LatestStartTime;
            }

            // Holes is numeric on this path; values other than 18 or 9 leave the hole flags
            // unchanged.
            if (editTeebookingObject.Holes == 18)
            {
                IsEighteenHoleChecked = true;
                HolesChecked("18");
            }
            else if (editTeebookingObject.Holes == 9)
            {
                IsNineHoleChecked = true;
                HolesChecked("9");
            }

            BookingId = editTeebookingObject.Id;
            TeeCheckInID = TeeBookingSlot.ID;
            // An Id of 0 leaves both ids null instead of 0.
            if (editTeebookingObject.Id == 0)
            {
                BookingId = null;
                TeeCheckInID = null;
            }
            // "Web" is shown as Online, and any other source is appended as it is.
            if (editTeebookingObject.BookingSource == "Web")
            {
                BookingSource = "Booking Source : Online";
            }
            else
            {
                BookingSource = "Booking Source : " + editTeebookingObject.BookingSource;
            }

            var selelectedMember = editTeeBookingObject.Where(x => x.IsOrganiser).FirstOrDefault();

            var sortedMembers = new List<TeeBookingGroupMember>();

            if (selelectedMember != null)
            {
                sortedMembers.Add(selelectedMember);
            }

            sortedMembers.AddRange(editTeeBookingObject.Where(x => !x.IsOrganiser).ToList());
            GeneratePlayersFromMembers(sortedMembers);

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

            // Player loop
            for (var icnt = 1; icnt <= sortedMembers.Count; icnt++)
            {
                PlayerList[icnt-1].CustomerId = sortedMembers[icnt-1].CustomerId;
                PlayerList[icnt-1].GolferId = sortedMembers[icnt-1].GolferId;
                PlayerList[icnt-1].IsOrganiser = sortedMembers[icnt-1].IsOrganiser;
                PlayerList[icnt-1].Search = sortedMembers[icnt-1].LastName;
                PlayerList[icnt-1].FirstName = sortedMembers[icnt-1].FirstName;
                PlayerList[icnt-1].LastName = sortedMembers[icnt-1].LastName;
                PlayerList[icnt-1].MemberNum = sortedMembers[icnt-1].MembershipId;
                PlayerList[icnt-1].EmalAddress = sortedMembers[icnt-1].Email;
                PlayerList[icnt-1].MobileNum = sortedMembers[icnt-1].MobileNo;
                PlayerList[icnt-1].Id = sortedMembers[icnt-1].ID;
                PlayerList[icnt-1].CartNumber = sortedMembers[icnt-1].CartNumber;
                PlayerList[icnt-1].Notes = sortedMembers[icnt-1].Notes;
                PlayerList[icnt-1].Id = sortedMembers[icnt-1].ID;
                // A stored pricing plan is copied only when present; otherwise the player keeps
                // the plan it already has.
                if (sortedMembers[icnt - 1].SelectedCustomerPricingPlans != null)
                {
                    PlayerList[icnt - 1].SelectPricePlan = sortedMembers[icnt - 1].SelectedCustomerPricingPlans;
                }
                 
                PlayerList[icnt - 1].IsHistoryBooking = sortedMembers[icnt - 1].TeePricingPlanId.HasValue;

                // Same sequential pricing as the appointment path, but with the edit flag set to
                // true.
                await Task.Factory.StartNew(async () => { await GetCustomerPrice(PlayerList[icnt-1], true,true); }).Unwrap();
            }

            PlayerList.ToList().ForEach(x => x.IsFirstTime = true);
            UpdateTotalAmount();
            PlrSerialNumLst[sortedMembers.Count - 1].IsChecked = true;

            var cnt = PlrSerialNumLst.Where(p => p.Visibility == "Visible").Count();
            if (cnt < sortedMembers.Count)
            {
                ErrorMessage = string.Format("You can't book more than {0} golfers.", cnt);
                ShowErrorMessage = true;
            }
            else
            {
                ErrorMessage = string.Empty;
                ShowErrorMessage = false;
            }

            CancelledAtVisibility = System.Windows.Visibility.Collapsed;

            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && NumOfHolesChecked == 18;
            IsBusy = false;
        }





        /// <summary>
        /// Get and check whether Tee Sheet Resources are more than available.
        /// </summary>
        private void GetTeeSheetResourcesList()
        {
            // "Front" gives one resource name and "Front Middle and Back" gives three, in front,
            // back, middle order. Any other value, including a missing setting, gives front and
            // back. Settings must be set, because the fallback branch reads it without a null
            // check.
            List<string> _list = new List<string>();
            if (ApplicationData.Instance.Settings?.TeeSheetResourceImplementation == "Front")
            {
                _list.Add(ApplicationData.Instance.Settings.FrontImplementation);
            }
            else if (ApplicationData.Instance.Settings?.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                _list.Add(ApplicationData.Instance.Settings.FrontImplementation);
                _list.Add(ApplicationData.Instance.Settings.BackImplementation);
                _list.Add(ApplicationData.Instance.Settings.MiddleImplementation);
            }
            else
            {
                _list.Add(ApplicationData.Instance.Settings.FrontImplementation);
                _list.Add(ApplicationData.Instance.Settings.BackImplementation);
            }
            // The list is replaced as a whole; the hole-group lookup in LoadEditBookingWindow
            // searches it by substring.
            TeesheetResourcesList = _list;
        }

        /// <summary>
        /// Check whether it is 9 holes or 18 holes
        /// to refresh the trunover booking player list based on the checking holes.
        /// </summary>
        /// <param name="num">9 or 18 holes check.</param>
        private void HolesChecked(string num)
        {
            // The two flags are set as a pair so they never both stay true: "9" turns nine on and
            // eighteen off.
            IsNineHoleChecked = num == "9";
            IsEighteenHoleChecked = num == "18";
            // int.Parse throws on text that is not a number; the callers shown pass only "9" or
            // "18".
            NumOfHolesChecked = int.Parse(num);

            HolesCheckedTeeTrunOn(NumOfHolesChecked.ToString());

            // Before players exist there is nothing to reprice, so only the hole state is updated.
            if (PlayerList == null)
                return;

            // RefreshPlayerList is async void, so HolesChecked returns at the first awaited lookup
            // and repricing goes on alongside the caller, including the load methods' own pricing
            // loops.
            RefreshPlayerList(true, false);
        }

        /// <summary>
        /// Goes through a ToList snapshot of PlayerList, so players added or removed while a lookup
        /// is awaited are not visited.
        /// </summary>
        private async void RefreshPlayerList(bool isDefault, bool isEdit)
        {
            // Each player is priced in turn, waiting for that lookup to finish, before the total
            // is recalculated.
            foreach (var player in PlayerList.ToList())
            {
                await GetCustomerPrice(player, isDefault, isEdit);
            }
            // The total is recalculated once, after the last player's price lookup has finished.
            UpdateTotalAmount();
        }

        /// <summary>
        /// Check whether the holes have available slot or not.
        /// </summary>
        /// <param name="num">Check holes 9 or 18.</param>
        /// <returns></returns>
        private bool CanHolesCheckedHandler(string num)
        {
            // Returns true for any num, so this check allows both the 9-hole and the 18-hole
            // choice.
            return true;
        }
    }
}

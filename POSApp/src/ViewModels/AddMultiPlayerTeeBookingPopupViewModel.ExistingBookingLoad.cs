/*
 * Loads an existing tee booking into the multi-player booking popup so it can be viewed or edited.
 * LoadEditBookingWindow1 copies booking fields onto each slot and takes the earliest slot as the
 * anchor for times, check-in and the selected slots. It then puts the organiser first among the
 * group members, copies them into PlayerList, and prices each player in turn before the total is
 * updated. HolesChecked keeps the 9/18 flags and the hole count in step, then reprices players
 * through RefreshPlayerList. GetTeeSheetResourcesList builds the resource names from application
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using log4net;
using Newtonsoft.Json;
using POSApp;

using POSApp.Data.DataModels;
using POSApp.Data;

namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private async void LoadEditBookingWindow1(object reservedTeeBooking)
        {
            // The argument must be a TeeBooking; any other object gives null here, and the loop
            // below then throws.
            var bookingData = reservedTeeBooking as TeeBooking;

            foreach (var m in bookingData.TeeBookingSlots)
            {
                // Each slot gets a new one-item list holding a copy of the booking's fields; the
                // copy has no TeeBookingSlots set.
                m.TeeBooking = new List<TeeBooking>();
                m.TeeBooking.Add(new TeeBooking
                {
                    Id = bookingData.Id,
                    BookingClerkName = bookingData.BookingClerkName,
                    BookingTotal = bookingData.BookingTotal,
                    BookingSource = bookingData.BookingSource,
                    CancelledAt = bookingData.CancelledAt,
                    CancelledBy = bookingData.CancelledBy,
                    Carts = bookingData.Carts,
                    CartTotal = bookingData.CartTotal,
                    CheckInStatus = bookingData.CheckInStatus,
                    CourseId = bookingData.CourseId,
                    CreatedAt = bookingData.CreatedAt,
                    DiscountAmount = bookingData.DiscountAmount,
                    Holes = bookingData.Holes,
                    IsVirtual = bookingData.IsVirtual,
                    Notes = bookingData.Notes,
                    Orderdate = bookingData.Orderdate,
                    OrderId = bookingData.OrderId,
                    PaymentStatus = bookingData.PaymentStatus,
                    Players = bookingData.Players,
                    ReservationResourceId = bookingData.ReservationResourceId,
                    ReservationResourceName = bookingData.ReservationResourceName,
                    TaxAmount = bookingData.TaxAmount,
                    TeeBookingGroupMember = bookingData.TeeBookingGroupMember,
                    TeeBookingRepetitionId = bookingData.TeeBookingRepetitionId,
                    TeeDate = bookingData.TeeDate
                });

                m.TeeBookingGroupMember = bookingData.TeeBookingGroupMember;
            }
            // The anchor slot is the one with the earliest time of day, e.g. slots "10:20" and
            // "09:50" give "09:50". The booking needs at least one slot, since the StartTime
            // parsing below dereferences this result.
            var TeeBookingSlot =
                bookingData.TeeBookingSlots.OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay)
                    .FirstOrDefault();

            // The JSON round trip yields new member objects, so the reordering and reads below
            // don't touch the booking's own member list.
            var serialized = JsonConvert.SerializeObject(bookingData.TeeBookingGroupMember);
            var members = JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(serialized);
            
            Interval = this.reserveTeeViewModelObj.Interval.Interval.Minutes;
            // StartTime and EndTime use a 24-hour "HH:mm" form, while BookingTime is a long form
            // ending in a 12-hour time such as "9:50 AM".
            StartTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime))
                .ToString("HH:mm", CultureInfo.InvariantCulture);
            EndTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.EndTime))
                .ToString("HH:mm", CultureInfo.InvariantCulture);
            BookingTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime))
                .ToString("dddd, MMM dd, yyyy - h:mm tt", CultureInfo.InvariantCulture);
            // LoadData is awaited before SelectedDate changes. Adding a time to SelectedDate.Date
            // and taking .Date again gives the same day, so the line after it only drops the time
            // part.
            await this.LoadData(this.SelectedDate);
            this.SelectedDate = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime)).Date;

            ScheduleEndTime = reserveTeeViewModelObj.EndTime;
            Notes = bookingData.Notes;
            Initials = bookingData.BookingClerkName;
            SelectedDateScheduleStartTime = this.reserveTeeViewModelObj.StartTime;
            SelectedDateScheduleEndTime = this.reserveTeeViewModelObj.EndTime;
            SelectedDateScheduleInterval = this.reserveTeeViewModelObj.TimeInterval;
            TeeBookingSlotsforTeeTurnExistingList = bookingData.TeeBookingSlots.ToList();
            // Both the tee-turn and main selections start on the anchor slot. SelectedTeeTurnSlot
            // takes the first other slot, or null when the booking has a single slot.
            SelectedTeeBookingSlotsforTeeTurn = bookingData.TeeBookingSlots.Where(x => x.ID == TeeBookingSlot.ID)
                .FirstOrDefault();
            SelectedTeeTurnSlot =
                TeeBookingSlotsforTeeTurnExistingList.Where(x => x.ID != TeeBookingSlot.ID).FirstOrDefault();
            ExistingTeeBookingSlotsList = bookingData.TeeBookingSlots.ToList();
            SelectedTeeBookingSlots = bookingData.TeeBookingSlots.Where(x => x.ID == TeeBookingSlot.ID).FirstOrDefault();
            // Hole counts other than 9 or 18 leave both flags as they were and skip the repricing
            // in HolesChecked.
            if (bookingData.Holes == 18)
            {
                IsEighteenHoleChecked = true;
                this.HolesChecked("18");
            }
            else if (bookingData.Holes == 9)
            {
                IsNineHoleChecked = true;
                this.HolesChecked("9");
            }

            
            BookingId = bookingData.Id;
            TeeCheckInID = TeeBookingSlot.ID;
            // Bookings with source "Web" show as "Online"; any other source is shown as stored.
            if (bookingData.BookingSource == "Web")
            {
                BookingSource = "Booking Source : Online";
            }
            else
            {
                BookingSource = "Booking Source : " + bookingData.BookingSource;
            }
            

            // Only the first organiser is placed in front. The second query keeps non-organisers
            // only, so any further member flagged as organiser is left out.
            var organizer = members.Where(x => x.IsOrganiser).FirstOrDefault();
            var sortedMembers = new List<TeeBookingGroupMember>();
            if (organizer != null)
                sortedMembers.Add(organizer);
            sortedMembers.AddRange(members.Where(x => x.IsOrganiser == false).ToList());

            this.GeneratePlayersFromMembers(sortedMembers);
            // Opened from ReserveTeeView, the reserve, add, split, edit and quick-pay buttons
            // show; from any other view, only save-edit shows.
            if (OpenFromWhichView == "ReserveTeeView")
            {
                BtnReserveVisibility = false;
                BtnAddBookingVisibility = true;
                 BtnSplitReserveVisibility = true;
                BtnEditBookingVisibility = true;
                BtnQuickPayBookingVisibility = true;
                BtnSaveEditBookingVisibility = false;
            }
            else
            {
                BtnReserveVisibility = false;
                BtnAddBookingVisibility = false;
                BtnSplitReserveVisibility = false;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = false;
                BtnSaveEditBookingVisibility = true;
            }

            // PlayerList is indexed by member position, so it must hold at least as many players
            // as sortedMembers after GeneratePlayersFromMembers.
            for (int icnt = 1; icnt <= sortedMembers.Count; icnt++)
            {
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
                // With no stored pricing plan, one is rebuilt. A missing price becomes 0.00. A
                // rack rate id, when present, wins over the class rule id and sets RuleType
                // "Rack"; otherwise "CLASS". IsCart is true when the class name contains "Ride".
                if (sortedMembers[icnt - 1].SelectedCustomerPricingPlans == null)
                {
                    PlayerList[icnt - 1].SelectPricePlan = new PriceInfo
                    {
                        Price = sortedMembers[icnt - 1].Price == null ? 0.00 : sortedMembers[icnt - 1].Price.Value,
                        RuleId = sortedMembers[icnt - 1].RACKRateId != null ? sortedMembers[icnt - 1].RACKRateId : sortedMembers[icnt - 1].ClassRuleId,
                        ClassName = sortedMembers[icnt - 1].ClassName,
                        RuleType = sortedMembers[icnt - 1].RACKRateId != null ? "Rack" : "CLASS",
                        IsCart = sortedMembers[icnt - 1].ClassName.Contains("Ride")
                    };
                }
                else
                {
                    PlayerList[icnt - 1].SelectPricePlan = sortedMembers[icnt - 1].SelectedCustomerPricingPlans;

                }
                // A player counts as a history booking whenever the member carries a
                // TeePricingPlanId.
                PlayerList[icnt - 1].IsHistoryBooking =
                    sortedMembers[icnt - 1].TeePricingPlanId != null;
                // Awaiting the unwrapped task waits for the inner async pricing to finish, so
                // players are priced one at a time. This also means icnt has not moved on when the
                // lambda reads it.
                await Task.Factory.StartNew(async () =>
                {
                    await GetCustomerPrice(PlayerList[icnt - 1], true, true);
                }).Unwrap();
            }

            // IsFirstTime is set on every player only after all prices are fetched.
            PlayerList.ToList().ForEach(x => x.IsFirstTime = true);
            UpdateTotalAmount();            
            // The player-count selector is zero-based: 4 members check index 3. Counts of 6 or
            // more check nothing, and zero members would index -1.
            if (sortedMembers.Count < 6)
            {
                PlrSerialNumLst[sortedMembers.Count - 1].IsChecked = true;
            }
            // Turn slots are available only when the BlockTurnTimes setting is true and 18 holes
            // are chosen; missing settings count as false.
            TeeTurnSlotAvailability = (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes)) && NumOfHolesChecked == 18;
            IsBusy = false;

        }


        /// <summary>
        /// "Front" gives one resource. "Front Middle and Back" gives three, in the order front,
        /// back, middle. Any other value gives front and back.
        /// </summary>
        private void GetTeeSheetResourcesList()
        {
            var ResourcesList = new List<string>();
            if (ApplicationData.Instance.Settings?.TeeSheetResourceImplementation == "Front")
            {
                ResourcesList.Add(ApplicationData.Instance.Settings.FrontImplementation);

            }
            else if (ApplicationData.Instance.Settings?.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                ResourcesList.Add(ApplicationData.Instance.Settings.FrontImplementation);
                ResourcesList.Add(ApplicationData.Instance.Settings.BackImplementation);
                ResourcesList.Add(ApplicationData.Instance.Settings.MiddleImplementation);

            }
            else
            {
                ResourcesList.Add(ApplicationData.Instance.Settings.FrontImplementation);
                ResourcesList.Add(ApplicationData.Instance.Settings.BackImplementation);
            }
            TeesheetResourcesList = ResourcesList;
        }

        /// <summary>
        /// num must parse as an int; values other than "9" or "18" clear both flags but still set
        /// the count.
        /// </summary>
        private void HolesChecked(string num)
        {
            IsNineHoleChecked = num == "9";
            IsEighteenHoleChecked = num == "18";
            NumOfHolesChecked = int.Parse(num);
            this.HolesCheckedTeeTrunOn(NumOfHolesChecked.ToString());
            if (PlayerList == null)
                return;

            // RefreshPlayerList is async void and not awaited, so repricing carries on after this
            // method returns.
            RefreshPlayerList(true, false);
        }

        private bool CanHolesCheckedHandler(string num)
        {
            // Holes can always be selected.
            return true;
        }

        private async void RefreshPlayerList(bool isDefault, bool isEdit)
        {
            // A snapshot of PlayerList is looped over, so changes to the list during the awaits
            // don't break the enumeration; each player's price is awaited before the next, and the
            // total is updated once at the end.
            foreach (var player in PlayerList.ToList())
            {
                await GetCustomerPrice(player, isDefault, isEdit);
            }
            UpdateTotalAmount();
        }

    }
}

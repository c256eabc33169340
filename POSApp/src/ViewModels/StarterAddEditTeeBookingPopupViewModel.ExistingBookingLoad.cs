/*
 * Loads an existing tee booking into this popup's edit state. It attaches a copy of the booking to
 * each of its slots, takes times from the earliest slot, and orders the group members with the
 * organiser first. Each member's details and price plan are copied into the player rows, and the
 * players are priced one at a time before the total is computed. It also builds the tee sheet
 * resource list from settings and handles a change of hole count by repricing every player.
 */
using MahApps.Metro.Controls;
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.SqlClient;
using System.Linq;
using log4net;
using System.Threading.Tasks;
using Telerik.Windows.Controls;
using System.Windows;
using Telerik.Windows.Controls.ScheduleView;
using System.Globalization;
using Newtonsoft.Json;
using System.Windows.Media.Animation;

namespace POSApp.ViewModels
{
    public partial class StarterAddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Expects a TeeBooking passed as object. Being async void, callers cannot await it; IsBusy
        /// is cleared only once every player has been priced and the capacity check is done.
        /// </summary>
        private async void LoadEditBookingWindow1(object reservedTeeBooking)
        {
            var TeeBooking = reservedTeeBooking as TeeBooking;
            foreach (var item in TeeBooking.TeeBookingSlots)
            {
                // Each slot gets a new one-item list holding a new TeeBooking filled from the
                // loaded booking's fields, so the slot can refer back to its booking.
                item.TeeBooking = new List<TeeBooking>();
                item.TeeBooking.Add(new TeeBooking()
                {
                    Id = TeeBooking.Id,
                    BookingClerkName = TeeBooking.BookingClerkName,
                    BookingTotal = TeeBooking.BookingTotal,
                    BookingSource = TeeBooking.BookingSource,
                    CancelledAt = TeeBooking.CancelledAt,
                    CancelledBy = TeeBooking.CancelledBy,
                    Carts = TeeBooking.Carts,
                    CartTotal = TeeBooking.CartTotal,
                    CheckInStatus = TeeBooking.CheckInStatus,
                    CourseId = TeeBooking.CourseId,
                    CreatedAt = TeeBooking.CreatedAt,
                    DiscountAmount = TeeBooking.DiscountAmount,
                    Holes = TeeBooking.Holes,
                    IsVirtual = TeeBooking.IsVirtual,
                    Notes = TeeBooking.Notes,
                    Orderdate = TeeBooking.Orderdate,
                    OrderId = TeeBooking.OrderId,
                    PaymentStatus = TeeBooking.PaymentStatus,
                    Players = TeeBooking.Players,
                    ReservationResourceId = TeeBooking.ReservationResourceId,
                    ReservationResourceName = TeeBooking.ReservationResourceName,
                    TaxAmount = TeeBooking.TaxAmount,
                    TeeBookingGroupMember = TeeBooking.TeeBookingGroupMember,
                    TeeBookingRepetitionId = TeeBooking.TeeBookingRepetitionId,
                    TeeDate = TeeBooking.TeeDate
                });
                item.TeeBookingGroupMember = TeeBooking.TeeBookingGroupMember;
            }
            // The earliest slot by time of day drives the times, the selected slots and
            // TeeCheckInID; for slots starting at 10:20 and 08:10, the 08:10 slot is chosen.
            var TeeBookingSlot = TeeBooking.TeeBookingSlots.OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay).FirstOrDefault();
            List<TeeBookingGroupMember> sortedMembers;
            // The JSON round trip builds new member objects, so the reordering below works on
            // these objects rather than on the booking's own members.
            sortedMembers = JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(JsonConvert.SerializeObject(TeeBooking.TeeBookingGroupMember));

            // Takes only the Minutes component of the starter view's interval TimeSpan.
            Interval = starterViewModelObj.Interval.Interval.Minutes;
            // The slot's StartTime string is added to the date part of SelectedDate; a start of
            // "08:10:00" gives "08:10" here and "8:10 AM" at the end of BookingTime.
            StartTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime)).ToString("HH:mm", CultureInfo.InvariantCulture);
            EndTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.EndTime)).ToString("HH:mm", CultureInfo.InvariantCulture);
            BookingTime = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime)).ToString("dddd, MMM dd, yyyy - h:mm tt", CultureInfo.InvariantCulture);
            // SelectedDate is set only after the three strings above are built, and it keeps just
            // the date part.
            SelectedDate = SelectedDate.Date.Add(TimeSpan.Parse(TeeBookingSlot.StartTime)).Date;
            ScheduleEndTime = starterViewModelObj.EndTime;
            Notes = TeeBooking.Notes;
            Initials = TeeBooking.BookingClerkName;
            SelectedDateScheduleStartTime = starterViewModelObj.StartTime;
            SelectedDateScheduleEndTime = starterViewModelObj.EndTime;
            SelectedDateScheduleInterval = starterViewModelObj.TimeInterval;

            // For tee turns, the earliest slot is the selected slot and the first other slot, such
            // as the second slot of an 18-hole booking, is the turn slot.
            TeeBookingSlotsforTeeTurnExistingList = TeeBooking.TeeBookingSlots.ToList(); // Assigining for teeturning booking slots
            SelectedTeeBookingSlotsforTeeTurn = TeeBooking.TeeBookingSlots.Where(x => x.ID == TeeBookingSlot.ID).FirstOrDefault();
            SelectedTeeTurnSlot = TeeBookingSlotsforTeeTurnExistingList.Where(x => x.ID != TeeBookingSlot.ID).FirstOrDefault();

            ExistingTeeBookingSlotsList = TeeBooking.TeeBookingSlots.ToList();
            SelectedTeeBookingSlots = TeeBooking.TeeBookingSlots.Where(x => x.ID == TeeBookingSlot.ID).FirstOrDefault();
            // Only 9 and 18 set a hole choice. HolesChecked runs here, before the player rows are
            // filled from members below.
            if (TeeBooking.Holes == 18)
            {
                IsEighteenHoleChecked = true;
                HolesChecked("18");
            }
            else if (TeeBooking.Holes == 9)
            {
                IsNineHoleChecked = true;
                HolesChecked("9");
            }
            BookingId = TeeBooking.Id;
            TeeCheckInID = TeeBookingSlot.ID;
            // A source of "Web" is shown as "Online"; any other source is shown as stored.
            if (TeeBooking.BookingSource == "Web")
            {
                this.BookingSource = "Booking Source : " + "Online";
            }
            else
            {
                this.BookingSource = "Booking Source : " + TeeBooking.BookingSource;
            }
            // Puts the first organiser at the front, then the non-organisers in their original
            // order; members [B, A (organiser), C] become [A, B, C]. Any further organisers are
            // not added.
            var filteredMemberDetails = sortedMembers?.Where(x => x.IsOrganiser)?.FirstOrDefault();
            List<TeeBookingGroupMember> sortedMemberDetails = new List<TeeBookingGroupMember>();
            if (filteredMemberDetails != null)
            {
                sortedMemberDetails.Add(filteredMemberDetails);
            }
            sortedMemberDetails.AddRange(sortedMembers?.Where(x => !x.IsOrganiser)?.ToList());
            // The loop below reads PlayerList by each member's position, so this call must leave
            // at least as many player rows as there are members.
            this.GeneratePlayersFromMembers(sortedMemberDetails);

            // Opened from ReserveTeeView, the popup offers add, split, edit and quick-pay actions;
            // from any other view, only save-edit is shown.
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
            // The index is 1-based, so member index-1 fills player row index-1.
            var index = 1;
            while (index <= sortedMemberDetails.Count)
            {
                PlayerList[index - 1].CustomerId = sortedMemberDetails[index - 1].CustomerId;
                PlayerList[index - 1].GolferId = sortedMemberDetails[index - 1].GolferId;
                PlayerList[index - 1].IsOrganiser = sortedMemberDetails[index - 1].IsOrganiser;
                PlayerList[index - 1].Search = sortedMemberDetails[index - 1].LastName;
                PlayerList[index - 1].FirstName = sortedMemberDetails[index - 1].FirstName;
                PlayerList[index - 1].LastName = sortedMemberDetails[index - 1].LastName;
                PlayerList[index - 1].MemberNum = sortedMemberDetails[index - 1].MembershipId;
                PlayerList[index - 1].EmalAddress = sortedMemberDetails[index - 1].Email;
                PlayerList[index - 1].MobileNum = sortedMemberDetails[index - 1].MobileNo;
                PlayerList[index - 1].Id = sortedMemberDetails[index - 1].ID;
                PlayerList[index - 1].CartNumber = sortedMemberDetails[index - 1].CartNumber;
                // Without a stored customer plan, a PriceInfo is rebuilt from the member: a rack
                // rate id wins over the class rule id and sets RuleType "Rack", otherwise "CLASS";
                // IsCart is true when the class name contains "Ride".
                if (sortedMemberDetails[index - 1].SelectedCustomerPricingPlans == null)
                {

                    PlayerList[index - 1].SelectPricePlan = new PriceInfo()
                    {
                        Price = Convert.ToDouble(sortedMemberDetails[index - 1].Price),
                        RuleId = sortedMemberDetails[index - 1].RACKRateId != null ? sortedMemberDetails[index - 1].RACKRateId : sortedMemberDetails[index - 1].ClassRuleId,
                        ClassName = sortedMemberDetails[index - 1].ClassName,
                        RuleType = sortedMemberDetails[index - 1].RACKRateId != null ? "Rack" : "CLASS",
                        IsCart = sortedMemberDetails[index - 1].ClassName.Contains("Ride")
                    };
                }
                else
                {
                    PlayerList[index - 1].SelectPricePlan = sortedMemberDetails[index - 1].SelectedCustomerPricingPlans;
                }
                // A player is marked as a history booking when the member carries a
                // TeePricingPlanId.
                PlayerList[index - 1].IsHistoryBooking = sortedMemberDetails[index - 1].TeePricingPlanId != null;
                // Unwrap makes the await cover the inner pricing work, so each player is priced
                // before index moves on and before the total is computed below.
                await Task.Factory.StartNew(async () =>
                {
                    await GetCustomerPrice(PlayerList[index - 1], true, true);
                    return;
                }).Unwrap();
                index++;
            }
            // IsFirstTime is set, and the total computed, only after every player has been priced.
            PlayerList.ToList().ForEach(x => x.IsFirstTime = true);
            UpdateTotalAmount();
            // Checks the serial-number entry that matches the player count; three members check
            // PlrSerialNumLst[2].
            PlrSerialNumLst[sortedMemberDetails.Count - 1].IsChecked = true;
            // Capacity is the number of visible serial entries. With 4 visible and 5 members, the
            // message reads "You can't book more than 4 golfers."
            var count = PlrSerialNumLst.Where(p => p.Visibility == "Visible").Count();
            if (count < sortedMemberDetails.Count)
            {
                ErrorMessage = string.Format("You can't book more than {0} golfers.", count);
                ShowErrorMessage = true;
            }
            else
            {
                ErrorMessage = string.Empty;
                ShowErrorMessage = false;
            }
            // Tee-turn slots are offered only when the BlockTurnTimes setting converts to true and
            // 18 holes are selected.
            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && (NumOfHolesChecked == 18) ? true : false;
            IsBusy = false;
        }

        /// <summary>
        /// Gets the tee sheet resources list.
        /// </summary>
        private void GetTeeSheetResourcesList()
        {
            // The setting "Front" gives one entry. "Front Middle and Back" gives three, in the
            // order front, back, middle. Any other value gives front and back.
            List<string> ResourcesList = new List<string>();
            if (ApplicationData.Instance.Settings?.TeeSheetResourceImplementation == "Front")
            {
                ResourcesList.Add(ApplicationData.Instance.Settings.Front);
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

        #region HolesChecked
        /// <summary>
        /// num must be an integer string; "9" or "18" sets the matching flag, and any other value
        /// clears both. The tee-turn handler runs before repricing. Each player is then repriced
        /// with a false third argument, while the load path passes true.
        /// </summary>
        private void HolesChecked(string num)
        {
            IsNineHoleChecked = num == Convert.ToString(9) ? true : false;
            IsEighteenHoleChecked = num == Convert.ToString(18) ? true : false;
            NumOfHolesChecked = int.Parse(num);
            HolesCheckedTeeTrunOn(NumOfHolesChecked.ToString());
            if (PlayerList == null)
            {
                return;
            }
            PlayerList.ToList().ForEach(p =>
            {
                Task.Factory.StartNew(async () =>
                {
                    await GetCustomerPrice(p, true, false);
                    return;
                }).Wait();
            });
        }

        /// <summary>
        /// Cans the holes checked handler.
        /// </summary>
        /// <param name="num">The number.</param>
        /// <returns></returns>
        private bool CanHolesCheckedHandler(string num)
        {
            // Always returns true, so this check never disables a hole choice.
            return true;
        }
        #endregion
    }
}

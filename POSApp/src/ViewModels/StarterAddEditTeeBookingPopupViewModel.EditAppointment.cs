/*
 * Builds a scheduler appointment from a reserved tee booking and fills the add/edit booking popup
 * from it, working from the day's tee-booking response cached in ApplicationData. LoadData fetches
 * that response over REST and stores it only when nothing is cached yet. CreateCustAppointment and
 * LoadEditBookingWindow both read slots from that cache, so it must already hold the day's slots
 * when they run. CreateCustAppointment stores its result as the starter view model's selected
 * appointment and as EditObj before handing it to the callback. LoadEditBookingWindow then reads
 * those two objects to set times, holes, button visibility and one priced player row per group
 * member.
 */
namespace POSApp.ViewModels
{
    #region Namespaces

    using Common;
    using Data;
    using Data.DataModels;
    using Microsoft.Practices.Prism.Events;
    using Newtonsoft.Json;
    using POSApp.Config;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telerik.Windows.Controls.ScheduleView;
    using System.Windows;
    using System.Printing;

    #endregion

    public partial class StarterAddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Creates the schedule appointment for the reserved tee booking.
        /// </summary>
        /// <param name="reservedTeeBooking">The reserved tee booking.</param>
        /// <param name="callbackEditObject">The callback edit object.</param>
        public void CreateCustAppointment(object reservedTeeBooking, Action<starterCustomAppt> callbackEditObject)
        {
            try
            {
                // The check matches the exact runtime type, so a subclass of TeeBooking or any
                // other object builds nothing and never calls the callback; a null argument throws
                // here and ends in the catch below.
                if (typeof(TeeBooking) == reservedTeeBooking.GetType())
                {
                    var bookingData = reservedTeeBooking as TeeBooking;
                    // Picks the earliest slot of this booking by time of day; a booking missing
                    // from the day's response returns here without building an appointment.
                    var bookingSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                                        .Where(x => x.TeeBooking.FirstOrDefault()?.Id == bookingData.Id)
                                      .OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay)
                                      .FirstOrDefault();
                    if (bookingSlot == null)
                        return;
                    // This text is only a placeholder; the full Subject text is built at the end
                    // and overwrites it.
                    var notes = "Information" + "\n";
                    var newStarterCustomAppt = new starterCustomAppt();
                    // Player name, email and mobile come from the first group member only; with no
                    // members these fields stay unset.
                    if (bookingSlot.TeeBookingGroupMember.Count > 0)
                    {
                        newStarterCustomAppt.Subject = "Information";
                        newStarterCustomAppt.PlayerName = bookingSlot.TeeBookingGroupMember.First().FirstName + " " + bookingSlot.TeeBookingGroupMember.First().LastName;
                        newStarterCustomAppt.PlayerEmail = bookingSlot.TeeBookingGroupMember.First().Email;
                        newStarterCustomAppt.PlayerMobile = bookingSlot.TeeBookingGroupMember.First().MobileNo;
                    }
                    newStarterCustomAppt.ID = bookingSlot.ID;
                    // With no booking on the slot, Status and PaymentStatus become empty strings
                    // rather than null.
                    newStarterCustomAppt.Status = bookingSlot.TeeBooking.Count > 0 ? bookingSlot.TeeBooking.First().CheckInStatus : string.Empty;
                    newStarterCustomAppt.PaymentStatus = bookingSlot.TeeBooking.Count > 0 ? bookingSlot.TeeBooking.First().PaymentStatus : string.Empty;
                    // The slot was selected by comparing its first booking's Id, so index 0 is
                    // that same booking.
                    newStarterCustomAppt.TeeBookingId = bookingSlot.TeeBooking[0].Id;
                    // Only the source "Web" is renamed to "Online" for display; every other source
                    // is copied unchanged, and LoadEditBookingWindow applies the same mapping.
                    if (bookingSlot.TeeBooking[0].BookingSource == "Web")
                    {
                        newStarterCustomAppt.BookingSource = "Online";
                    }
                    else
                    {
                        newStarterCustomAppt.BookingSource = bookingSlot.TeeBooking[0].BookingSource;
                    }
                    // This starting value is replaced only when the loop below finds a second
                    // non-empty cart number.
                    newStarterCustomAppt.CartNumber = bookingSlot.TeeBookingGroupMember.FirstOrDefault()?.CartNumber;
                    newStarterCustomAppt.OrderId = bookingSlot.TeeBooking != null && bookingSlot.TeeBooking.Count > 0 ? bookingSlot.TeeBooking.First().OrderId : (long?)null;
                    newStarterCustomAppt.Orderdate = bookingSlot.TeeBooking != null && bookingSlot.TeeBooking.Count > 0 ? bookingSlot.TeeBooking.First().Orderdate : string.Empty;
                    var cartnumber = string.Empty;
                    // Joins the non-empty cart numbers with commas for the notes text and moves
                    // CartNumber to each later non-empty one. For carts "", "5", "7" this gives
                    // "5,7" and CartNumber "7"; for "", "5" it gives "5" while CartNumber keeps
                    // the first member's "".
                    for (var i = 0; i < bookingSlot.TeeBookingGroupMember.Count(); i++)
                    {
                        if (!String.IsNullOrEmpty(bookingSlot.TeeBookingGroupMember[i].CartNumber))
                        {
                            if (cartnumber == "")
                            {
                                cartnumber = bookingSlot.TeeBookingGroupMember[i].CartNumber;
                            }
                            else
                            {
                                cartnumber = cartnumber + "," + bookingSlot.TeeBookingGroupMember[i].CartNumber;
                                newStarterCustomAppt.CartNumber = bookingSlot.TeeBookingGroupMember[i].CartNumber;

                            }
                        }

                    }

                    // Slot times are time-of-day strings added to the selected date, so "07:30"
                    // becomes 07:30 on SelectedDate. A string TimeSpan.Parse cannot read throws
                    // and ends in the catch.
                    newStarterCustomAppt.Start = SelectedDate.Date.Add(TimeSpan.Parse(bookingSlot.StartTime));
                    newStarterCustomAppt.End = SelectedDate.Date.Add(TimeSpan.Parse(bookingSlot.EndTime));
                    // Holes becomes text such as "18", which LoadEditBookingWindow compares with
                    // "18" and "9".
                    newStarterCustomAppt.Hole = bookingSlot.TeeBooking.Count > 0 ? bookingSlot.TeeBooking.First().Holes.ToString() : string.Empty;
                    newStarterCustomAppt.HoleGroup = bookingSlot.HoleGroup;
                    newStarterCustomAppt.Notes = bookingSlot.TeeBooking != null && bookingSlot.TeeBooking.Count > 0 ? bookingSlot.TeeBooking.First().Notes : string.Empty;
                    newStarterCustomAppt.BookingClerkName = bookingSlot.TeeBooking != null && bookingSlot.TeeBooking.Count > 0 ? bookingSlot.TeeBooking.First().BookingClerkName : string.Empty;
                    var memberName = string.Empty;
                    newStarterCustomAppt.AppointmentDate = SelectedDate.Date;
                    newStarterCustomAppt.MemBerList = bookingSlot.TeeBookingGroupMember;
                    // Builds one space-separated line of every member's first and last name, so
                    // Ann Lee and Bo Kim give "Ann Lee Bo Kim".
                    for (int i = 0; i < bookingSlot.TeeBookingGroupMember.Count(); i++)
                    {
                        if (memberName != "")
                        {
                            memberName = memberName + " " + bookingSlot.TeeBookingGroupMember[i].FirstName + " " + bookingSlot.TeeBookingGroupMember[i].LastName;
                        }
                        else
                        {
                            memberName = bookingSlot.TeeBookingGroupMember[i].FirstName + " " + bookingSlot.TeeBookingGroupMember[i].LastName;
                        }
                    }
                    newStarterCustomAppt.TeeBookingRepetitionRule = bookingSlot.TeeBookingRepetitionRule;
                    newStarterCustomAppt.IsVirtual = bookingSlot.IsVirtual;
                    // Collects every slot of the same booking, latest start first. The first entry
                    // is the latest slot and the last entry is the earliest.
                    var teeturninfo = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                                        .Where(x => x.TeeBooking.FirstOrDefault()?.Id == bookingSlot.TeeBooking[0].Id)
                                        .OrderByDescending(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();
                    DateTime startDateTime = Convert.ToDateTime(teeturninfo.FirstOrDefault().StartTime);
                    TimeSpan startTimeOfDay = startDateTime.TimeOfDay;

                    DateTime lastDateTime = Convert.ToDateTime(teeturninfo.LastOrDefault().StartTime);
                    // When the first and last entries start at the same time of day, start times
                    // cannot order the list, so it is re-sorted by descending slot ID.
                    if (startTimeOfDay == lastDateTime.TimeOfDay)
                    {
                        teeturninfo = teeturninfo.OrderByDescending(s => s.ID).ToList();
                    }

                    // The appointment is marked as a tee turn only when the booking spans more
                    // than one slot and this slot's ID heads that ordering. A booking with a
                    // single slot is never a tee turn.
                    if (teeturninfo.Count() > 1 && teeturninfo.FirstOrDefault().ID == newStarterCustomAppt.ID)
                    {
                        newStarterCustomAppt.IsTeeTurn = true;

                    }
                    else
                    {
                        newStarterCustomAppt.IsTeeTurn = false;
                    }
                    // Builds the text shown on the appointment. The name line is left out when the
                    // first member is anonymous, the notes line when Notes is null, and the cart
                    // line when no cart number was found. A tee turn adds the earliest slot's hole
                    // group in upper case and its start in 12-hour form, such as "02:30 PM".
                    notes = (bookingSlot.TeeBookingGroupMember.FirstOrDefault()?.IsAnonymous != true ? "Name:" + memberName + "\n" : "") +
                        "Status: " + newStarterCustomAppt.Status + "\nPayment Status: " + newStarterCustomAppt.PaymentStatus + "\nTotal:$" +
                        bookingSlot.TeeBooking.FirstOrDefault().BookingTotal + "\n" +
                        (newStarterCustomAppt.Notes != null ? "Notes:" + newStarterCustomAppt.Notes + "\n" : "") +
                        (cartnumber != "" ? "Cart Number:" + cartnumber + "\n" : "") +
                        (newStarterCustomAppt.IsTeeTurn ? "\n(Blocked Turn Time from the " + teeturninfo.LastOrDefault().HoleGroup.ToUpper()
                        + " at " + Convert.ToDateTime(teeturninfo.LastOrDefault().StartTime).ToString("hh:mm tt", System.Globalization.CultureInfo.InvariantCulture) + ")" : "");

                    newStarterCustomAppt.Subject = notes;

                    // EditObj is set before the callback runs, so the callback, the starter view
                    // model and this popup all share one appointment object.
                    newStarterCustomAppt.GetAllEvent = this.EventAggregator;
                    this.starterViewModelObj.SelectedAppointment = newStarterCustomAppt;
                    EditObj = this.starterViewModelObj.SelectedAppointment;
                    callbackEditObject(this.EditObj);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an unparsable time, clears the busy flag and shows the
                // exception text, and the callback is not called.
                IsBusy = false;
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <param name="selectedDate">selected date</param>
        public async Task LoadData(DateTime selectedDate)
        {
            // Queries the tee bookings for the selected course on the given day; the date is sent
            // as year-month-day with hyphens.
            int CourseId = ApplicationData.Instance.SelectedCourse.ID;
            var client = new RestClient(RestConfig.EndPoint);
            CancellationTokenSource cancellationToken = new CancellationTokenSource();
            var request = new RestRequest(RestConfig.TeeBookings, Method.GET);
            request.AddParameter("date", selectedDate.ToString("yyyy-MM-dd"));
            request.AddParameter("courseId", CourseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            // ConfigureAwait(true) resumes on the captured context, so the alert and message box
            // below run where the call began.
            IRestResponse response = await client.ExecuteTaskAsync(request, cancellationToken.Token).ConfigureAwait(true);
            var content = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content);
            // When the response has no Record, nothing is shown and the cache is left unchanged.
            if (content.Record != null)
            {
                try
                {
                    // Status 0 shows the server's message as an alert and stores nothing.
                    if (content.Status == 0)
                    {
                        AlertManager.ShowAlert(content.Message, null, 2000);
                        return;
                    }

                    if (content.Status == 1)
                    {
                        // The response is stored only when no response is cached yet; an existing
                        // cached response is kept even when a newer one has just been fetched.
                        ApplicationData.Instance.TeeBookingsOnDateResponse = ApplicationData.Instance.TeeBookingsOnDateResponse == null ? JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content) : ApplicationData.Instance.TeeBookingsOnDateResponse;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Checks the register rate selected.
        /// </summary>
        /// <param name="PlayerData">The player data.</param>
        public async Task checkRegisterRateSelected(PlayerDetail PlayerData)
        {
            // BeginInvoke runs an async lambda as a plain Action, so awaiting it finishes once the
            // dispatcher has started the lambda, which may be before GetCustomerPrice completes.
            await Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                await this.GetCustomerPrice(PlayerData).ConfigureAwait(true);
            }));
        }

        /// <summary>
        /// Loads the Edit Booking Window.
        /// </summary>
        /// <param name="editTeebookingObject">The tee booking appointment to edit.</param>
        private async void LoadEditBookingWindow(starterCustomAppt editTeebookingObject)
        {
            // A JSON round trip copies the member list, so the changes made while building player
            // rows do not touch EditObj's own members.
            var teeBookings = JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(JsonConvert.SerializeObject(EditObj.MemBerList));
            Interval = starterViewModelObj.Interval.Interval.Minutes;

            StartTime = EditObj.Start.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            EndTime = EditObj.End.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            // Shows the weekday and the 24-hour start, for example "Monday 14:30".
            BookingTime = EditObj.Start.Date.DayOfWeek.ToString() + " " + EditObj.Start.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
            SelectedDate = EditObj.Start.Date;
            ScheduleEndTime = starterViewModelObj.EndTime;
            Notes = EditObj.Notes;
            Initials = EditObj.BookingClerkName;
            SelectedDateScheduleStartTime = starterViewModelObj.StartTime;
            SelectedDateScheduleEndTime = starterViewModelObj.EndTime;
            SelectedDateScheduleInterval = starterViewModelObj.TimeInterval;
            // Every slot of the booking is gathered here. SelectedTeeTurnSlot is the first slot
            // other than the selected appointment's, and it stays null when the booking has only
            // one slot.
            this.TeeBookingSlotsforTeeTurnExistingList = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                                        .Where(x => x.TeeBooking.FirstOrDefault()?.Id == EditObj.TeeBookingId).ToList();
            SelectedTeeBookingSlotsforTeeTurn = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                                        .Where(x => x.ID == starterViewModelObj.SelectedAppointment.ID).FirstOrDefault();
            SelectedTeeTurnSlot = TeeBookingSlotsforTeeTurnExistingList.Where(s => s.ID != starterViewModelObj.SelectedAppointment.ID).FirstOrDefault();
            ExistingTeeBookingSlotsList = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                                                                    .Where(x => x.TeeBooking.FirstOrDefault()?.Id == EditObj.TeeBookingId).ToList();
            SelectedTeeBookingSlots = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                                        .Where(x => x.ID == starterViewModelObj.SelectedAppointment.ID).FirstOrDefault();
            // Only "18" and "9" tick a hole option; any other value leaves both unticked.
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

            this.BookingId = EditObj.TeeBookingId;
            this.TeeCheckInID = EditObj.ID;
            if (starterViewModelObj.GetTeeBooking(EditObj.ID).BookingSource == "Web")
            {
                this.BookingSource = "Booking Source : " + "Online";
            }
            else
            {
                this.BookingSource = "Booking Source : " + starterViewModelObj.GetTeeBooking(EditObj.ID).BookingSource;
            }
            // Orders the players with the first organiser at the front, followed by every
            // non-organiser. Members [B, A(organiser), C] become [A, B, C], and any further
            // organisers are not included.
            var organizeMembers = teeBookings.Where(x => x.IsOrganiser).FirstOrDefault();
            var sortedMembers = new List<TeeBookingGroupMember>();

            if (organizeMembers != null)
            {
                sortedMembers.Add(organizeMembers);
            }

            sortedMembers.AddRange(teeBookings
                .Where(x => x.IsOrganiser == false).ToList());
            GeneratePlayersFromMembers(sortedMembers);

            // Opening from the reserve view shows the add, split, edit and quick-pay buttons.
            // Every other view shows only the save-edit button.
            if (this.OpenFromWhichView == "ReserveTeeView")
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

            // PlayerList must hold at least as many rows as sortedMembers, because row i is filled
            // from member i.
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

                var selectedPricePlan = PlayerList[icnt - 1];
                var priceObject = new PriceInfo();

                // A missing price counts as 0. The rack rate wins over the class rule when both
                // are set, and RuleType names which one was used.
                priceObject.Price = sortedMembers[icnt - 1].Price == null ? 0 : sortedMembers[icnt - 1].Price.Value;
                priceObject.RuleId = sortedMembers[icnt - 1].RACKRateId == null ? sortedMembers[icnt - 1].ClassRuleId : sortedMembers[icnt - 1].RACKRateId;
                priceObject.ClassName = sortedMembers[icnt - 1].ClassName;
                priceObject.RuleType = sortedMembers[icnt - 1].RACKRateId == null ? "CLASS" : "Rack";
                // Cart use is inferred from the class name containing "Ride", compared
                // case-sensitively.
                priceObject.IsCart = sortedMembers[icnt - 1].ClassName.Contains("Ride");
                selectedPricePlan.SelectPricePlan = priceObject;

                var plrObj = PlayerList[icnt - 1];
                // A member counts as a history booking when a tee pricing plan is recorded.
                plrObj.IsHistoryBooking = sortedMembers[icnt - 1].TeePricingPlanId == null ? false : true;
                // Price lookups run on a pool task that is awaited to completion through Unwrap,
                // so every player is priced before the total is computed below.
                await Task.Factory.StartNew(async () =>
                {
                    await this.GetCustomerPrice(PlayerList[icnt - 1], true, true).ConfigureAwait(true);
                }).Unwrap();
            }
            // The first-time flag is set only after every row has been priced.
            PlayerList.ToList().ForEach(x => x.IsFirstTime = true);
            UpdateTotalAmount();
            // Ticks the serial-number entry that matches the player count, so three players tick
            // index 2. An empty member list would give index -1 and throw.
            PlrSerialNumLst[sortedMembers.Count - 1].IsChecked = true;
            // When fewer serial-number entries are visible than there are players, an error names
            // the visible count as the limit.
            var count = PlrSerialNumLst.Where(p => p.Visibility == "Visible").Count();
            if (count < sortedMembers.Count)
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
            // 18 holes are chosen; missing Settings gives false.
            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && this.NumOfHolesChecked == 18;
            IsBusy = false;
        }
    }
}

/*
 * Builds the edit state for an existing multi-player tee booking from the tee-sheet data shared
 * through ApplicationData. CreateCustAppointment finds the booking's earliest slot and copies its
 * booking and member details into a customAppt with a multi-line summary subject. It stores the
 * result as reserveTeeViewModelObj.SelectedAppointment and EditObj, then passes it to the caller's
 * callback. LoadEditBookingWindow reads EditObj, so EditObj must already be set; it fills times,
 * slots, holes, buttons and one priced player row per member. LoadData fetches a date's bookings
 * over REST and stores the parsed response only when none is stored yet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Events;
using Telerik.Windows.Controls.ScheduleView;
using RestSharp;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Documents;
using Telerik.Windows.Controls;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Net.Http;
using RestSharp.Deserializers;
using System.Web;
using System.Net.NetworkInformation;
using POSApp.Models;
using ZXing;

namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Acts only when the argument's runtime type is exactly TeeBooking. The callback runs only
        /// on success; when no slot matches, or when any step throws, it is not called. A null
        /// argument throws inside the try, so it ends in the catch's message box.
        /// </summary>
        public void CreateCustAppointment(object reservedTeeBooking, Action<customAppt> callbackEditObject)
        {
            try
            {
                if (typeof(TeeBooking) == reservedTeeBooking.GetType())
                {
                    TeeBooking bookingData = reservedTeeBooking as TeeBooking;
                    // A booking can own several slots, for example a starting slot and a turn
                    // slot. Matching each slot's first booking Id and ordering by time of day
                    // picks the booking's earliest-starting slot.
                    var slotRecord = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                        .Where(x => x.TeeBooking.FirstOrDefault()?.Id == bookingData.Id).OrderBy(s => Convert.ToDateTime(s.StartTime).TimeOfDay).FirstOrDefault();
                    // Nothing is built and the callback is not invoked when the booking has no
                    // slot in the loaded date response.
                    if (slotRecord == null)
                        return;

                    var Title = "Information\n";
                    customAppt custAppt = new customAppt();

                    // Player name, email and mobile come from the first member only, and stay
                    // unset when the slot has no members.
                    if (slotRecord.TeeBookingGroupMember.Count() > 0)
                    {
                        custAppt.Subject = "Information";
                        custAppt.PlayerName = slotRecord.TeeBookingGroupMember.First().FirstName + " " +
                                              slotRecord.TeeBookingGroupMember.First().LastName;
                        custAppt.PlayerEmail = slotRecord.TeeBookingGroupMember.First().Email;
                        custAppt.PlayerMobile = slotRecord.TeeBookingGroupMember.First().MobileNo;
                    }

                    custAppt.ID = slotRecord.ID;
                    custAppt.Status = slotRecord.TeeBooking.Count > 0 ? slotRecord.TeeBooking.First().CheckInStatus : string.Empty;
                    custAppt.PaymentStatus = slotRecord.TeeBooking.Count > 0 ? slotRecord.TeeBooking.First().PaymentStatus : string.Empty;
                    custAppt.TeeBookingId = slotRecord.TeeBooking[0].Id;
                    // Bookings sourced from "Web" are shown as "Online", the same mapping
                    // LoadEditBookingWindow uses for its label.
                    if (slotRecord.TeeBooking[0].BookingSource == "Web")
                    {
                        custAppt.BookingSource = "Online";
                    }
                    else
                    {
                        custAppt.BookingSource = slotRecord.TeeBooking[0].BookingSource;
                    }

                    // Starts as the first member's cart number, and the loop below can replace it.
                    // With member carts "", "5" and "7", it starts as "". It stays "" when "5" is
                    // the first non-empty value, then becomes "7", while strCartNumbers ends as
                    // "5,7".
                    custAppt.CartNumber = slotRecord.TeeBookingGroupMember.FirstOrDefault()?.CartNumber;

                    custAppt.OrderId = slotRecord.TeeBooking != null && slotRecord.TeeBooking.Count > 0 ? slotRecord.TeeBooking.First().OrderId : (long?)null;
                    custAppt.Orderdate = slotRecord.TeeBooking != null && slotRecord.TeeBooking.Count > 0 ? slotRecord.TeeBooking.First().Orderdate : string.Empty;
                    // Comma-joined list of the non-empty cart numbers in member order, used only
                    // for the "Cart Number:" line of the subject.
                    string strCartNumbers = "";
                    for (int i = 0; i < slotRecord.TeeBookingGroupMember.Count(); i++)
                    {
                        if (!string.IsNullOrEmpty(slotRecord.TeeBookingGroupMember[i].CartNumber))
                        {
                            if (strCartNumbers == "")
                            {
                                strCartNumbers = slotRecord.TeeBookingGroupMember[i].CartNumber;
                            }
                            else
                            {
                                strCartNumbers = strCartNumbers + "," + slotRecord.TeeBookingGroupMember.ElementAt(i).CartNumber;
                                custAppt.CartNumber = slotRecord.TeeBookingGroupMember.ElementAt(i).CartNumber;

                            }
                        }
                    }
                    // The slot's time strings are parsed as TimeSpans and added to SelectedDate's
                    // midnight, so "07:30" becomes 07:30 on the selected day.
                    custAppt.Start = SelectedDate.Date.Add(TimeSpan.Parse(slotRecord.StartTime));
                    custAppt.End = SelectedDate.Date.Add(TimeSpan.Parse(slotRecord.EndTime));
                    custAppt.Hole = slotRecord.TeeBooking.Count > 0 ? slotRecord.TeeBooking.First().Holes.ToString() : string.Empty;
                    custAppt.HoleGroup = slotRecord.HoleGroup;
                    custAppt.Notes = slotRecord.TeeBooking != null && slotRecord.TeeBooking.Count > 0 ? slotRecord.TeeBooking.First().Notes : string.Empty;
                    custAppt.BookingClerkName = slotRecord.TeeBooking != null && slotRecord.TeeBooking.Count > 0 ? slotRecord.TeeBooking.First().BookingClerkName : string.Empty;

                    // Collects every member's "First Last" joined by single spaces, e.g. "Ann Lee
                    // Bob Ray", for the subject's Name line.
                    var name = "";
                    custAppt.AppointmentDate = this.SelectedDate.Date;
                    custAppt.MemBerList = slotRecord.TeeBookingGroupMember;
                    for (int i = 0; i < slotRecord.TeeBookingGroupMember.Count(); i++)
                    {
                        if (name != "")
                            name = name + " " + slotRecord.TeeBookingGroupMember[i].FirstName + " " + slotRecord.TeeBookingGroupMember[i].LastName;
                        else
                            name = slotRecord.TeeBookingGroupMember[i].FirstName + " " + slotRecord.TeeBookingGroupMember[i].LastName;
                    }

                    custAppt.TeeBookingRepetitionRule = slotRecord.TeeBookingRepetitionRule;
                    custAppt.IsVirtual = slotRecord.IsVirtual;

                    // All slots of this same booking, latest start time first. The list holds at
                    // least slotRecord itself, so the FirstOrDefault and LastOrDefault calls below
                    // return a slot.
                    List<TeeBookingSlot> teeBookingTimeInterval = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                        .Where(x => x.TeeBooking.FirstOrDefault()?.Id == slotRecord.TeeBooking[0].Id).OrderByDescending(s => Convert.ToDateTime(s.StartTime).TimeOfDay).ToList();



                    var firstTeeBookingTime = Convert.ToDateTime(teeBookingTimeInterval.FirstOrDefault().StartTime).TimeOfDay;
                    var lastTeeBookingTime = Convert.ToDateTime(teeBookingTimeInterval.LastOrDefault().StartTime).TimeOfDay;

                    // When the first and last entries share a start time, every slot in this
                    // sorted list starts at that time, so slots are ordered by descending ID
                    // instead.
                    if (firstTeeBookingTime == lastTeeBookingTime)
                    {
                        teeBookingTimeInterval = teeBookingTimeInterval.OrderByDescending(s => s.ID).ToList();
                    }

                    // IsTeeTurn is true only when the booking has two or more slots and this slot
                    // comes first in the order above: latest start, or highest ID on a time tie.
                    if (teeBookingTimeInterval.Count() > 1)
                    {
                        if (teeBookingTimeInterval.FirstOrDefault().ID == custAppt.ID)
                        {
                            custAppt.IsTeeTurn = true;
                        }
                        else
                        {
                            custAppt.IsTeeTurn = false;
                        }
                    }
                    else
                    {
                        custAppt.IsTeeTurn = false;
                    }


                    // The Name line is left out when the first member is anonymous. The Notes line
                    // appears whenever Notes is non-null, even if empty. The turn suffix names the
                    // earliest slot's hole group in upper case and its start time in 12-hour form,
                    // e.g. "(Blocked Turn Time from the FRONT at 08:00 AM)".
                    Title = (slotRecord.TeeBookingGroupMember.FirstOrDefault()?.IsAnonymous != true ? "Name:" + name + "\n" : "") + "Status: " +
                    custAppt.Status + "\nPayment Status: " + custAppt.PaymentStatus + "\nTotal:$" + slotRecord.TeeBooking.FirstOrDefault().BookingTotal.ToString() +
                                        "\n" + (custAppt.Notes != null ? "Notes:" + custAppt.Notes + "\n" : "") + (strCartNumbers != "" ? "Cart Number:" + strCartNumbers + "\n" : "") +
                                        (custAppt.IsTeeTurn == true ? "\n(Blocked Turn Time from the " + teeBookingTimeInterval.LastOrDefault().HoleGroup.ToUpper() + " at " +
                                                                      Convert.ToDateTime(teeBookingTimeInterval.LastOrDefault().StartTime)
                                                                          .ToString("hh:mm tt", CultureInfo.InvariantCulture) + ")" : "");

                    // Replaces the plain "Information" subject set above with the full summary
                    // text.
                    custAppt.Subject = Title;
                    custAppt.GetAllEvent = this.EventAggregator;
                    // The same object becomes both the reserve view's selection and EditObj.
                    // LoadEditBookingWindow later reads SelectedAppointment.ID and EditObj's
                    // fields.
                    reserveTeeViewModelObj.SelectedAppointment = custAppt;
                    EditObj = reserveTeeViewModelObj.SelectedAppointment;

                    callbackEditObject(EditObj);

                }
            }
            catch (Exception ex)
            {
                // Clears the busy flag so a failed load does not leave the view in its busy state.
                IsBusy = false;
                MessageBox.Show(ex.ToString());
            }
        }

        public async Task LoadData(DateTime selectedDate)
        {
            int courseId = ApplicationData.Instance.SelectedCourse.ID;
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.TeeBookings, Method.GET);
            // The API takes the date as yyyy-MM-dd together with the currently selected course's
            // ID.
            request.AddParameter("date", selectedDate.ToString("yyyy-MM-dd"));
            request.AddParameter("courseId", courseId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);

            request.AddHeader("Content-Type", "application/json");
            var cancellationTokenSource = new CancellationTokenSource();
            var response = await client.ExecuteTaskAsync(request, cancellationTokenSource.Token);

            POSApp.Data.DataModels.RootObject itemRow = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content);

            if (itemRow?.Record != null)
            {

                try
                {
                    if (itemRow.Status == 0)
                    {
                        AlertManager.ShowAlert(itemRow.Message, null, 2000);
                        return;
                    }

                    // Statuses other than 0 and 1 change nothing. The content is parsed a second
                    // time into a separate object rather than reusing itemRow.
                    if (itemRow.Status == 1)
                        ApplicationData.Instance.TeeBookingsOnDateResponse = ApplicationData.Instance.TeeBookingsOnDateResponse == null ? JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(response.Content) : ApplicationData.Instance.TeeBookingsOnDateResponse;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }

            }
        }

        /// <summary>
        /// Works from EditObj and reserveTeeViewModelObj rather than its parameter. Being async
        /// void, callers cannot await it.
        /// </summary>
        private async void LoadEditBookingWindow(customAppt editTeebookingObject)
        {

            // The JSON round trip creates new member objects, so sorting and editing them below
            // leaves EditObj.MemBerList's objects untouched.
            string json = JsonConvert.SerializeObject(EditObj.MemBerList);

            List<TeeBookingGroupMember> members = JsonConvert.DeserializeObject<List<TeeBookingGroupMember>>(json);
            // Takes only the minutes component of the reserve view's interval; a 10-minute
            // interval gives 10.
            Interval = reserveTeeViewModelObj.Interval.Interval.Minutes;

            StartTime = EditObj.Start.ToString("HH:mm", CultureInfo.InvariantCulture);
            EndTime = EditObj.End.ToString("HH:mm", CultureInfo.InvariantCulture);

            // Weekday name plus 24-hour start, e.g. "Saturday 07:30".
            BookingTime = EditObj.Start.Date.DayOfWeek.ToString() + " " + EditObj.Start.ToString("HH:mm", CultureInfo.InvariantCulture);

            SelectedDate = EditObj.Start.Date;
            ScheduleEndTime = reserveTeeViewModelObj.EndTime;
            Notes = EditObj.Notes;
            Initials = EditObj.BookingClerkName;
            SelectedDateScheduleStartTime = reserveTeeViewModelObj.StartTime;
            SelectedDateScheduleEndTime = reserveTeeViewModelObj.EndTime;

            SelectedDateScheduleInterval = reserveTeeViewModelObj.TimeInterval;

            // The slot lists below read whichever date response ApplicationData holds after this
            // call.
            await LoadData(SelectedDate);

            TeeBookingSlotsforTeeTurnExistingList = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                .Where(x => x.TeeBooking.FirstOrDefault()?.Id == EditObj.TeeBookingId).ToList();

            SelectedTeeBookingSlotsforTeeTurn = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                .Where(x => x.ID == reserveTeeViewModelObj.SelectedAppointment.ID).FirstOrDefault();

            // The turn slot is another slot of the same booking than the one selected on the tee
            // sheet, or null when the booking has a single slot.
            SelectedTeeTurnSlot =
                    TeeBookingSlotsforTeeTurnExistingList.Where(s => s.ID != reserveTeeViewModelObj.SelectedAppointment.ID).FirstOrDefault();


            ExistingTeeBookingSlotsList = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
               .Where(x => x.TeeBooking.FirstOrDefault()?.Id == EditObj.TeeBookingId).ToList();

            SelectedTeeBookingSlots = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBookingSlots
                .Where(x => x.ID == reserveTeeViewModelObj.SelectedAppointment.ID).FirstOrDefault();

            // Only "18" and "9" select a hole option; any other value leaves both unchecked.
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

            if (reserveTeeViewModelObj.GetTeeBooking(EditObj.ID).BookingSource == "Web")
            {
                BookingSource = "Booking Source : Online";
            }
            else
            {
                BookingSource = "Booking Source : " +
                                reserveTeeViewModelObj.GetTeeBooking(EditObj.ID).BookingSource;
            }



            // Player rows are ordered with the first organiser on top, followed by the
            // non-organisers in their original order.
            var organizer = members.Where(x => x.IsOrganiser).FirstOrDefault();

            // Create a new list to hold the sorted members
            List<POSApp.Data.DataModels.TeeBookingGroupMember> sortedMembers = new List<POSApp.Data.DataModels.TeeBookingGroupMember>();


            if (organizer != null)
            {
                sortedMembers.Add(organizer);
            }


            sortedMembers.AddRange(members.Where(x => !x.IsOrganiser).ToList());

            // The loop below indexes PlayerList by member position, so this call must leave at
            // least one row per sorted member.
            GeneratePlayersFromMembers(sortedMembers);

            // Opened from the tee sheet, the popup offers the booking actions; opened from
            // anywhere else, it offers only saving the edit.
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

            for (int icnt = 1; icnt <= sortedMembers.Count; icnt++)
            {
                this.PlayerList[icnt - 1].CustomerId = sortedMembers[icnt - 1].CustomerId;
                this.PlayerList[icnt - 1].GolferId = sortedMembers[icnt - 1].GolferId;
                this.PlayerList[icnt - 1].IsOrganiser = sortedMembers[icnt - 1].IsOrganiser;
                this.PlayerList[icnt - 1].Search = sortedMembers[icnt - 1].LastName;
                this.PlayerList[icnt - 1].FirstName = sortedMembers[icnt - 1].FirstName;
                this.PlayerList[icnt - 1].LastName = sortedMembers[icnt - 1].LastName;
                this.PlayerList[icnt - 1].MemberNum = sortedMembers[icnt - 1].MembershipId;
                this.PlayerList[icnt - 1].EmalAddress = sortedMembers[icnt - 1].Email;
                this.PlayerList[icnt - 1].MobileNum = sortedMembers[icnt - 1].MobileNo;
                this.PlayerList[icnt - 1].Id = sortedMembers[icnt - 1].ID;
                this.PlayerList[icnt - 1].CartNumber = sortedMembers[icnt - 1].CartNumber;
                this.PlayerList[icnt - 1].Notes = sortedMembers[icnt - 1].Notes;


                var player = this.PlayerList[icnt - 1];
                PriceInfo info = new PriceInfo();

                // A missing price counts as 0.
                info.Price = (double)(sortedMembers[icnt - 1].Price ?? 0);
                // A rack rate takes precedence over the class rule, and RuleType records which one
                // was used.
                info.RuleId = sortedMembers[icnt - 1].RACKRateId.HasValue ? sortedMembers[icnt - 1].RACKRateId : sortedMembers[icnt - 1].ClassRuleId;
                info.ClassName = sortedMembers[icnt - 1].ClassName;
                info.RuleType = sortedMembers[icnt - 1].RACKRateId.HasValue ? "Rack" : "CLASS";
                // The cart flag comes from a case-sensitive match of "Ride" in the class name.
                info.IsCart = sortedMembers[icnt - 1].ClassName.Contains("Ride");

                player.SelectPricePlan = info;

                // Rows whose member already has a pricing plan ID are marked as history bookings.
                this.PlayerList[icnt - 1].IsHistoryBooking = sortedMembers[icnt - 1].TeePricingPlanId != null;

                // Each price lookup is awaited before the next row, so all lookups finish before
                // this loop ends.
                await this.GetCustomerPrice(this.PlayerList[icnt - 1], true, true);
            }

            // IsFirstTime is set on every row only after all price lookups have completed.
            this.PlayerList.ToList().ForEach(x => x.IsFirstTime = true);

            UpdateTotalAmount();


            // Ticks the player-count option for the number of members, so 4 members tick entry
            // index 3. Counts of 6 or more tick nothing.
            if (sortedMembers.Count < 6)
            {
                PlrSerialNumLst[sortedMembers.Count - 1].IsChecked = true;
            }

            // A turn slot is offered only when the BlockTurnTimes setting is true and 18 holes are
            // selected. Missing settings count as false.
            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && NumOfHolesChecked == 18 ? true : false;

            // The busy flag is cleared only after the data reload, player setup and all price
            // lookups have finished.
            IsBusy = false;

        }


    }
}

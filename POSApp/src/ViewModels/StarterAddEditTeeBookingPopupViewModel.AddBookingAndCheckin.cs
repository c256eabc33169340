/*
 * Handles the save, reserve, check-in, quick-pay and split buttons of the starter sheet's tee
 * booking popup. The button's command parameter is turned into one "Y" flag. The form is then
 * checked in a fixed order, and the first failing check shows a message and ends the method. Each
 * form row becomes a TeeBookingGroupMember. The slot list gets the main slot, plus a second
 * tee-turn slot for 18-hole rounds when turn times are blocked. A new booking is posted through
 * AddTeeBookings or ReserveSplitTeeBookings, and an existing one through EditTeeBookings. Response
 * callbacks push their UI work back onto the WPF dispatcher before closing the popup or handing
 * the booking on to check-in, quick pay, split or the POS order.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Notations;
using POSApp.Views;
using POSApp.Events;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class StarterAddEditTeeBookingPopupViewModel
    {
        /// <summary>
        /// Hands the work to the shared AddEditTeeBookingPopupViewModel loader with this view
        /// model's EventAggregator, the hole group and the time range. The callback passed in only
        /// clears IsBusy, so the loader decides when the busy indicator set by the caller is
        /// released. The returned task is the loader's own.
        /// </summary>
        private Task LoadAddBookingWindow(int holeGroup, DateTime startTime, DateTime endTime)
        {
            // The starter sheet has no ReserveTeeViewModel; the form gets a fresh one.
            return AddEditTeeBookingPopupViewModel.LoadAddBookingWindow(new ReserveTeeViewModel(), EventAggregator, () => IsBusy = false, holeGroup, startTime, endTime);
        }

        /// <summary>
        /// Expects a string command parameter: "Reserve", "Checkin", "SplitReserve", "QuickPay",
        /// "EditSave", or null for a plain save. The cast throws InvalidCastException for any
        /// non-string argument. Because the method is async void, callers cannot await it or catch
        /// its exceptions. The member-flag check is its only await, so all validation before that
        /// check runs synchronously on the calling thread.
        /// </summary>
        private async void AddTeeBookingCheckin2(object bookingConfiguration)
        {
            // Set before anything else; each early return below clears it again before leaving.
            IsBusy = true;
            // Each flag is either "Y" or null. All five checks compare the same value, so at most
            // one flag is set. An unknown string or null leaves all of them null, and that null
            // case is handled later as a plain save.
            string IsReserveOnly = null;
            string IsCheckinRequired = null;
            string ShouldSplit = null;
            string IsQuickPay = null;
            string IsEditSave = null;
            if ((string)bookingConfiguration == "Reserve")
            {
                IsReserveOnly = "Y";
            }

            if ((string)bookingConfiguration == "Checkin")
            {
                IsCheckinRequired = "Y";
            }
            if ((string)bookingConfiguration == "SplitReserve")
            {
                ShouldSplit = "Y";
            }
            if ((string)bookingConfiguration == "QuickPay")
            {
                IsQuickPay = "Y";
            }
            if ((string)bookingConfiguration == "EditSave")
            {
                IsEditSave = "Y";
            }
            // Disabled while the request is built; the last statement of the method re-enables it.
            IsAddTeeBookingButtonEnabled = false;
            // Appends seconds, so a StartTime of "07:30" becomes "07:30:00".
            string finalStartTime = StartTime + ":00";
            // A form-level error flag takes priority over every other check, and its text is shown
            // on the dispatcher thread.
            if (ShowErrorMessage)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    RadWindow.Alert(ErrorMessage);
                }));
                IsBusy = false;
                return;
            }

            // The past-time rule applies only to new bookings, so an edit can keep a slot that has
            // already started.
            if (!IsEdit)
            {
                bool canCreateBookingsInPast = false;
                // A missing setting means past bookings are not allowed. Otherwise the value goes
                // through its string form, and Convert.ToBoolean on a string accepts "True" or
                // "False" in any case and throws FormatException for anything else.
                if (ApplicationData.Instance.Settings.CanCreateBookingsInPast == null)
                {
                    canCreateBookingsInPast = false;
                }
                else
                {
                    canCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings.CanCreateBookingsInPast.ToString());
                }
                // Builds the slot time from the selected day plus the hour and minute parsed from
                // StartTime, with seconds set to zero; parsing "14:05" gives 14:05:00 on
                // SelectedDate.
                var SelectedDateTime = new DateTime(SelectedDate.Year, SelectedDate.Month, SelectedDate.Day, Convert.ToDateTime(StartTime).Hour, Convert.ToDateTime(StartTime).Minute, 0);

                // The test uses <= against the current time, which includes seconds. A slot at
                // 14:05 is therefore rejected from 14:05:00 onward, even though that minute has
                // not finished.
                if (!canCreateBookingsInPast && SelectedDateTime <= DateTime.Now)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        MessageBox.Show("Reservation time should be later than now.");
                    }));
                    IsBusy = false;
                    return;
                }
            }

            // Every row must have a SelectPricePlan here, because a null one throws before any
            // message can appear. Anonymous rows are checked before named ones, so the anonymous
            // message wins when both kinds are missing a rule.
            if (PlayerList.Any(p => p.IsAnonymous == true && p.SelectPricePlan.RuleId == null))
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    HandleResponseMessage("Please configure rule for anonymous customer.");
                }));
                IsBusy = false;
                return;
            }
            if (PlayerList.Any(p => p.IsAnonymous == false && p.SelectPricePlan.RuleId == null))
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    HandleResponseMessage("Please configure rule for customer.");
                }));
                IsBusy = false;
                return;
            }

            // An anonymous row priced with the rule whose ID matches ClasskRateObject blocks the
            // booking. The RuleId is widened to long? so it can be compared with that object's ID.
            if (ClasskRateObject != null)
            {
                var result = PlayerList.Any(p =>
                {
                    if (p.IsAnonymous == true)
                    {
                        return (long?)p.SelectPricePlan.RuleId == ClasskRateObject?.ID;
                    }
                    return false;
                });

                if (result)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        HandleResponseMessage("Please configure customer to rule.");
                    }));
                    IsBusy = false;
                    return;
                }

            }
            // Only rows already linked to a customer are sent to the member-flag check, which
            // receives their IDs as strings and a message list to fill.
            var customerPlayerList = PlayerList.Where(x => x.CustomerId != null).ToList();
            if (customerPlayerList.Count() > 0)
            {
                // Drops the first character of the displayed total, so "$40.00" becomes "40.00".
                // Remove(0, 1) throws ArgumentOutOfRangeException on an empty string, and
                // Convert.ToDecimal throws FormatException on text that is not a number.
                var cPrice = TotalAmount.Remove(0, 1);
                if (!string.IsNullOrEmpty(cPrice))
                    Convert.ToDecimal(cPrice);

                List<string> customerMsg = new List<string>();

                List<string> customersId = new List<string>();
                foreach (var pl in customerPlayerList)
                {
                    customersId.Add(Convert.ToString(pl.CustomerId));
                }

                await ApplicationData.Instance.OrderViewModel.CheckIfMemberHasActiveFlags(customerMsg, customersId);
            }

            var newBookPlayers = new List<TeeBookingGroupMember>();
            // Runs before the row loop, which then marks only the first failing field of a row
            // Red.
            SetValidationBrush(PlayerList);
            POSApp.Data.DataModels.PlayerValidationModel playerValidation = null;
            // For each row, the email and mobile format checks come first, then the per-player
            // required-field rules, and only then is the row turned into a member. The first
            // failure stops the whole method, so later rows are not checked or built.
            foreach (PlayerDetail item in PlayerList)
            {
                if (!(string.IsNullOrEmpty(item.EmalAddress)))
                {
                    if (!CommonFunctions.IsEmailValid(item.EmalAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Enter Valid Email");
                        IsBusy = false;
                        return;
                    }
                }
                if (!(string.IsNullOrEmpty(item.MobileNum)))
                {
                    if (!CommonFunctions.IsValidPhoneNumber(item.MobileNum))
                    {
                        System.Windows.Forms.MessageBox.Show("Enter Valid Mobile number");
                        IsBusy = false;
                        return;
                    }
                }
                // Rules are matched by SerialNumber against the row's GId, and the same GId labels
                // the message, so GId 2 reports "P2". A row with no matching rule, or any row
                // while editing, skips the required-field checks. Within a row they run in the
                // order last name, first name, email, phone, and only the first missing field is
                // reported.
                playerValidation = TeeSheetSettings.PlayerValidationList.Where(p => p.SerialNumber == item.GId).FirstOrDefault();
                if ((playerValidation != null))
                {
                    if (!(IsEdit))
                    {
                        if (((playerValidation.EnableLastName == true) && (string.IsNullOrWhiteSpace(item.LastName))))
                        {
                            item.ValidationLastNameBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                HandleResponseMessage("Please enter the Last Name for P" + item.GId.ToString());
                            }));
                            IsBusy = false;
                            return;
                        }
                        else if (((playerValidation.EnableFirstName == true) && (string.IsNullOrWhiteSpace(item.FirstName))))
                        {
                            item.ValidationFirstNameBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                HandleResponseMessage("Please enter the First Name for P" + item.GId.ToString());
                            }));
                            IsBusy = false;
                            return;
                        }
                        else if (((playerValidation.EnableEmail == true) && (string.IsNullOrWhiteSpace(item.EmalAddress))))
                        {
                            item.ValidationEmailBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                HandleResponseMessage("Please enter the Email Address for P" + item.GId.ToString());
                            }));
                            IsBusy = false;
                            return;
                        }
                        else if (((playerValidation.EnablePhone == true) && (string.IsNullOrWhiteSpace(item.MobileNum))))
                        {
                            item.ValidationPhoneBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                RadWindow.Alert("Please enter the Mobile Number for P" + item.GId.ToString());
                            }));
                            IsBusy = false;
                            return;
                        }
                    }
                }

                TeeBookingGroupMember newBookPlayer = new TeeBookingGroupMember();
                // A row counts as anonymous only when all four contact fields are blank or
                // whitespace. Its GolferId and CustomerId are cleared on the form row itself, so a
                // row emptied after a customer was picked no longer carries that link into the
                // request.
                bool isAnonymous = (string.IsNullOrWhiteSpace(item.FirstName) && string.IsNullOrWhiteSpace(item.LastName) && string.IsNullOrWhiteSpace(item.EmalAddress) && string.IsNullOrWhiteSpace(item.MobileNum));
                if (isAnonymous)
                {
                    item.GolferId = null;
                    item.CustomerId = null;
                }
                newBookPlayer.IsAnonymous = isAnonymous;
                newBookPlayer.ID = item.Id;
                newBookPlayer.GolferId = item.GolferId;
                newBookPlayer.CustomerId = item.CustomerId;
                newBookPlayer.FirstName = item.FirstName;
                newBookPlayer.LastName = item.LastName;
                newBookPlayer.MobileNo = item.MobileNum;
                newBookPlayer.Email = item.EmalAddress;
                // The first row of PlayerList is marked as organiser, and every other row is not.
                newBookPlayer.IsOrganiser = PlayerList.IndexOf(item) == 0;
                newBookPlayer.Price = item.SelectPricePlan.Price;
                // The rule ID goes into RACKRateId for "Rack" or ClassRuleId for "CLASS", and the
                // comparison is case-sensitive. Any other RuleType shows a message, yet the member
                // is still added with neither ID set.
                if (item.SelectPricePlan.RuleType == "Rack")
                {
                    newBookPlayer.RACKRateId = item.SelectPricePlan.RuleId;
                }
                else if (item.SelectPricePlan.RuleType == "CLASS")
                {
                    newBookPlayer.ClassRuleId = item.SelectPricePlan.RuleId;
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                newBookPlayer.ClassName = item.SelectPricePlan.ClassName;
                newBookPlayer.CartNumber = item.CartNumber;
                newBookPlayer.MembershipId = item.MemberNum;
                newBookPlayer.Notes = item.Notes;
                newBookPlayer.PunchCardRateId = item.SelectPricePlan.PunchCardRateId;
                newBookPlayers.Add(newBookPlayer);
            }

            // The main slot always starts the list. The tee-turn logic below may add a second slot
            // or replace the list's contents entirely.
            List<TeeBookingSlot> bookslots = new List<TeeBookingSlot>();
            TeeBookingSlot currentTeeBookingSlot = null;


            currentTeeBookingSlot = new TeeBookingSlot();
            currentTeeBookingSlot.StartTime = StartTime;
            currentTeeBookingSlot.EndTime = EndTime;
            // HoleGroup is lower-cased and set only when the selected hole group appears in
            // TeesheetResourcesList; otherwise it stays null.
            foreach (var ids in TeesheetResourcesList)
            {
                if (ids == SelectedTeeBookingHoleGroup)
                {
                    currentTeeBookingSlot.HoleGroup = SelectedTeeBookingHoleGroup.ToLower();
                }
            }
            bookslots.Add(currentTeeBookingSlot);

            // Holds the second slot for an 18-hole round, the turn onto the back nine, timed by
            // TeeTurnStartTime and TeeTurnEndTime.
            TeeBookingSlot currentTeeBookingSlotForTee = new TeeBookingSlot();

            // A turn slot is considered only for 18 holes with the BlockTurnTimes setting on. A
            // null Settings object or a null setting converts to false through Convert.ToBoolean.
            if (NumOfHolesChecked == 18 && Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes))
            {
                if (IsEdit)
                {
                    // When editing, the stored slots of the booking drive the list instead of the
                    // freshly built main slot.
                    if (TeeBookingSlotsforTeeTurnExistingList?.Count() > 0)
                    {
                        foreach (var existSlot in TeeBookingSlotsforTeeTurnExistingList)
                        {
                            // A single stored slot whose first booking is not fully paid is
                            // handled separately. The list is reset to that stored slot, whose own
                            // HoleGroup object is rewritten in place, and a turn slot without an
                            // ID is prepared. With one slot, the continue also ends the loop.
                            if(TeeBookingSlotsforTeeTurnExistingList.Count() == 1 && TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault().TeeBooking.FirstOrDefault().PaymentStatus != TeeBookingPaymentStatus.FULLYPAID)
                            {
                                bookslots.Clear();

                                var bookslotchecking1 = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault(x => x.ID == SelectedTeeBookingSlotsforTeeTurn.ID);

                                // The test uses a case-sensitive substring match against resource
                                // keys, but the lookup then needs a whole key that is equal when
                                // both sides are lower-cased. When no key is found, the name is
                                // only lower-cased.
                                if (ApplicationData.Instance.TeeSheetResourceImplementation.Any(a => bookslotchecking1.HoleGroup.Contains(a.Key)))
                                {
                                    bookslotchecking1.HoleGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Key.ToLower() == bookslotchecking1.HoleGroup.ToLower()).FirstOrDefault().Value;
                                }
                                else
                                {
                                    bookslotchecking1.HoleGroup = bookslotchecking1.HoleGroup.ToLower();
                                }

                                bookslots.Add(bookslotchecking1);

                                currentTeeBookingSlotForTee.StartTime = TeeTurnStartTime;
                                currentTeeBookingSlotForTee.EndTime = TeeTurnEndTime;

                                foreach (var ids2 in TeesheetResourcesList)
                                {
                                    if (ids2 == SelectedTeesTurnHoleGroup)
                                    {
                                        currentTeeBookingSlotForTee.HoleGroup = SelectedTeesTurnHoleGroup.ToLower();
                                    }
                                }

                                continue;
                            }
                           
                            
                            
                            // Each stored slot other than the selected one clears the list and
                            // rebuilds the selected slot with the form's main times and hole
                            // group. The rebuilt slot keeps that slot's ID, virtual flag and
                            // booking links. The turn slot takes the other slot's ID. For stored
                            // slots 10 and 11 with 10 selected, the pass over 11 yields a copy of
                            // 10 with the form's times and a turn slot with ID 11. If there are
                            // several other slots, the last one wins.
                            if (existSlot.ID != SelectedTeeBookingSlotsforTeeTurn.ID)
                            {
                                bookslots.Clear();

                                var bookslotchecking = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault(x => x.ID == SelectedTeeBookingSlotsforTeeTurn.ID);
                                var currentTeeBookingSlot2 = new TeeBookingSlot()
                                {
                                    ID = bookslotchecking.ID,
                                    IsVirtual = bookslotchecking.IsVirtual,
                                    StartTime = StartTime,
                                    EndTime = EndTime,
                                    HoleGroup = SelectedTeeBookingHoleGroup.ToLower(),
                                    TeeBooking = bookslotchecking.TeeBooking,
                                    TeeBookingGroupMember = bookslotchecking.TeeBookingGroupMember,
                                    TeeBookingRepetitionRule = bookslotchecking.TeeBookingRepetitionRule,
                                };
                                bookslots.Add(currentTeeBookingSlot2);
                                currentTeeBookingSlotForTee.ID = existSlot.ID;


                                currentTeeBookingSlotForTee.StartTime = TeeTurnStartTime;
                                currentTeeBookingSlotForTee.EndTime = TeeTurnEndTime;
                                currentTeeBookingSlotForTee.IsVirtual = existSlot.IsVirtual;
                                foreach (var ids3 in TeesheetResourcesList)
                                {
                                    if (ids3 == SelectedTeesTurnHoleGroup)
                                    {
                                        currentTeeBookingSlotForTee.HoleGroup = SelectedTeesTurnHoleGroup.ToLower();
                                    }
                                }
                            }
                        }
                    }
                }
                else 
                {
                    // A new booking builds the turn slot from the turn fields alone, without an
                    // ID, so the server treats it as a new slot.
                    currentTeeBookingSlotForTee.StartTime = TeeTurnStartTime;
                    currentTeeBookingSlotForTee.EndTime = TeeTurnEndTime;
                    foreach (var ids3 in TeesheetResourcesList)
                    {
                        if (ids3 == SelectedTeesTurnHoleGroup)
                        {
                            currentTeeBookingSlotForTee.HoleGroup = SelectedTeesTurnHoleGroup.ToLower();
                        }
                    }
                }
                // The turn slot is sent only if at least one of its hole group or times was filled
                // in.
                if (currentTeeBookingSlotForTee.HoleGroup != null || currentTeeBookingSlotForTee.StartTime != null || currentTeeBookingSlotForTee.EndTime != null)
                {
                    bookslots.Add(currentTeeBookingSlotForTee);
                }
            }
            else if (TeeBookingSlotsforTeeTurnExistingList?.Count() > 0)
            {
                // Without a turn slot, an existing booking keeps only its first stored slot. That
                // slot is rebuilt with the form's main times and hole group under the same ID, and
                // any other stored slots are left out of the request.
                bookslots.Clear();
                var existingSlot = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault();
                var currentTeeBookingSlot2 = new TeeBookingSlot()
                {
                    ID = existingSlot.ID,
                    StartTime = StartTime,
                    EndTime = EndTime,
                    HoleGroup = SelectedTeeBookingHoleGroup.ToLower(),
                    IsVirtual = existingSlot.IsVirtual,
                    TeeBooking = existingSlot.TeeBooking,
                    TeeBookingGroupMember = existingSlot.TeeBookingGroupMember,
                    TeeBookingRepetitionRule = existingSlot.TeeBookingRepetitionRule,
                };
                bookslots.Add(currentTeeBookingSlot2);
            }

            // A null BookingId means the form is creating a booking; any value means it is editing
            // that booking.
            if (BookingId == null)
            {
                // Id comes from GetValueOrDefault on a null BookingId and so is 0. TeeDate is sent
                // as "yyyy-MM-dd".
                TeeBookingRequestBody teeBook = new TeeBookingRequestBody()
                {
                    BookingTotal = getTotalAmount(),
                    Holes = NumOfHolesChecked,
                    Players = newBookPlayers.Count(),
                    TeeDate = SelectedDate.ToString("yyyy-MM-dd"),
                    Id = BookingId.GetValueOrDefault(),
                    CourseId = App.CourseId,
                    Notes = Notes,
                    BookingClerkName = Initials,
                    TeeBookingSlots = bookslots,
                    TeeBookingGroupMember = newBookPlayers,
                    TerminalId = ApplicationData.Instance.TerminalId,
                    IgnoreAvailability = IgnoreAvailability,
                };
                // Each slot's display hole group is swapped for the resource key whose mapped
                // value matches it when both are lower-cased. The key is sent in lower case, and
                // the current name is kept when the match yields no key.
                foreach (TeeBookingSlot slot in teeBook.TeeBookingSlots)
                {
                    slot.HoleGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Value.ToLower() == slot.HoleGroup.ToLower()).FirstOrDefault().Key?.ToLower() ?? slot.HoleGroup;
                }
                // A negative member price stops here. These two branches only raise an alert on
                // the dispatcher and send no request.
                if (newBookPlayers.Any(x => x.IsAnonymous == true && x.Price < 0))
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        teeBook = null;
                        RadWindow.Alert("Please configure rule for anonymous customer.");
                    }));
                } 
                else if (newBookPlayers.Any(x => x.IsAnonymous == false && x.Price < 0))
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        teeBook = null;
                        RadWindow.Alert("Please configure rule for a customer.");
                    }));
                }
                else if (ShouldSplit == "Y")
                {
                    // A split reservation goes through ReserveSplitTeeBookings. On this path
                    // IsCheckinRequired is always null, because only one flag can be set.
                    IsBusy = true;
                    BusyContent = "Booking..";
                    POSDataAccess.ReserveSplitTeeBookings(teeBook, (response) =>
                    {
                        BusyContent = "";
                        // A 401 response logs the terminal out, and the rest of the callback is
                        // skipped.
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            var responseResult = JsonConvert.DeserializeObject<JContainer>(response.Content);
                            // A Status of 0 is treated as a rejection: the server's Message is
                            // shown for two seconds and nothing else happens.
                            if ((long)responseResult.SelectToken("Status").Value<JValue>().Value == 0)
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    AlertManager.ShowAlert(responseResult.SelectToken("Message").Value<JValue>().ToString(), duration: 2000);
                                }));
                                return;
                            }

                            // The booking's HoleGroup decides which event tells the tee sheet to
                            // refresh. The front group publishes ViewModelCommunicationEvent and
                            // every other group publishes ViewModelCommunicationOtherEvent. Both
                            // close the popup first.
                            if (HoleGroup == (int)HolesGroupEnum.FRONT)
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    addEditTeeBookingPopupView.Close();
                                    EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish(IsCheckinRequired);
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    addEditTeeBookingPopupView.Close();
                                    EventAggregator.GetEvent<ViewModelCommunicationOtherEvent>().Publish(IsCheckinRequired);
                                }));
                            }

                            // IsCheckinRequired is always null on the split path, so this success
                            // alert is always shown after the popup closes.
                            if (IsCheckinRequired != "Y")
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    AlertManager.ShowAlert(responseResult.SelectToken("Message").Value<JValue>().ToString(), duration: 2000);
                                }));
                            }
                        }
                        else
                        {
                            // Any status other than 401 or 200 goes to the shared error handler
                            // with alertUser set to false.
                            HandleUnprocessableResponseErrorMessage(alertUser: false);
                            IsBusy = false;
                        }
                    });
                }
                else
                {
                    IsBusy = true;
                    BusyContent = "Booking..";
                    // Every new booking that is not a split reservation goes through
                    // AddTeeBookings, whichever button was pressed.
                    POSDataAccess.AddTeeBookings(teeBook, (response) =>
                    {
                        BusyContent = "";
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            HandleUnprocessableResponseErrorMessage();
                            IsBusy = false;
                            return;
                        }

                        // The body is parsed twice. The JContainer supplies Status and Message,
                        // and the JObject supplies Record, whose ID is stored in
                        // LastCheckedInBookingId even when Status later turns out to be 0.
                        var responseResult = JsonConvert.DeserializeObject<JContainer>(response.Content);

                        JObject info = JObject.Parse(response.Content);
                        var booking = ((JToken)info).Value<JObject>("Record");
                        if (booking != null)
                        {
                            LastCheckedInBookingId = ((JToken)booking).Value<long>("ID");
                        }

                        if ((long)responseResult.SelectToken("Status").Value<JValue>().Value == 0)
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                IsBusy = false;
                                System.Windows.MessageBox.Show(responseResult.SelectToken("Message").Value<JValue>().ToString());
                            }));
                            return;
                        }

                        // Reserve-only closes the popup, refreshes the matching tee sheet and
                        // shows the server message. It also resets LastCheckedInBookingId to 0,
                        // since no check-in follows.
                        if (IsReserveOnly == "Y")
                        {
                            
                            if (HoleGroup == (int)HolesGroupEnum.FRONT)
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    addEditTeeBookingPopupView.Close();
                                    EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish(IsCheckinRequired);
                                }));
                            }
                            else
                            {
                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    IsBusy = false;
                                    addEditTeeBookingPopupView.Close();
                                    EventAggregator.GetEvent<ViewModelCommunicationOtherEvent>().Publish(IsCheckinRequired);
                                }));
                            }

                            LastCheckedInBookingId = 0;
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                IsBusy = false;
                                AlertManager.ShowAlert(responseResult.SelectToken("Message").Value<JValue>().ToString(), duration: 2000);
                            }));
                        }
                        else if (IsCheckinRequired == "Y")
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                if (booking != null)
                                {
                                    TeeBooking selectedTeeBookingToEdit = new TeeBooking()
                                    {
                                        Id = Convert.ToInt32(((JToken)booking).Value<long>("ID")),
                                        CourseId = Convert.ToString(((JToken)booking).Value<long>("CourseId")),
                                        CheckInStatus = TeeBookingStatus.CheckedIn,
                                        IsVirtual = ((JToken)booking).Value<bool>("IsVirtual"),
                                        TeeDate = ((JToken)booking).Value<DateTime>("TeeDate"),
                                    };
                                    InitiateCheckinTeeBookingToPOSOrder(selectedTeeBookingToEdit);
                                    return;
                                }

                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                                {
                                    addEditTeeBookingPopupView.Close();
                                    IsBusy = false;
                                    System.Windows.MessageBox.Show(responseResult.SelectToken("Message").Value<JValue>().ToString());
                                }));
                            }));
                            // Runs on the callback's thread straight after queuing the dispatcher
                            // work, so it can clear the flag before the check-in hand-off has run.
                            IsBusy = false;
                        }
                        else if (IsQuickPay == "Y")
                        {
                            // Quick pay publishes EditAppoinmentQuickPayEvent with "Y" and closes
                            // the popup; the event's subscribers handle the payment.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                EventAggregator.GetEvent<EditAppoinmentQuickPayEvent>().Publish(IsQuickPay);
                                IsBusy = false;
                                addEditTeeBookingPopupView.Close();
                            }));
                        }
                        // A null configuration is a plain save: the popup closes,
                        // LastCheckedInBookingId is reset to 0 and the server message is shown.
                        // After a successful add, "EditSave" matches none of the branches here.
                        if (bookingConfiguration == null)
                        {
                            LastCheckedInBookingId = 0;
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                IsBusy = false;
                                addEditTeeBookingPopupView.Close();
                                AlertManager.ShowAlert(responseResult.SelectToken("Message").Value<JValue>().ToString(), duration: 2000);
                            }));
                        }
                    });
                }
            }
            else
            {
                // Edits start by asking whether the booking ID denotes a virtual booking, meaning
                // a repetition.
                bool isVirtual = CommonFunctions.IsBookingVirtual((long)(BookingId));
                if (isVirtual)
                {
                    // A virtual booking with any row marked IsHistoryBooking is refused before any
                    // request is sent.
                    if (PlayerList.Any(p => p.IsHistoryBooking))
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            HandleResponseMessage("Repetition booking with old tee pricing plan cannot be updated.");
                        }));
                        IsBusy = false;
                        return;
                    }
                }

                // The edit is posted only for a plain save or when the form is dirty. An unchanged
                // booking goes straight to check-in, quick pay or split using its stored IDs.
                // "Reserve" or "EditSave" on an unchanged booking sends nothing.
                if (bookingConfiguration == null || isDirty)
                {
                    // BookingId is known to be non-null in this branch, so the cast to long cannot
                    // fail on null.
                    EditTeeBookingRequestBody teeBook = new EditTeeBookingRequestBody()
                    {
                        BookingTotal = getTotalAmount(),
                        Holes = NumOfHolesChecked,
                        Players = newBookPlayers.Count(),
                        TeeDate = SelectedDate.ToString("yyyy-MM-dd"),
                        ID = (long)BookingId,
                        CourseId = App.CourseId,
                        Notes = Notes,
                        BookingClerkName = Initials,
                        TeeBookingGroupMember = newBookPlayers,
                        IsVirtual = isVirtual,
                        IgnoreAvailability = IgnoreAvailability,
                        TeeBookingSlots = bookslots,
                    };

                    // Slot hole groups are mapped back to resource keys in the same way as for a
                    // new booking.
                    foreach (TeeBookingSlot slot in teeBook.TeeBookingSlots)
                    {
                        slot.HoleGroup = ApplicationData.Instance.TeeSheetResourceImplementation.Where(x => x.Value.ToLower() == slot.HoleGroup.ToLower()).FirstOrDefault().Key?.ToLower() ?? slot.HoleGroup;
                    }

                    // As for a new booking, a negative member price only raises an alert, and no
                    // edit request is sent.
                    if (newBookPlayers.Any(x => x.IsAnonymous == true && x.Price < 0))
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            teeBook = null;
                            RadWindow.Alert("Please configure rule for anonymous customer.");
                        }));
                    }
                    else if (newBookPlayers.Any(x => x.IsAnonymous == false && x.Price < 0))
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            teeBook = null;
                            RadWindow.Alert("Please configure rule for a customer.");
                        }));
                    }
                    else
                    {
                        IsBusy = true;
                        BusyContent = "Saving..";
                        // The whole callback is moved onto the dispatcher, so the popup and view
                        // models below are touched only on the UI thread.
                        POSDataAccess.EditTeeBookings(teeBook, (response) =>
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(async () =>
                            {
                                IsBusy = false;
                                BusyContent = "";
                                if (response.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    LogoutonUnAuthorizedAccess();
                                    return;
                                }
                                if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    var responseResult = JsonConvert.DeserializeObject<JContainer>(response.Content);
                                    // Record carries the saved TeeBooking. Serializing it and
                                    // reading it back converts the JSON object into the TeeBooking
                                    // model for the follow-up calls.
                                    var status = (long)responseResult.SelectToken("Status").Value<JValue>().Value;
                                    var message = responseResult.SelectToken("Message").Value<JValue>().ToString();
                                    var editedBooking = ((JToken)responseResult).Value<JObject>("Record");
                                    if (editedBooking != null)
                                    {
                                        var editedTeeBooking = ((JToken)editedBooking).Value<JObject>("TeeBooking");
                                        long bookingId = ((JToken)editedTeeBooking).Value<long>("ID");
                                        TeeBooking editedSelectedTeeBookingToEdit = JsonConvert.DeserializeObject<TeeBooking>(JsonConvert.SerializeObject(editedTeeBooking));
                                        // The popup closes before any follow-up, so check-in,
                                        // quick pay and split work on the saved booking rather
                                        // than the form.
                                        addEditTeeBookingPopupView.Close();
                                        if (IsReserveOnly == "Y")
                                        {
                                            AlertManager.ShowAlert(message, duration: 2000);
                                        }
                                        else if (ShouldSplit == "Y")
                                        {
                                            // A split after an edit takes the booking ID, virtual
                                            // flag and TeeDate from the saved record, not from the
                                            // form.
                                            bool isEditedBookingVirtual = CommonFunctions.IsBookingVirtual((long)bookingId);
                                            DateTime? bookingDate = new DateTime?(editedSelectedTeeBookingToEdit.TeeDate);
                                            SplitBooking(bookingId, isEditedBookingVirtual, bookingDate);
                                        }
                                        else
                                        {
                                            // Check-in and quick pay first set the saved booking
                                            // to CheckedIn through the starter view model. They
                                            // continue only if that call hands back a booking, and
                                            // a null result ends the flow silently.
                                            if (IsCheckinRequired == "Y")
                                            {
                                                starterViewModelObj.ChangeTeeBookingStatusOfBooking(
                                                    editedSelectedTeeBookingToEdit,
                                                    TeeBookingStatus.CheckedIn,
                                                    (changedTeeBooking) =>
                                                    {
                                                        if (changedTeeBooking == null)
                                                        {
                                                            return;
                                                        }

                                                        starterViewModelObj.CheckinTeeBookingToPOSOrder(changedTeeBooking);
                                                    });
                                            }
                                            else if (IsQuickPay == "Y")
                                            {
                                                starterViewModelObj.ChangeTeeBookingStatusOfBooking(editedSelectedTeeBookingToEdit, TeeBookingStatus.CheckedIn, (changedTeeBooking) =>
                                                {
                                                    if (changedTeeBooking == null)
                                                    {
                                                        return;
                                                    }

                                                    starterViewModelObj.QuickCheckinTeeBooking(changedTeeBooking);
                                                });
                                            }

                                            else if (IsEditSave == "Y")
                                            {
                                                // Copies each form row's chosen and available
                                                // pricing plans onto the returned member at the same
                                                // position before the booking is updated in the POS
                                                // order. This depends on the server returning the
                                                // members in PlayerList order and no more of them
                                                // than there are rows, because an extra member
                                                // throws ArgumentOutOfRangeException.
                                                int count = -1;

                                                foreach (var bookingPlayer in editedSelectedTeeBookingToEdit.TeeBookingGroupMember)
                                                {
                                                    count++;
                                                    bookingPlayer.SelectedCustomerPricingPlans = PlayerList[count].SelectPricePlan;
                                                    bookingPlayer.CustomerPricingPlans = PlayerList[count].CustomerPricingPlans.ToList();
                                                }
                                                ApplicationData.Instance.OrderViewModel.UpdateTeeBookingIntoPosOrder(editedSelectedTeeBookingToEdit, EventAggregator);
                                            }




                                        }
                                        // Any edit that comes back with a Record triggers a
                                        // refresh through ViewModelCommunicationEvent with an
                                        // empty payload, whichever hole group it belongs to.
                                        EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish("");
                                    }
                                    else if (!string.IsNullOrEmpty(message))
                                    {
                                        AlertManager.ShowAlert(message, duration: 2000);
                                    }
                                }
                                else
                                {
                                    HandleUnprocessableResponseErrorMessage(alertUser: false);
                                }
                            }));
                        });
                    }
                }
                else if (IsCheckinRequired == "Y" && !isDirty)
                {
                    // An unchanged booking is checked in by its TeeCheckInID, with 0 used when
                    // that ID is null.
                    this.CheckinBooking(TeeCheckInID.GetValueOrDefault());
                }
                else if (IsQuickPay == "Y" && !isDirty)
                {
                    this.QuickPayBooking(TeeCheckInID.GetValueOrDefault());
                }
                else if (ShouldSplit == "Y" && !isDirty)
                {
                    this.SplitBooking((long)BookingId, isVirtual, CommonFunctions.GetBookingTeeDate((long)BookingId));
                }

                // Runs as soon as the edit request has been started, not when its response
                // arrives; the response callback clears the flag again.
                IsBusy = false;
            }
            // Reached by every path that does not return early, including those whose request is
            // still pending.
            IsAddTeeBookingButtonEnabled = true;
        }
    }
}

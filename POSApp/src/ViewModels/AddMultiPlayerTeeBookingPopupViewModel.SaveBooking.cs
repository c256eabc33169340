/*
 * Validates the multi-player tee-booking form and sends it to the server as a new or edited
 * booking, then routes the outcome to a reserve, check-in, quick-pay, split or edit-save
 * follow-up. The string argument picks the mode, stored as "Y" flags that later branches test.
 * Checks run in a fixed order (pending form error, past start time, pricing rules, member flags,
 * email and phone format, required fields per player), and the first failure shows a message and
 * returns. Players are mapped to TeeBookingGroupMember records, and the main slot plus an optional
 * turn slot for 18 holes become TeeBookingSlot records. Server replies arrive in callbacks, and UI
 * work inside them is posted to the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Models;
using POSApp.Notations;
using POSApp.ViewModels.Settings;
using RestSharp;
using System.Windows;
using Telerik.Windows.Controls;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Web.WebView2.Core;
using System.Dynamic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Telerik.Windows.Controls.ScheduleView;
using Microsoft.Practices.Prism.Commands;
using POSApp.Views;
using System.Net;

namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel : 
        ViewModelBase,
        IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The argument is cast to string at each comparison, so null sets no flag and any string
        /// other than the five literals also sets none. Null matters again when deciding whether an
        /// edit is sent: the null case always sends a full edit request. A non-string argument
        /// would throw InvalidCastException at the first cast.
        /// </summary>
        private async void AddTeeBookingCheckin2(object bookingConfiguration)
        {
            // Each flag stays null or becomes "Y". The five literals differ, so at most one flag
            // is set per call, and later branches can rely on the others being null.
            string isReserveOnly = null;
            string IsCheckinRequired = null;
            string shouldSplit = null;
            string isQuickPay = null;
            string isEditSave = null;

            if ((string)bookingConfiguration == "Reserve")
            {
                isReserveOnly = "Y";
            }

            if ((string)bookingConfiguration == "Checkin")
            {
                IsCheckinRequired = "Y";
            }

            if ((string)bookingConfiguration == "SplitReserve")
            {
                shouldSplit = "Y";
            }
            if ((string)bookingConfiguration == "QuickPay")
            {
                isQuickPay = "Y";
            }
            if ((string)bookingConfiguration == "EditSave")
            {
                isEditSave = "Y";
            }

            // The button stays disabled while the save is in progress and is set back to true only
            // by the last statement of the method, so every early return below leaves it disabled.
            IsAddTeeBookingButtonEnabled = false;
            // A validation error already recorded on the form blocks the save before any other
            // check. The alert is posted to the UI thread and the method returns at once.
            if (ShowErrorMessage)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RadWindow.Alert(ErrorMessage);
                }));

                return;
            }

            // The past-time rule applies only to new bookings. An edit may keep or move a slot
            // whose start time has already passed.
            if (!IsEdit)
            {
                bool CanCreateBookingsInPast = false;
              
                // When the setting is absent, past bookings stay forbidden. The value goes through
                // ToString and Convert.ToBoolean, so only text that parses as "True" or "False"
                // (any case) is accepted.
                if (ApplicationData.Instance.Settings.CanCreateBookingsInPast != null)
                {
                    CanCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings.CanCreateBookingsInPast.ToString());
                }
                // The slot start combines the calendar part of SelectedDate with the hour and
                // minute parsed from StartTime, with seconds set to zero. For example, a StartTime
                // of "07:30" on the selected day gives 07:30:00 that day.
                var slotStart = new DateTime(
                                          SelectedDate.Year,
                                          SelectedDate.Month,
                                          SelectedDate.Day,
                                          Convert.ToDateTime(StartTime).Hour,
                                          Convert.ToDateTime(StartTime).Minute,
                                          0);

                // The comparison is <=, so a slot that starts at exactly the current moment is
                // also rejected unless past bookings are allowed.
                if (!CanCreateBookingsInPast && slotStart <= DateTime.Now)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show("Reservation time should be later than now.");
                    }));
                    return;
                }
            }

            // Every player needs a pricing rule. Anonymous players are checked before named
            // players, so when both kinds lack a rule, only the anonymous message is shown.
            if (PlayerList.Any(p => p.IsAnonymous && p.SelectPricePlan.RuleId == null))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    HandleResponseMessage("Please configure rule for anonymous customer.", null);
                }));
                return;


            }


            if (PlayerList.Any(p => !p.IsAnonymous && p.SelectPricePlan.RuleId == null))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    HandleResponseMessage("Please configure rule for customer.", null);
                }));

                return;
            }


            // An anonymous player whose rule ID equals ClasskRateObject's ID is rejected. Named
            // players are never rejected by this check, whatever their rule.
            if (ClasskRateObject != null && PlayerList.Any(p =>
                {
                    if (p.IsAnonymous)
                    {
                        return p.SelectPricePlan.RuleId == ClasskRateObject?.ID;
                    }
                    return false;
                }))
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    HandleResponseMessage("Please configure customer to rule.", null);
                }));
                return;
            }


            // Players with a CustomerId are treated as members. Their IDs, converted to strings,
            // go into identifierValues while identifiers stays empty. The flag check is awaited,
            // so the rest of the save resumes only after it completes.
            List<PlayerDetail> memberList = PlayerList.Where(x => x.CustomerId != null).ToList();
            if (memberList.Count > 0)
            {
                string tMount = TotalAmount.Remove(0, 1);
                // An empty remainder after dropping the first character of TotalAmount gives 0,
                // which avoids a FormatException from Convert.ToDecimal("").
                decimal totalCost = tMount != "" ? Convert.ToDecimal(tMount) : 0;
                List<string> identifiers = new List<string>();
                List<string> identifierValues = new List<string>();
                foreach (PlayerDetail item in memberList)
                {
                    identifierValues.Add(Convert.ToString(item.CustomerId));
                }
                await ApplicationData.Instance.OrderViewModel.CheckIfMemberHasActiveFlags(identifiers, identifierValues);
            }

            List<TeeBookingGroupMember> playerDetailList = new List<TeeBookingGroupMember>();
            SetValidationBrush(PlayerList);
            PlayerValidationModel playerValidation = null;



            // This loop both validates each player and builds the request members. Any failure
            // returns before a request is sent, so no partial member list reaches the server.
            foreach (PlayerDetail item in PlayerList)
            {
                // Email and mobile format are checked only when the field has text. Whether an
                // empty field is allowed is decided by the required-field rules further down.
                if (!string.IsNullOrEmpty(item.EmalAddress))
                {
                    if (!CommonFunctions.IsEmailValid(item.EmalAddress))
                    {
                        // These two format errors use a WinForms MessageBox shown directly on the
                        // current thread, while the other messages are posted through the
                        // dispatcher.
                        System.Windows.Forms.MessageBox.Show("Enter Valid Email");
                        return;
                    }

                }
                if (!string.IsNullOrEmpty(item.MobileNum))
                {
                    if (!CommonFunctions.IsValidPhoneNumber(item.MobileNum))
                    {
                        System.Windows.Forms.MessageBox.Show("Enter Valid Mobile number");
                        return;
                    }



                }
                // The validation rule is matched by SerialNumber against the player's GId. When
                // GId is larger than the number of rules, the last rule is used. For example, with
                // 3 rules a player with GId 5 gets rule 3. A GId within range that has no matching
                // SerialNumber gets no rule, so its required-field checks are skipped.
                playerValidation = TeeSheetSettings.PlayerValidationList.Where(p => p.SerialNumber == item.GId).FirstOrDefault();
                if (item.GId > TeeSheetSettings.PlayerValidationList.Count)
                {
                    playerValidation = TeeSheetSettings.PlayerValidationList.LastOrDefault();
                }
                if (playerValidation != null)
                {
                    // Only players whose Id is 0 are checked for required fields. Players with a
                    // non-zero Id skip these rules even when the fields are blank.
                    if (item.Id == 0)
                    {
                        // Fields are checked in the order last name, first name, email, phone.
                        // Only the first missing field is marked red and reported, and the method
                        // returns.
                        if (playerValidation.EnableLastName == true && string.IsNullOrWhiteSpace(item.LastName))
                        {
                            item.ValidationLastNameBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                HandleResponseMessage("Please enter the Last Name for P" + item.GId, null);
                            }));
                            return;
                        }
                        if (playerValidation.EnableFirstName == true && string.IsNullOrWhiteSpace(item.FirstName))
                        {
                            item.ValidationFirstNameBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                HandleResponseMessage("Please enter the First Name for P" + item.GId, null);
                            }));
                            return;
                        }
                        if (playerValidation.EnableEmail == true && string.IsNullOrWhiteSpace(item.EmalAddress))
                        {
                            item.ValidationEmailBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                HandleResponseMessage("Please enter the Email Address for P" + item.GId, null);
                            }));
                            return;
                        }
                        if (playerValidation.EnablePhone == true && string.IsNullOrWhiteSpace(item.MobileNum))
                        {
                            item.ValidationPhoneBrush = "Red";
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RadWindow.Alert("Please enter the Mobile Number for P" + item.GId);
                            }));

                            return;
                        }
                    }

                }
               

                TeeBookingGroupMember teeBookingGroupMember = new TeeBookingGroupMember();

                // Anonymity is recomputed from the four contact fields, independent of the
                // item.IsAnonymous value used in the earlier checks. When all four are blank, the
                // GolferId and CustomerId are cleared on the PlayerDetail itself, so the change
                // also remains in PlayerList after the save.
                bool IsAnonymous = (string.IsNullOrWhiteSpace(item.FirstName) && string.IsNullOrWhiteSpace(item.LastName)
                                    && string.IsNullOrWhiteSpace(item.EmalAddress) && string.IsNullOrWhiteSpace(item.MobileNum));
                if (IsAnonymous)
                {
                    item.GolferId = null;
                    item.CustomerId = null;
                }

                teeBookingGroupMember.IsAnonymous = IsAnonymous;
                teeBookingGroupMember.ID = item.Id;
                teeBookingGroupMember.GolferId = item.GolferId;
                teeBookingGroupMember.CustomerId = item.CustomerId;
                teeBookingGroupMember.FirstName = item.FirstName;
                teeBookingGroupMember.LastName = item.LastName;
                teeBookingGroupMember.MobileNo = item.MobileNum;
                teeBookingGroupMember.Email = item.EmalAddress;
                // The first player in PlayerList is marked as the organiser and every other player
                // is not.
                teeBookingGroupMember.IsOrganiser = PlayerList.IndexOf(item) == 0;
                teeBookingGroupMember.Price = item.SelectPricePlan.Price;

                // The rule type comparisons are case-sensitive and exact: "Rack" sets the rack
                // rate ID and "CLASS" sets the class rule ID. Any other type shows a message but
                // does not stop the loop, and the member is still added with neither ID set.
                if (item.SelectPricePlan.RuleType == "Rack")
                {
                    teeBookingGroupMember.RACKRateId = item.SelectPricePlan.RuleId;
                }
                else if (item.SelectPricePlan.RuleType == "CLASS")
                {
                    teeBookingGroupMember.ClassRuleId = item.SelectPricePlan.RuleId;
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }

                teeBookingGroupMember.ClassName = item.SelectPricePlan.ClassName;
                teeBookingGroupMember.CartNumber = item.CartNumber;
                teeBookingGroupMember.MembershipId = item.MemberNum;
                teeBookingGroupMember.Notes = item.Notes;
                teeBookingGroupMember.PunchCardRateId = item.SelectPricePlan.PunchCardRateId;
                teeBookingGroupMember.ReservationRateOverrideRuleId = item.SelectPricePlan.ReservationRateOverrideRuleId;
                playerDetailList.Add(teeBookingGroupMember);
            }
            // The slot list starts with one slot for the main tee time. The branches below may
            // replace it with copies of existing slots when editing.
            List<TeeBookingSlot> teesBookingSlotsList = new List<TeeBookingSlot>();
            TeeBookingSlot teeBookingSlot = null;

            teeBookingSlot = new TeeBookingSlot();
            teeBookingSlot.StartTime = StartTime;
            teeBookingSlot.EndTime = EndTime;

            // The hole group is set only when the selected value appears in TeesheetResourcesList,
            // using case-sensitive string equality. Otherwise the slot's HoleGroup stays null.
            foreach (var item in TeesheetResourcesList)
            {
                if (item == SelectedTeeBookingHoleGroup)
                {
                    teeBookingSlot.HoleGroup = SelectedTeeBookingHoleGroup.ToLower();
                }
            }


            teesBookingSlotsList.Add(teeBookingSlot);




            // A second slot for the turn is built only for 18-hole bookings when BlockTurnTimes is
            // on. A missing setting converts to false, so no turn slot is built in that case.
            TeeBookingSlot teeBookingSlotForTeeTurn = new TeeBookingSlot();

            if (NumOfHolesChecked == 18 && Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes))
            {
                if (IsEdit)
                {
                    // When editing with existing turn slots, the request reuses their IDs so the
                    // server updates those slots instead of creating new ones.
                    if (TeeBookingSlotsforTeeTurnExistingList?.Count() > 0)
                    {
                        foreach (var itemss in TeeBookingSlotsforTeeTurnExistingList)
                        {
                            // Case with exactly one existing slot whose first booking is not
                            // FULLYPAID: the list is replaced by the stored slot whose ID matches
                            // SelectedTeeBookingSlotsforTeeTurn, keeping its own times. The turn
                            // slot gets the turn times but no ID, so it goes to the server as a
                            // new slot.
                            if (TeeBookingSlotsforTeeTurnExistingList.Count() == 1 && TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault().TeeBooking.FirstOrDefault().PaymentStatus != TeeBookingPaymentStatus.FULLYPAID)
                            {
                                teesBookingSlotsList.Clear();
                                // The slot object added here is the same instance held in
                                // TeeBookingSlotsforTeeTurnExistingList. The hole-group
                                // translation further down therefore also changes that stored
                                // slot.
                                var toBeChangedtt = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault(x => x.ID == SelectedTeeBookingSlotsforTeeTurn.ID);
                                teesBookingSlotsList.Add(toBeChangedtt);
                                teeBookingSlotForTeeTurn.StartTime = TeeTurnStartTime;
                                teeBookingSlotForTeeTurn.EndTime = TeeTurnEndTime;

                                foreach (var item in TeesheetResourcesList)
                                {
                                    if (item == SelectedTeesTurnHoleGroup)
                                    {
                                        teeBookingSlotForTeeTurn.HoleGroup = SelectedTeesTurnHoleGroup.ToLower();
                                    }
                                }
                            }
                            else
                            {
                                // Case for every other existing slot: when a slot's ID differs
                                // from the selected one, the selected slot is copied with the new
                                // main times and hole group, and the other slot's ID goes onto the
                                // turn slot. With more than two existing slots, each pass clears
                                // the list again, so the last non-selected slot wins.
                                if (itemss.ID != SelectedTeeBookingSlotsforTeeTurn.ID)
                                {
                                    teesBookingSlotsList.Clear();
                                    var toBeChanged = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault(x => x.ID == SelectedTeeBookingSlotsforTeeTurn.ID);
                                    var editedTeebookingslot = new TeeBookingSlot();
                                    editedTeebookingslot.ID = toBeChanged.ID;
                                    editedTeebookingslot.IsVirtual = toBeChanged.IsVirtual;
                                    editedTeebookingslot.StartTime = StartTime;
                                    editedTeebookingslot.EndTime = EndTime;
                                    editedTeebookingslot.HoleGroup = SelectedTeeBookingHoleGroup.ToLower();
                                    editedTeebookingslot.TeeBooking = toBeChanged.TeeBooking;
                                    editedTeebookingslot.TeeBookingGroupMember = toBeChanged.TeeBookingGroupMember;
                                    editedTeebookingslot.TeeBookingRepetitionRule = toBeChanged.TeeBookingRepetitionRule;
                                    teesBookingSlotsList.Add(editedTeebookingslot);

                                    teeBookingSlotForTeeTurn.ID = itemss.ID;
                                    teeBookingSlotForTeeTurn.StartTime = TeeTurnStartTime;
                                    teeBookingSlotForTeeTurn.EndTime = TeeTurnEndTime;
                                    teeBookingSlotForTeeTurn.IsVirtual = itemss.IsVirtual;
                                    foreach (var item in TeesheetResourcesList)
                                    {
                                        if (item == SelectedTeesTurnHoleGroup)
                                        {
                                            teeBookingSlotForTeeTurn.HoleGroup = SelectedTeesTurnHoleGroup.ToLower();
                                        }
                                    }
                                }

                            }
                        }
                    }



                }
                else
                {

                    teeBookingSlotForTeeTurn.StartTime = TeeTurnStartTime;
                    teeBookingSlotForTeeTurn.EndTime = TeeTurnEndTime;
                    foreach (var item in TeesheetResourcesList)
                    {
                        if (item == SelectedTeesTurnHoleGroup)
                        {
                            teeBookingSlotForTeeTurn.HoleGroup = SelectedTeesTurnHoleGroup.ToLower();
                        }
                    }
                }
                // The turn slot is added only when at least one of its fields was set. In the edit
                // cases where nothing matched it stays empty and is left out of the request.
                if (teeBookingSlotForTeeTurn.HoleGroup != null || teeBookingSlotForTeeTurn.StartTime != null || teeBookingSlotForTeeTurn.EndTime != null)
                {
                    teesBookingSlotsList.Add(teeBookingSlotForTeeTurn);
                }
            }
            else
            {
                // Without a turn slot, when existing slots are present the request carries a
                // single copy of the first one. That copy keeps its ID, virtual flag, bookings,
                // members and repetition rule, and takes the new start, end and hole group. Any
                // further existing slot is dropped from the request.
                if (TeeBookingSlotsforTeeTurnExistingList?.Count() > 0)
                {
                    teesBookingSlotsList.Clear();
                    var toBeChanged = TeeBookingSlotsforTeeTurnExistingList.FirstOrDefault();

                    var editedTeebookingslot = new TeeBookingSlot();
                    editedTeebookingslot.ID = toBeChanged.ID;
                    editedTeebookingslot.StartTime = StartTime;
                    editedTeebookingslot.EndTime = EndTime;
                    // Unlike the new-slot path, this hole group is taken directly from the
                    // selection without checking it against TeesheetResourcesList.
                    editedTeebookingslot.HoleGroup = SelectedTeeBookingHoleGroup.ToLower();
                    editedTeebookingslot.IsVirtual = toBeChanged.IsVirtual;

                    editedTeebookingslot.TeeBooking = toBeChanged.TeeBooking;
                    editedTeebookingslot.TeeBookingGroupMember = toBeChanged.TeeBookingGroupMember;
                    editedTeebookingslot.TeeBookingRepetitionRule = toBeChanged.TeeBookingRepetitionRule;
                    teesBookingSlotsList.Add(editedTeebookingslot);

                }

            }

           



            // A null BookingId means a new booking is created. Any other value sends an edit of
            // that booking or runs an action on it.
            if (BookingId == null)
            {

                // The date is sent as "yyyy-MM-dd", and Id is always 0 here because BookingId is
                // null in this branch. Every create request asks for multiple reservations and is
                // never placed on the lottery wait list.
                TeeBookingRequestBody teeBook = new TeeBookingRequestBody
                {
                    BookingTotal = getTotalAmount(),
                    Holes = NumOfHolesChecked,
                    Players = playerDetailList.Count(),
                    TeeDate = SelectedDate.ToString("yyyy-MM-dd"),
                    Id = BookingId ?? 0,
                    CourseId = App.CourseId,
                    Notes = Notes,
                    BookingClerkName = Initials,
                    TeeBookingSlots = teesBookingSlotsList,
                    TeeBookingGroupMember = playerDetailList,
                    TerminalId = ApplicationData.Instance.TerminalId,
                    SendConfirmationEmail = EmailConfirmation,
                    SendConfirmationText = TextConfirmation,
                    CreateMultipleReservations = true,
                    IsInLotteryWaitList = false

                };
                // The pin-lock admin ID is sent only when a current pin-lock user exists and its
                // Id parses as a long. For example, "17" gives 17, while a non-numeric Id or no
                // user gives null.
                long idAdmin;
                teeBook.CurrentPinLockAdminUserId = (ApplicationData.Instance.CurrentPinLockUser != null
                                                    &&  long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out idAdmin) == true)
                                                    ?  idAdmin : (long?)null;
                // IgnoreAvailability is tri-state. When squeeze is hidden it is sent as null. When
                // squeeze is visible it is sent as false if the user never set it, and as the
                // user's value otherwise.
                if (IssqueezeVisible && IgnoreAvailability == null)
                {
                    teeBook.IgnoreAvailability = false;
                }
                else if (!IssqueezeVisible)
                {
                    teeBook.IgnoreAvailability = null;
                }
                else
                {
                    teeBook.IgnoreAvailability = IgnoreAvailability;
                }

                // Each slot's hole group is translated from its display value to the lowercased
                // key of the resource entry whose Value matches case-insensitively. When no entry
                // matches, the Key is null and the slot keeps its current name.
                foreach (var slot in teeBook.TeeBookingSlots)
                {
                    slot.HoleGroup = ApplicationData.Instance.TeeSheetResourceImplementation
                                                        .Where(x => x.Value.ToLower() == slot.HoleGroup.ToLower())
                                                        .FirstOrDefault().Key?.ToLower() ?? slot.HoleGroup;
                }

                // A negative member price blocks sending. Only the alert is posted to the UI
                // thread, and no request is made.
                if(playerDetailList.Any(x => x.IsAnonymous && x.Price < 0))
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        teeBook = null;
                        RadWindow.Alert("Please configure rule for anonymous customer.");
                    }));
                }
                else if (playerDetailList.Any(x => !x.IsAnonymous && x.Price < 0))
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        teeBook = null;
                        RadWindow.Alert("Please configure rule for a customer.");
                    }));
                }
                else if (shouldSplit == "Y")
                {
                    // The busy indicator is raised before the request. Each response path either
                    // clears it or leaves it to the dispatched follow-up.
                    IsBusy = true;
                    BusyContent = "Booking..";
                    // A split reservation goes to its own endpoint. A 401 logs the user out. A 200
                    // still needs the body's Status to be non-zero to count as success. Any other
                    // status goes to the generic error handler.
                    POSDataAccess.ReserveSplitTeeBookings2(teeBook, new Action<IRestResponse>(response =>
                    {
                        BusyContent = "";
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // The body's Status is cast to long. A value of 0 means the server
                            // refused the booking, and its Message is shown without closing the
                            // popup.
                            dynamic responseTaxExempt = JsonConvert.DeserializeObject<dynamic>(response.Content);
                            if ((long)responseTaxExempt.Status == 0)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    IsBusy = false;
                                    AlertManager.ShowAlert(responseTaxExempt.Message.ToString());

                                }));
                                return;


                            }
                            else
                            {
                                // HoleGroup 1 publishes on ViewModelCommunicationEvent and any
                                // other value publishes on ViewModelCommunicationOtherEvent. Both
                                // post the IsCheckinRequired flag, which is always null on this
                                // split path.
                                if (HoleGroup == 1)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        IsBusy = false;
                                        addEditTeeBookingPopupView.Close();
                                        EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish(IsCheckinRequired);

                                    }));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        IsBusy = false;
                                        addEditTeeBookingPopupView.Close();
                                        EventAggregator.GetEvent<ViewModelCommunicationOtherEvent>().Publish(IsCheckinRequired);

                                    }));
                                }
                                // Only one mode flag is ever set, so on the split path
                                // IsCheckinRequired is null and this success message is always
                                // shown after the popup closes.
                                if (IsCheckinRequired != "Y")
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        IsBusy = false;
                                        AlertManager.ShowAlert(responseTaxExempt.Message.ToString());
                                    }));

                                    return;
                                }

                            }
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }));
                }
                else
                {
                    IsBusy = true;
                    BusyContent = "Booking..";
                    
                    // The standard create call. Non-OK, non-401 replies also clear the busy flag
                    // here, unlike the split path.
                    POSDataAccess.AddTeeBookings3(teeBook, new Action<IRestResponse>(response =>
                    {
                        BusyContent = "";
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (response.StatusCode != HttpStatusCode.OK)
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                            IsBusy = false;
                        }
                        else
                        {
                            // The body is parsed twice: dynamically for Status and Message, and as
                            // a JObject to read the created Record.
                            dynamic responseTaxExempt = JsonConvert.DeserializeObject<dynamic>(response.Content);

                            var jsonResponse = JObject.Parse(response.Content);
                            var record = jsonResponse.Value<JObject>("Record");
                            if (record != null)
                            {
                                // The new booking's ID is stored before Status is checked, so it
                                // is set even when the server then reports failure with a Status
                                // of 0.
                                LastCheckedInBookingId = record.Value<long>("ID");
                            }


                            if ((long)responseTaxExempt.Status == 0)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    IsBusy = false;
                                    MessageBox.Show(responseTaxExempt.Message.ToString());

                                }));
                                return;
                            }
                            // Reserve-only closes the popup, publishes on the event chosen by
                            // HoleGroup, resets LastCheckedInBookingId to 0 because no check-in
                            // follows, and shows the server message.
                            if (isReserveOnly == "Y")

                            {
                                if (HoleGroup == 1)
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        IsBusy = false;
                                        addEditTeeBookingPopupView.Close();
                                        EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish(IsCheckinRequired);

                                    }));
                                }
                                else
                                {
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        IsBusy = false;
                                        addEditTeeBookingPopupView.Close();
                                        EventAggregator.GetEvent<ViewModelCommunicationOtherEvent>().Publish(IsCheckinRequired);

                                    }));

                                }
                                LastCheckedInBookingId = 0;
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    IsBusy = false;
                                    AlertManager.ShowAlert(responseTaxExempt.Message.ToString());

                                }));

                                return;


                            }
                            // Check-in builds a minimal TeeBooking from the returned record,
                            // marked CheckedIn, and passes it on to the POS order. Convert.ToInt32
                            // throws OverflowException if the returned ID exceeds int.MaxValue.
                            if (IsCheckinRequired == "Y")
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    if (record != null)
                                    {
                                        var changedTeeBooking =
                                        new TeeBooking
                                        {
                                            Id = Convert.ToInt32(record.Value<long>("ID")),
                                            CourseId = Convert.ToString(record.Value<long>("CourseId")),
                                            CheckInStatus = TeeBookingStatus.CheckedIn,
                                            IsVirtual = record.Value<bool>("IsVirtual"),
                                            TeeDate = record.Value<DateTime>("TeeDate")
                                        };
                                        InitiateCheckinTeeBookingToPOSOrder(changedTeeBooking);

                                    }
                                    else
                                    {
                                        // With no record in the reply, the popup is closed and the
                                        // server message is shown. This is posted again to the
                                        // dispatcher from inside an already dispatched action.
                                        Application.Current.Dispatcher.BeginInvoke(
                                        new Action(() =>
                                        {
                                            addEditTeeBookingPopupView.Close();
                                            IsBusy = false;
                                            MessageBox.Show(responseTaxExempt.Message.ToString());

                                        }));
                                    }

                                }));
                                // This runs on the callback thread right away, before the
                                // dispatched check-in block above has executed.
                                IsBusy = false;
                                return;


                            }


                            // Quick pay publishes the "Y" flag on EditAppoinmentQuickPayEvent,
                            // then clears busy and closes the popup on the UI thread.
                            if (isQuickPay == "Y")
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    EventAggregator.GetEvent<EditAppoinmentQuickPayEvent>().Publish(isQuickPay);
                                    IsBusy = false;
                                    addEditTeeBookingPopupView.Close();
                                }));
                            }

                        }

                    }));
                }
            }
            else
            {
                // Edits of a virtual (repetition) booking are refused when any player comes from
                // history pricing. The cast is valid because BookingId is non-null in this branch.
                bool isVirtual = CommonFunctions.IsBookingVirtual((long)BookingId);
                if (isVirtual)
                {
                    if (PlayerList.Any(p => p.IsHistoryBooking))
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            HandleResponseMessage("Repetition booking with old tee pricing plan cannot be updated.", null);
                        }));
                        return;
                    }
                }

                // A full edit request is sent when no mode was given or the form is dirty. A clean
                // form with a mode skips saving and acts directly on the stored booking. A clean
                // form in "Reserve" or "EditSave" mode matches no branch, so only the button is
                // re-enabled.
                if (bookingConfiguration == null || isDirty)
                {
                    // Unlike the create body, this carries IsVirtual and the existing ID, and has
                    // no email-confirmation or lottery fields.
                    EditTeeBookingRequestBody teeBook = new EditTeeBookingRequestBody
                    {
                        BookingTotal = getTotalAmount(),
                        Holes = NumOfHolesChecked,
                        Players = playerDetailList.Count(),
                        TeeDate = SelectedDate.ToString("yyyy-MM-dd"),
                        ID = (long)BookingId,
                        CourseId = App.CourseId,
                        Notes = Notes,
                        BookingClerkName = Initials,
                        TeeBookingGroupMember = playerDetailList,
                        IsVirtual = isVirtual,
                        TeeBookingSlots = teesBookingSlotsList,
                        SendConfirmationText = TextConfirmation,
                        TerminalId = ApplicationData.Instance.TerminalId
                    };
                    if (IssqueezeVisible && IgnoreAvailability == null)
                    {
                        teeBook.IgnoreAvailability = false;
                    }
                    else if (!IssqueezeVisible)
                    {
                        teeBook.IgnoreAvailability = null;
                    }
                    else
                    {
                        teeBook.IgnoreAvailability = IgnoreAvailability;
                    }
                    foreach (var slot in teeBook.TeeBookingSlots)
                    {
                        slot.HoleGroup = ApplicationData.Instance.TeeSheetResourceImplementation
                                                            .Where(x => x.Value.ToLower() == slot.HoleGroup.ToLower())
                                                            .FirstOrDefault().Key?.ToLower()?? slot.HoleGroup;
                    }
                    if (playerDetailList.Any(x => x.IsAnonymous && x.Price < 0))
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            teeBook = null;
                            RadWindow.Alert("Please configure rule for anonymous customer.");
                        }));
                    }
                    else if(playerDetailList.Any(x => !x.IsAnonymous && x.Price < 0))
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            teeBook = null;
                            RadWindow.Alert("Please configure rule for a customer.");
                        }));
                    }
                    else
                    {
                        IsBusy = true;
                        BusyContent = "Saving..";
                        // The whole response handler is posted to the UI thread. Busy state is
                        // cleared first, whatever the outcome.
                        POSDataAccess.EditTeeBookings(teeBook, new Action<IRestResponse>(response =>
                        {
                           
                            Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                            {
                                IsBusy = false;
                                BusyContent = "";
                                if (response.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    LogoutonUnAuthorizedAccess();
                                }
                                else if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    dynamic responseEditBooking = JsonConvert.DeserializeObject<dynamic>(response.Content);
                                    string message = responseEditBooking.Message.ToString();
                                    // The dynamic body is cast to JToken to read Record as a
                                    // JObject. Its TeeBooking object is converted to a typed
                                    // TeeBooking by serializing it and deserializing it again.
                                    JObject record = ((JToken)responseEditBooking).Value<JObject>("Record");

                                    if (record != null)
                                    {
                                        JObject changedTeebookingObj = record.Value<JObject>("TeeBooking");

                                        long changedTeebookingId = changedTeebookingObj.Value<long>("ID");

                                        TeeBooking updatedTeeBooking = JsonConvert
                                                .DeserializeObject<TeeBooking>(JsonConvert.SerializeObject(changedTeebookingObj));

                                        // The popup closes before any follow-up runs, once the
                                        // server has returned a record.
                                        addEditTeeBookingPopupView.Close();

                                        if (isReserveOnly == "Y")
                                        {
                                            AlertManager.ShowAlert(message);

                                        }
                                        else if (shouldSplit == "Y")
                                        {
                                            // A split re-queries the virtual state for the
                                            // returned booking ID and uses the tee date from the
                                            // updated booking.
                                            bool isChangedBookingVirtual = CommonFunctions.IsBookingVirtual(changedTeebookingId);
                                            DateTime? teeDate = updatedTeeBooking.TeeDate;
                                            SplitBooking(changedTeebookingId, isChangedBookingVirtual, teeDate);
                                        }
                                        else
                                        {
                                            // Check-in and quick pay both first set the booking to
                                            // CheckedIn through reserveTeeViewModelObj. The
                                            // follow-up runs only when that call returns a
                                            // non-null booking.
                                            if (IsCheckinRequired == "Y")
                                            {
                                                reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(
                                                    updatedTeeBooking,
                                                    TeeBookingStatus.CheckedIn,
                                                     changedTeeBooking =>
                                                     {
                                                         if (changedTeeBooking == null) return;

                                                         reserveTeeViewModelObj.CheckinTeeBookingToPOSOrder(changedTeeBooking, true);
                                                     });

                                            }
                                            else if (isQuickPay == "Y")
                                            {
                                                reserveTeeViewModelObj.ChangeTeeBookingStatusOfBooking(
                                                    updatedTeeBooking,
                                                    TeeBookingStatus.CheckedIn,
                                                     changedTeeBooking =>
                                                     {
                                                         if (changedTeeBooking == null) return;

                                                         reserveTeeViewModelObj.QuickCheckinTeeBooking(changedTeeBooking, true);
                                                     });
                                            }
                                            else if (isEditSave == "Y")
                                            {
                                                // Edit-save copies pricing plans from PlayerList by
                                                // position; count starts at -1 so the first member
                                                // maps to index 0. The returned members must be in
                                                // PlayerList order and no more numerous, or the
                                                // index goes out of range.
                                                int count = -1;

                                                foreach (TeeBookingGroupMember teeBookingGroupMemberObject in updatedTeeBooking.TeeBookingGroupMember)
                                                {


                                                    count = count + 1;
                                                    teeBookingGroupMemberObject.SelectedCustomerPricingPlans = PlayerList[count].SelectPricePlan;
                                                    teeBookingGroupMemberObject.CustomerPricingPlans = (PlayerList[count].CustomerPricingPlans).ToList();
                                                }


                                                // The updated booking, now carrying the copied
                                                // pricing plans, is pushed into the current POS
                                                // order.
                                                ApplicationData.Instance.OrderViewModel.UpdateTeeBookingIntoPosOrder(updatedTeeBooking, EventAggregator);
                                            }
                                        }
                                        // Every edit that returns a record ends with an
                                        // empty-string publish on ViewModelCommunicationEvent,
                                        // whatever mode ran and whatever the HoleGroup.
                                        EventAggregator.GetEvent<ViewModelCommunicationEvent>().Publish("");
                                    }
                                    else if (!string.IsNullOrEmpty(message))
                                    {
                                        AlertManager.ShowAlert(message);
                                    }
                                   
                                }
                                else
                                {
                                    HandleUnprocessableResponseErrorMessage(true);
                                }
                            }));
                        }));
                    }
                }
                else if (IsCheckinRequired == "Y" && !isDirty)
                {
                    // A null TeeCheckInID becomes 0 before the stored booking is checked in
                    // without being saved again.
                    int teeBookingId = TeeCheckInID ?? 0;

                    this.CheckinBooking(teeBookingId);
                }
                else if (isQuickPay == "Y" && !isDirty)
                {
                    int teeBookingId = TeeCheckInID ?? 0;

                    this.QuickPayBooking(teeBookingId);
                }
                else if (shouldSplit == "Y" && !isDirty)
                {
                    // The split uses the tee date looked up for the stored booking ID and the
                    // virtual flag computed above, since no edit response exists on this path.
                    DateTime? teeDate = CommonFunctions.GetBookingTeeDate((long)BookingId);
                    SplitBooking((long)BookingId, isVirtual, teeDate);

                }


            }

            // Reached only when no earlier return ran. It runs right after the requests are
            // started, not after their replies arrive.
            IsAddTeeBookingButtonEnabled = true;
        }

    }
}

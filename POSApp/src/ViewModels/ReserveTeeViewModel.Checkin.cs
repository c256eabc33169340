/*
 * Turns tee sheet appointments into order actions. Each check-in, quick check-in or un-check-in
 * first changes the booking's status through ChangeTeeBookingStatusOfBooking and acts only in its
 * callback, when the changed booking comes back non-null. Check-ins pass the booking and an
 * organiser-based Customer to the shared OrderViewModel, either to fill rack rule rates or to
 * start a quick payment; un-check-in removes the booking from every open POS order. Other members
 * mark overdue reserved bookings as no-shows, quick-pay one player of a group booking, check in
 * several selected bookings at once, and restart the program on another course.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;
using POSApp.Notations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel
    {
        /// <summary>
        /// Adds the booking of the appointment to the POS order without changing its status.
        /// </summary>
        public void InitiateAddTeeBookingToPOSOrder(customAppt appointment)
        {
            // Goes straight to the order with the booking as loaded: no status request and no
            // membership flags.
            var teeBooking = appointment == null ? null : GetTeeBooking(appointment.ID);
            if (teeBooking == null) return;
            CheckinTeeBookingToPOSOrder(teeBooking, false);
        }

        /// <summary>
        /// Checks the booking in and, once the server has changed its status, adds it to the order.
        /// </summary>
        public void InitiateCheckinTeeBookingToPOSOrder(customAppt appointment, bool showMembershipFlags)
        {
            var teeBooking = appointment == null ? null : GetTeeBooking(appointment.ID);
            ChangeTeeBookingStatusOfBooking(teeBooking, TeeBookingStatus.CheckedIn, changed =>
            {
                // Nothing is added to the order when the callback passes null.
                if (changed != null) CheckinTeeBookingToPOSOrder(changed, showMembershipFlags);
            });
        }

        /// <summary>
        /// Checks the booking in and starts its quick payment.
        /// </summary>
        public void InitiateQuickCheckinTeeBookingToPOSOrder(customAppt appointment, bool showMembershipFlags)
        {
            var teeBooking = appointment == null ? null : GetTeeBooking(appointment.ID);
            ChangeTeeBookingStatusOfBooking(teeBooking, TeeBookingStatus.CheckedIn, changed =>
            {
                if (changed != null) QuickCheckinTeeBooking(changed, showMembershipFlags);
            });
        }

        /// <summary>
        /// Puts a checked-in booking back to reserved and takes it out of the open orders.
        /// </summary>
        public void InitiateUnCheckinTeeBookingToPOSOrder(customAppt appointment)
        {
            var teeBooking = appointment == null ? null : GetTeeBooking(appointment.ID);
            ChangeTeeBookingStatusOfBooking(teeBooking, TeeBookingStatus.Reserved, changed =>
            {
                var orders = ApplicationData.Instance.POSOrders;
                if (changed == null || orders == null) return;
                // Each order holding the booking loses every entry with that Id; ToList collects
                // them first so the list is not changed while it is being enumerated. Each order
                // that changed publishes SelectedOrderChanged with null, then
                // UpdatedPOSOrderTeeBookingEvent with that order.
                foreach (POSOrder posOrder in orders)
                {
                    var removeList = posOrder.TeeBookings?.Where(x => x.Id == changed.Id).ToList();
                    if (removeList == null || removeList.Count == 0) continue;
                    removeList.ForEach(x => posOrder.TeeBookings.Remove(x));
                    EventAggregator.GetEvent<POSApp.Events.SelectedOrderChanged>().Publish(null);
                    EventAggregator.GetEvent<POSApp.Events.UpdatedPOSOrderTeeBookingEvent>().Publish(posOrder);
                }
            });
        }

        /// <summary>
        /// Puts the booking on the order with its rack rule rates; the organiser is the order's
        /// customer.
        /// </summary>
        public void CheckinTeeBookingToPOSOrder(TeeBooking teeBooking, bool showMembershipFlags)
        {
            // The flag check only sends a request here; its popup appears when the answer arrives,
            // while the rates are filled at once.
            if (showMembershipFlags) ShowMembershipFlags(teeBooking);
            ApplicationData.Instance.OrderViewModel.TeeBookingFillRackRuleRate(this, null, GetOrganiserCustomer(teeBooking), new List<TeeBooking> { teeBooking }, null, EventAggregator);
        }

        /// <summary>
        /// Starts the quick payment of the organiser's price while the booking is still unpaid.
        /// </summary>
        public void QuickCheckinTeeBooking(TeeBooking teeBooking, bool showMembershipFlags)
        {
            if (showMembershipFlags) ShowMembershipFlags(teeBooking);
            // Only a booking whose payment is still PENDING gets a quick payment; for any other
            // booking the method stops after the flag check.
            if (teeBooking.PaymentStatus != TeeBookingPaymentStatus.PENDING) return;
            var organiser = teeBooking.TeeBookingGroupMember.FirstOrDefault(x => x.IsOrganiser);
            // The amount is the organiser's price alone; with no organiser, or a null price,
            // Convert.ToDecimal gives 0.
            ApplicationData.Instance.OrderViewModel.TeeBookingQuickCheckinPayment(this, GetOrganiserCustomer(teeBooking), teeBooking, Convert.ToDecimal(organiser?.Price), EventAggregator);
        }

        /// <summary>
        /// With no organiser in the group an empty member stands in, giving a Customer with
        /// CustomerId and GolferId 0 and null names.
        /// </summary>
        private static Customer GetOrganiserCustomer(TeeBooking teeBooking)
        {
            var organiser = teeBooking.TeeBookingGroupMember.FirstOrDefault(x => x.IsOrganiser) ?? new TeeBookingGroupMember();
            return new Customer
            {
                CustomerId = organiser.CustomerId.GetValueOrDefault(),
                GolferId = organiser.GolferId.GetValueOrDefault(),
                FirstName = organiser.FirstName,
                LastName = organiser.LastName,
                MobileNo = organiser.MobileNo,
                Email = organiser.Email
            };
        }

        /// <summary>
        /// Shows the active membership flags of the booking's customers, if the server reports any.
        /// </summary>
        private void ShowMembershipFlags(TeeBooking teeBooking)
        {
            // Only members tied to a customer count. The amount is the sum of their prices with
            // null prices ignored, so prices 40, null and 25 give 65.
            var members = teeBooking.TeeBookingGroupMember.Where(x => x.CustomerId != null).ToList();
            if (members.Count == 0) return;
            // Sent empty and handed to the popup as it is.
            var membershipsIds = new List<string>();
            var customerIds = members.Select(x => Convert.ToString(x.CustomerId)).ToList();
            decimal grandTotal = Convert.ToDecimal(members.Sum(x => x.Price) ?? 0);
            POSDataAccess.GetActiveMembershipFlags(new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Amount = grandTotal, MembershipsIds = membershipsIds, CustomerIds = customerIds }, x =>
            {
                if (x.StatusCode != System.Net.HttpStatusCode.OK) return;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var body = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Member.FlagMemberResponse>(x.Content);
                    // The popup shows only for status 1, Availabilty true and at least one
                    // membership flag.
                    if (body.Status != 1 || !body.Record.Availabilty || body.Record.MembershipFlags == null || body.Record.MembershipFlags.Count == 0) return;
                    var popup = new MembershipFlagAlertPopup(membershipsIds, customerIds, grandTotal);
                    // Without the right to delete flags the deactivate-all button is hidden.
                    // Otherwise it deactivates through the popup's view model, and the popup
                    // closes once AfterDeactivateFlag fires with IsDeactivateSuccess set.
                    if (!ApplicationData.Instance.CanDeleteFlags())
                    {
                        popup.DeactivateAllBtn.Visibility = Visibility.Hidden;
                    }
                    popup.DeactivateAllBtn.Click += (s, e) => popup.ObjMembershipFlagAlertPopupViewModel.OnDeactivateFlag();
                    popup.ObjMembershipFlagAlertPopupViewModel.AfterDeactivateFlag += (s, e) =>
                    {
                        if (popup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess) popup.Close();
                    };
                    // ShowDialog blocks until the popup is closed.
                    popup.ShowDialog();
                }));
            });
        }

        /// <summary>
        /// Books the no-show revenue of every booking of the day that is still reserved more than
        /// an hour after its start, then reloads the sheet.
        /// </summary>
        public void NoShowAllTeeBookings()
        {
            // Merges the front, back and middle lists. A booking counts when it is Reserved and
            // its slot started more than an hour ago, so at 10:00 a start of 08:55 qualifies and
            // 09:05 does not. Distinct keeps one request per booking even when it has several
            // slots.
            var noShows = (frontTeeBookings ?? new List<customAppt>()).Concat(BackTeeBookings ?? new List<customAppt>()).Concat(MiddleTeeBookings ?? new List<customAppt>())
                .Where(a => a.Status == TeeBookingStatus.Reserved && DateTime.Now.AddHours(-1) > a.Start)
                .Select(a => (long)a.TeeBookingId).Distinct().ToList();
            if (noShows.Count == 0)
            {
                POSApp.Common.AlertManager.ShowAlert("There is no no-show booking.");
                return;
            }
            // The PIN user's Id is sent only when it parses as a long; otherwise null is sent.
            long? pinUserId = ApplicationData.Instance.CurrentPinLockUser != null && long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out var pinId) ? pinId : (long?)null;
            // Counts outstanding answers. Interlocked keeps the count right when callbacks run at
            // the same time, and only the answer that brings it to zero reloads the sheet. A 401
            // answer logs out and is not counted.
            int pending = noShows.Count;
            IsBusy = true;
            foreach (var teeBookingId in noShows)
            {
                POSDataAccess.NoShowRevenueOrder(SelectedDate, ApplicationData.Instance.SelectedCourse.ID, teeBookingId, pinUserId, ApplicationData.Instance.CurrentTerminal?.Id, x =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (System.Threading.Interlocked.Decrement(ref pending) == 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => GetData(null, false)));
                    }
                });
            }
        }

        /// <summary>
        /// Switches the program to another course of the management company: the club and course
        /// are stored, timers and push subscriptions stop, and the program starts afresh.
        /// </summary>
        public async void onSelectedCourse2(Course selectedTeeshetCourse)
        {
            // As async void it cannot be awaited by callers; the steps after each await run once
            // that save finishes.
            ApplicationData.Instance.ManagementCompanyCourseSelected = selectedTeeshetCourse;
            var club = ApplicationData.Instance.SelectedCourse.Club;
            // Saves the club of the course selected now, found among the management company's
            // clubs by ClubId, then saves the new course.
            await DataAccess.SaveClub(JsonConvert.SerializeObject(ApplicationData.Instance.ManagementCompany.Clubs.FirstOrDefault(x => x.ClubId == club.ClubId)));
            await DataAccess.SaveSelectedCourse(JsonConvert.SerializeObject(selectedTeeshetCourse));
            TimeUpdater.Instance.Stop();
            WeatherUpdater.Instance.Stop();
            InventoryPricingScheduleManager.Instance.StopTimer();
            PusherHandler.Instance.unsubscribeClub();
            PusherHandler.Instance.unsubscribeCourse();
            // The old course's response and selection are cleared before the bootstrapper runs
            // again.
            ApplicationData.Instance.TeeBookingsOnDateResponse = null;
            ApplicationData.Instance.SelectedCourse = null;
            // Taken before Run so that the window closed afterwards is the one open now.
            Window mainWindow = Application.Current.MainWindow;
            new BootStrapper().Run();
            mainWindow.Close();
        }

        /// <summary>
        /// Starts the quick payment of one player of the group booking at the chosen group price;
        /// the group booking's customer is the order's customer.
        /// </summary>
        public void QuickPayTeeGroupReservationToPOSOrder(TeeGroupBookingPricingOption groupPrice)
        {
            // Found in the last loaded response as the group booking with any slot carrying the
            // option's TeeGroupBookingId; with no match the method stops.
            teeGroupBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.FirstOrDefault(x => x.TeeGroupBookingSlots.Any(y => y.TeeGroupBookingId == groupPrice.TeeGroupBookingId));
            if (teeGroupBooking == null) return;
            var customer = new Customer();
            // A group booking without a customer gives an empty Customer.
            if (teeGroupBooking.Customer != null)
            {
                customer.CustomerId = teeGroupBooking.Customer.CustomerId;
                customer.Email = teeGroupBooking.Customer.Email;
                customer.FirstName = teeGroupBooking.Customer.FirstName;
                customer.LastName = teeGroupBooking.Customer.LastName;
                customer.MobileNo = teeGroupBooking.Customer.MobileNo;
                customer.Gender = teeGroupBooking.Customer.Gender;
            }
            // One player at the full option price with no discount; the pricing plan class name
            // comes from Group2PricePlan only when the option has a rack rate.
            var teeGroupBookingCheckin = new TeeGroupBookingCheckin
            {
                Players = 1,
                Total = (decimal)groupPrice.Price,
                TeeGroupBookingId = groupPrice.TeeGroupBookingId,
                TeeGroupBookingPricingOptionId = groupPrice.ID,
                IncludesCart = groupPrice.IncludesCart,
                RackRateId = groupPrice.RackRateId,
                CourseFoodItemId = groupPrice.CourseFoodItemId,
                SelectedGroupPricingPlans = groupPrice.RackRateId == null ? null : Group2PricePlan?.FirstOrDefault(s => s.RuleId == groupPrice.RackRateId)?.ClassName,
                SelectedDiscoutToBeApplied = "0",
                SelectedDiscoutToBeShown = "0%",
                Customer = teeGroupBooking.Customer,
                TeeGroupBooking = teeGroupBooking
            };
            ApplicationData.Instance.OrderViewModel.TeeGroupBookingQuickQuickPayment(this, customer, teeGroupBookingCheckin, (decimal)groupPrice.Price, EventAggregator);
        }

        /// <summary>
        /// Checks in the selected bookings (or the one the menu was opened on) and puts them on
        /// one order with their rack rule rates.
        /// </summary>
        public void InitiatePartialCheckinTeeBooking(customAppt appointment)
        {
            CheckinSelectedBookings(appointment, false);
        }

        /// <summary>
        /// Checks in the selected bookings (or the one the menu was opened on) and starts one
        /// quick payment for them.
        /// </summary>
        public void InitiatePartialQuickCheckinTeeBooking(customAppt appointment)
        {
            CheckinSelectedBookings(appointment, true);
        }

        private void CheckinSelectedBookings(customAppt appointment, bool quickPay)
        {
            // A non-empty selection takes precedence over the clicked appointment.
            var appointments = SelectedAppointments != null && SelectedAppointments.Any() ? SelectedAppointments.ToList() : new List<customAppt> { appointment };
            // Slots of one booking collapse to a single booking by Id, so two selected slots of
            // the same booking check it in once.
            var bookings = appointments.Where(a => a != null).Select(a => GetTeeBooking(a.ID)).Where(b => b != null).GroupBy(b => b.Id).Select(g => g.First()).ToList();
            // Counts the status answers still to come. The order step runs once, in the callback
            // that brings the count to zero, and only if at least one booking came back checked
            // in; with no bookings nothing is sent.
            int pending = bookings.Count;
            var checkedIn = new List<TeeBooking>();
            foreach (var teeBooking in bookings)
            {
                ChangeTeeBookingStatusOfBooking(teeBooking, TeeBookingStatus.CheckedIn, changed =>
                {
                    if (changed != null) checkedIn.Add(changed);
                    if (--pending > 0 || checkedIn.Count == 0) return;
                    // The first booking to come back checked in supplies the customer for the
                    // whole order.
                    var customer = GetOrganiserCustomer(checkedIn[0]);
                    if (quickPay)
                    {
                        ApplicationData.Instance.OrderViewModel.TeeBookingMultipleQuickCheckinPayment(this, customer, checkedIn, EventAggregator);
                    }
                    else
                    {
                        ApplicationData.Instance.OrderViewModel.GroupCheckinTeeBookingFillRackRuleRate(this, customer, checkedIn, EventAggregator);
                    }
                });
            }
        }
    }
}

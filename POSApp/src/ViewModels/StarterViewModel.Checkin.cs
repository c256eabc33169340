/*
 * Moves tee bookings from the starter sheet into POS orders and removes them again. The
 * single-booking check-ins first ask the server for active membership flags on the booking's
 * customers. When flags come back, a modal alert is shown on the UI thread. Separately, and not
 * depending on that result, the organiser is copied into a Customer and handed to
 * ApplicationData.Instance.OrderViewModel. For group bookings, TeeGroupBookingPricePlans loads
 * price plans into Group2PricePlan, which CheckinTeeGroupBookingCheckinToPOSOrder requires before
 * it will check in a rack-rate price.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;
using POSApp.Events;
using POSApp.Models;
using POSApp.Notations;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using POSApp.Config;
using POSApp.ApplicationModules.Logging;

namespace POSApp.ViewModels
{

    public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// CheckinTeeBookingToPOSOrder
        /// </summary>
        /// <param name="teeBooking"></param>
        public void CheckinTeeBookingToPOSOrder(TeeBooking teeBooking)
        {
            // Both lists are class fields, and the flag popup created in the callback below is
            // built from them, so each new check-in replaces the lists the previous popup was
            // given. This method fills only CustomerIds and adds nothing to MembershipsIds.
            MembershipsIds = new List<string>();
            CustomerIds = new List<string>();
            // Only members with a CustomerId take part in the flag check. If no member has one,
            // the whole flag request is skipped and the method goes straight to the order
            // hand-off.
            List<TeeBookingGroupMember> checkCustomers = teeBooking.TeeBookingGroupMember.Where(x => x.CustomerId != null).ToList();
            if (checkCustomers.Count > 0)
            {
                // The total round-trips through a string into a decimal; for example, member
                // prices 40 and 35.5 give "75.5" and then 75.5m for GrandTotal.
                string totalPrice = checkCustomers.Sum(x => x.Price).ToString();
                foreach (TeeBookingGroupMember Customer in checkCustomers)
                {
                    CustomerIds.Add(Convert.ToString(Customer.CustomerId));
                }
                decimal GrandTotal = string.IsNullOrEmpty(totalPrice) ? 0 : Convert.ToDecimal(totalPrice);

                // The club id is sent as CourseId along with the total and both id lists. The
                // callback acts only on HTTP 200; any other status silently skips the flag alert.
                POSDataAccess.GetActiveMembershipFlags(new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Amount = GrandTotal, MembershipsIds, CustomerIds }, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The popup is a WPF window, so it is created and shown through the
                        // application dispatcher rather than on whatever thread delivers the
                        // response.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            POSApp.Data.DataModels.Member.FlagMemberResponse body = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Member.FlagMemberResponse>(x.Content);
                            // The alert appears only when Status is 1, the record reports
                            // availability, and at least one membership flag is returned.
                            if (body.Status == 1 && body.Record.Availabilty && body.Record.MembershipFlags != null && body.Record.MembershipFlags.Count > 0)
                            {
                                objMembershipFlagAlertPopup = new MembershipFlagAlertPopup(MembershipsIds, CustomerIds, GrandTotal);
                                // Users without flag-deletion rights do not see the Deactivate All
                                // button; Hidden still keeps its layout space, unlike Collapsed.
                                if (!ApplicationData.Instance.CanDeleteFlags())
                                {
                                    objMembershipFlagAlertPopup.DeactivateAllBtn.Visibility = Visibility.Hidden;
                                }
                                // Both handlers reach the popup through the
                                // objMembershipFlagAlertPopup field, so they always act on the
                                // most recently created popup.
                                objMembershipFlagAlertPopup.DeactivateAllBtn.Click += DeactivateAllBtn_Click;
                                objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.AfterDeactivateFlag += ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag;
                                // ShowDialog blocks until the window closes, either from the user
                                // or from the AfterDeactivateFlag handler after a successful
                                // deactivation.
                                objMembershipFlagAlertPopup.ShowDialog();
                                bool IsResult = objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess;
                            }
                        }));
                    }
                });
            }

            // Assumes the booking has a member with IsOrganiser set; the first such member becomes
            // the order's customer.
            TeeBookingGroupMember teeBookingGroupMember = teeBooking.TeeBookingGroupMember.Where(x => x.IsOrganiser == true).FirstOrDefault();
            Customer customer = new Customer();
            // Missing customer or golfer ids become 0 through GetValueOrDefault.
            customer.CustomerId = (long)teeBookingGroupMember.CustomerId.GetValueOrDefault();
            customer.GolferId = (long)teeBookingGroupMember.GolferId.GetValueOrDefault();
            customer.FirstName = teeBookingGroupMember.FirstName;
            customer.LastName = teeBookingGroupMember.LastName;
            customer.MobileNo = teeBookingGroupMember.MobileNo;
            // The rack-rate fill method takes a list of bookings, so the single booking is wrapped
            // in one.
            List<TeeBooking> teeBookings = new List<TeeBooking>();
            teeBookings.Add(teeBooking);
            ApplicationData.Instance.OrderViewModel.StarterTeeBookingFillRackRuleRate(this, null, customer, teeBookings, null, EventAggregator);
        }

        /// <summary>
        /// Remove UnCheckinTee Booking From PosOrder
        /// </summary>
        /// <param name="teeBooking"></param>
        public void RemoveUnCheckinTeeBookingFromPosOrder(TeeBooking teeBooking)
        {
            // Scans every open POS order, because the same booking id can sit in more than one
            // order. Each order that actually loses a booking gets its own pair of events.
            var posOrders = ApplicationData.Instance.POSOrders;
            if (posOrders != null)
            {
                foreach (POSOrder posOrder in posOrders)
                {
                    if (posOrder.TeeBookings != null)
                    {
                        // Matches are copied with ToList first; removing items from TeeBookings
                        // while enumerating it directly would throw InvalidOperationException.
                        List<TeeBooking> removeList = posOrder.TeeBookings.Where(x => x.Id == teeBooking.Id).ToList();
                        if (removeList != null && removeList.Count > 0)
                        {
                            foreach (TeeBooking teeBookingRemove in removeList)
                            {
                                posOrder.TeeBookings.Remove(teeBookingRemove);
                            }
                            // Publishing SelectedOrderChanged with null comes before the per-order
                            // update event. Orders with no matching booking publish nothing.
                            EventAggregator.GetEvent<SelectedOrderChanged>().Publish(null);
                            EventAggregator.GetEvent<UpdatedPOSOrderTeeBookingEvent>().Publish(posOrder);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Runs the same membership-flag check as CheckinTeeBookingToPOSOrder. It then goes to
        /// quick payment, but only for bookings whose payment is still pending.
        /// </summary>
        public void QuickCheckinTeeBooking(TeeBooking teeBooking)
        {
            MembershipsIds = new List<string>();
            CustomerIds = new List<string>();
            List<TeeBookingGroupMember> checkCustomers = teeBooking.TeeBookingGroupMember.Where(x => x.CustomerId != null).ToList();
            if (checkCustomers.Count > 0)
            {
                // The sum is converted to double before formatting; prices 40 and 35.5 become
                // 75.5, then "75.5", then 75.5m.
                double? totalPriceDbl = (double)checkCustomers.Sum(x => x.Price);
                string totalPrice = totalPriceDbl.ToString();
                foreach (TeeBookingGroupMember Customer in checkCustomers)
                {
                    CustomerIds.Add(Convert.ToString(Customer.CustomerId));
                }
                decimal GrandTotal = string.IsNullOrEmpty(totalPrice) ? 0 : Convert.ToDecimal(totalPrice);

                POSDataAccess.GetActiveMembershipFlags(new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Amount = GrandTotal, MembershipsIds, CustomerIds }, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            POSApp.Data.DataModels.Member.FlagMemberResponse body = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Member.FlagMemberResponse>(x.Content);
                            if (body.Status == 1 && body.Record.Availabilty && body.Record.MembershipFlags != null && body.Record.MembershipFlags.Count > 0)
                            {
                                objMembershipFlagAlertPopup = new MembershipFlagAlertPopup(MembershipsIds, CustomerIds, GrandTotal);
                                if (!ApplicationData.Instance.CanDeleteFlags())
                                {
                                    objMembershipFlagAlertPopup.DeactivateAllBtn.Visibility = Visibility.Hidden;
                                }
                                objMembershipFlagAlertPopup.DeactivateAllBtn.Click += DeactivateAllBtn_Click;
                                objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.AfterDeactivateFlag += ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag;
                                objMembershipFlagAlertPopup.ShowDialog();
                                bool IsResult = objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess;
                            }
                        }));
                    }
                });
            }

            // Bookings in any payment status other than PENDING get only the flag check and no
            // payment step.
            if (teeBooking.PaymentStatus == POSApp.Notations.TeeBookingPaymentStatus.PENDING)
            {
                TeeBookingGroupMember teeBookingGroupMember = teeBooking.TeeBookingGroupMember.Where(x => x.IsOrganiser == true).FirstOrDefault();
                Customer customer = new Customer();
                customer.CustomerId = (long)teeBookingGroupMember.CustomerId.GetValueOrDefault();
                customer.GolferId = (long)teeBookingGroupMember.GolferId.GetValueOrDefault();
                customer.FirstName = teeBookingGroupMember.FirstName;
                customer.LastName = teeBookingGroupMember.LastName;
                customer.MobileNo = teeBookingGroupMember.MobileNo;
                customer.Email = teeBookingGroupMember.Email;
                // The amount passed is the organiser's own Price, not the group total used for the
                // flag check. For example, with an organiser at 40 and a group total of 120, this
                // call receives 40m.
                ApplicationData.Instance.OrderViewModel.StarterTeeBookingQuickCheckinPayment(this, customer, teeBooking, Convert.ToDecimal(teeBookingGroupMember.Price), EventAggregator);
            }
        }


        /// <summary>
        /// The organiser is taken from the first booking only, and all bookings go to the payment
        /// call together. The list is expected to be non-empty.
        /// </summary>
        public void MultipleQuickCheckinTeeBookingToPOSOrder(List<TeeBooking> teeBookings)
        {
            var teeBooking = teeBookings.FirstOrDefault();
            // If the first booking has no group members, nothing is checked in and only a generic
            // message is shown.
            if (teeBooking.TeeBookingGroupMember != null && teeBooking.TeeBookingGroupMember.Count > 0)
            {
                TeeBookingGroupMember teeBookingGroupMember = teeBooking.TeeBookingGroupMember.Where(x => x.IsOrganiser == true).FirstOrDefault();
                Customer customer = new Customer();
                customer.CustomerId = (long)teeBookingGroupMember.CustomerId.GetValueOrDefault();
                customer.GolferId = (long)teeBookingGroupMember.GolferId.GetValueOrDefault();
                customer.FirstName = teeBookingGroupMember.FirstName;
                customer.LastName = teeBookingGroupMember.LastName;
                customer.MobileNo = teeBookingGroupMember.MobileNo;
                customer.Email = teeBookingGroupMember.Email;
                ApplicationData.Instance.OrderViewModel.StarterTeeBookingMultipleQuickCheckinPayment(this, customer, teeBookings, EventAggregator);
            }
            else
            {
                MessageBox.Show("Something went wrong");
            }
        }

        /// <summary>
        /// The popup closes only when the view model reports a successful deactivation; otherwise
        /// it stays open.
        /// </summary>
        private void ObjMembershipFlagAlertPopupViewModel_AfterDeactivateFlag(object sender, EventArgs e)
        {
            if (objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess)
            {
                objMembershipFlagAlertPopup.Close();
            }
        }
        /// <summary>
        /// Delegates to the popup view model's OnDeactivateFlag; closing the window is left to the
        /// AfterDeactivateFlag handler above.
        /// </summary>
        private void DeactivateAllBtn_Click(object sender, RoutedEventArgs e)
        {
            objMembershipFlagAlertPopup.ObjMembershipFlagAlertPopupViewModel.OnDeactivateFlag();
        }
        /// <summary>
        /// Mirrors MultipleQuickCheckinTeeBookingToPOSOrder but sends the bookings to group
        /// rack-rate filling instead of quick payment, and does not copy Email.
        /// </summary>
        public void MultipleCheckinTeeBookingToPOSOrder(List<TeeBooking> teeBookings)
        {
            var teeBooking = teeBookings.FirstOrDefault();
            if (teeBooking.TeeBookingGroupMember != null && teeBooking.TeeBookingGroupMember.Count > 0)
            {
                TeeBookingGroupMember teeBookingGroupMember = teeBooking.TeeBookingGroupMember.Where(x => x.IsOrganiser == true).FirstOrDefault();
                Customer customer = new Customer();
                customer.CustomerId = (long)teeBookingGroupMember.CustomerId.GetValueOrDefault();
                customer.GolferId = (long)teeBookingGroupMember.GolferId.GetValueOrDefault();
                customer.FirstName = teeBookingGroupMember.FirstName;
                customer.LastName = teeBookingGroupMember.LastName;
                customer.MobileNo = teeBookingGroupMember.MobileNo;
                ApplicationData.Instance.OrderViewModel.StarterGroupCheckinTeeBookingFillRackRuleRate(this, customer, teeBookings, EventAggregator);
            }
            else
            {
                MessageBox.Show("Something went wrong");
            }
        }

        /// <summary>
        /// CheckinTeeGroupBookingCheckinToPOSOrder
        /// </summary>
        /// <param name="groupPrice"></param>
        public async void CheckinTeeGroupBookingCheckinToPOSOrder(TeeGroupBookingPricingOption groupPrice)
        {
            // A price tied to a rack rate must already be present in Group2PricePlan with a
            // ClassName. If it is missing, or the plans have not been loaded, the check-in stops
            // with a message; prices without a RackRateId skip this check.
            if (groupPrice.RackRateId != null)
            {
                if (Group2PricePlan?.FirstOrDefault(s => s.RuleId == groupPrice.RackRateId)?.ClassName == null)
                {
                    MessageBox.Show("Group Price not available");
                    return;
                }
            }
            // Finds the group booking whose slots carry the pricing option's TeeGroupBookingId and
            // keeps it in the teeGroupBooking field. The code that follows expects one to exist.
            teeGroupBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Where(x => x.TeeGroupBookingSlots.Where(y => y.TeeGroupBookingId == groupPrice.TeeGroupBookingId).Count() > 0).FirstOrDefault();
            // When the group booking has no customer, this Customer is passed on with default
            // values. GolferId is always forced to 0 for group check-ins.
            var Customer = new Customer
            {

            };
            if (teeGroupBooking.Customer != null)
            {
                Customer.CustomerId = teeGroupBooking.Customer.CustomerId;
                Customer.Email = teeGroupBooking.Customer.Email;
                Customer.FirstName = teeGroupBooking.Customer.FirstName;
                Customer.LastName = teeGroupBooking.Customer.LastName;
                Customer.MobileNo = teeGroupBooking.Customer.MobileNo;
                Customer.GolferId = 0;
                Customer.Gender = teeGroupBooking.Customer.Gender;
            }
            List<TeeGroupBookingCheckin> teeGroupBookingCheckins = new List<TeeGroupBookingCheckin>();
            TeeGroupBookingCheckin teeGroupBookingCheckin = new TeeGroupBookingCheckin();
            // Each call checks in exactly one player at the option's full price, with the discount
            // fields set to "0" and "0%".
            teeGroupBookingCheckin.Players = 1;
            teeGroupBookingCheckin.Total = (decimal)groupPrice.Price;
            teeGroupBookingCheckin.TeeGroupBookingId = groupPrice.TeeGroupBookingId;
            teeGroupBookingCheckin.TeeGroupBookingPricingOptionId = groupPrice.ID;
            teeGroupBookingCheckin.IncludesCart = groupPrice.IncludesCart;
            teeGroupBookingCheckin.RackRateId = groupPrice.RackRateId;
            teeGroupBookingCheckin.CourseFoodItemId = groupPrice.CourseFoodItemId;
            // ClassName here is the decorated label built in TeeGroupBookingPricePlans, for
            // example "X - Ride - $45".
            teeGroupBookingCheckin.SelectedGroupPricingPlans = groupPrice.RackRateId == null ? null : Group2PricePlan?.FirstOrDefault(s => s.RuleId == groupPrice.RackRateId)?.ClassName;
            teeGroupBookingCheckin.SelectedDiscoutToBeApplied = "0";
            teeGroupBookingCheckin.SelectedDiscoutToBeShown = "0%";
            teeGroupBookingCheckin.Customer = teeGroupBooking.Customer;
            teeGroupBookingCheckin.TeeGroupBooking = teeGroupBooking;
            // Inventory is attached only when the option names a positive CourseFoodItemId;
            // otherwise TeeTimeInventory stays null.
            if (groupPrice.CourseFoodItemId != null && groupPrice.CourseFoodItemId > 0)
            {
                // The JSON round-trip copies the pricing option into a PriceInfo by matching
                // property names; properties without a match are dropped.
                PriceInfo newgroupPrice = JsonConvert.DeserializeObject<PriceInfo>(JsonConvert.SerializeObject(groupPrice));
                teeGroupBookingCheckin.TeeTimeInventory = ApplicationData.Instance.OrderViewModel.AddTeeTimeInventory2(Convert.ToInt64(groupPrice.CourseFoodItemId), teeGroupBookingCheckin.Players, newgroupPrice,groupPrice.Price, false);

            }
            else
            {
                teeGroupBookingCheckin.TeeTimeInventory = null;
            }
            teeGroupBookingCheckins.Add(teeGroupBookingCheckin);

            // After the reservation is handed to the order view model, the top menu switches to
            // the POS tab.
            ApplicationData.Instance.OrderViewModel.CheckinGroupReservation(Customer, teeGroupBookingCheckins);
            EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
        }

        /// <summary>
        /// An async void entry point that starts the price-plan load; callers receive no task to
        /// await or to catch errors from.
        /// </summary>
        public async void GetGroupPircePlans(List<PriceInfo> teeGroupBookingCheckinsprice, int? hole, TimeSpan startTime, TimeSpan endTime, DateTime date, TeeGroupBookingPricingOption groupPriceSelected, long? rackRateId, long? teeGroupBookingId)
        {
            await TeeGroupBookingPricePlans(teeGroupBookingCheckinsprice, hole, startTime, endTime, date, groupPriceSelected, rackRateId, teeGroupBookingId);


        }
        public async System.Threading.Tasks.Task TeeGroupBookingPricePlans(List<PriceInfo> teeGroupBookingCheckinsprice, int? hole, TimeSpan startTime, TimeSpan endTime, DateTime date, TeeGroupBookingPricingOption groupPriceSelected, long? rackRateId, long? teeGroupBookingId)
        {
            long courseID = ApplicationData.Instance.SelectedCourse.ID;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // Only hours and minutes are taken from the TimeSpans; for example, a startTime of
            // 07:30:45 gives 07:30:00 on the given day.
            DateTime reservedDate = new DateTime(date.Year, date.Month, date.Day, startTime.Hours, startTime.Minutes, 0);
            DateTime reservedEndDate = new DateTime(date.Year, date.Month, date.Day, endTime.Hours, endTime.Minutes, 0);
            string reservedTime = reservedDate.ToString("yyyy-MM-dd HH:mm:ss");
            string endTimeText = reservedEndDate.ToString("yyyy-MM-dd HH:mm:ss");
            DateTime start = DateTime.Parse(reservedTime, System.Globalization.CultureInfo.InvariantCulture);
            DateTime end = DateTime.Parse(endTimeText, System.Globalization.CultureInfo.InvariantCulture);
            var client = new RestClient(RestConfig.EndPoint);
            // A GET request whose nullable parameters (hole, rackRateId, teeGroupBookingId) are
            // added as given, with API key, POS version and user token headers from RestConfig.
            var request = new RestRequest(RestConfig.TeeGroupBookingPrice, Method.GET);
            request.AddParameter("courseId", courseID);
            request.AddParameter("reservedTime", reservedTime);
            request.AddParameter("endTime", endTimeText);
            request.AddParameter("hole", hole);
            request.AddParameter("rackRateId", rackRateId);
            request.AddParameter("teeGroupBookingId", teeGroupBookingId);

            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);


            request.AddHeader("Content-Type", "application/json");

            CancellationTokenSource source = new CancellationTokenSource();
            var response = await client.ExecuteTaskAsync(request, source.Token);
            // Empty or missing response content yields null, and the method then does nothing.
            var getTeeBookingPriceresponse = string.IsNullOrEmpty(response?.Content) ? null : JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>(response.Content);
            // Nothing happens unless a Record is returned. Status 0 shows the server message,
            // Status 1 loads the plans, and any other status is ignored.
            if (getTeeBookingPriceresponse?.Record != null)
            {
                try
                {
                    if (getTeeBookingPriceresponse.Status == 0)
                    {
                        AlertManager.ShowAlert(getTeeBookingPriceresponse.Message);
                        return;

                    }
                    else if (getTeeBookingPriceresponse.Status == 1)
                    {
                        // Labels are rewritten in place; for example, ClassName "Member", IsCart
                        // true and Price 45 become "Member - Ride - $45".
                        getTeeBookingPriceresponse.Record.ForEach(item => { item.ClassName = item.ClassName + " - " + (item.IsCart ? "Ride" : "Walk") + " - $" + item.Price; });
                        teeGroupBookingCheckinsprice = new List<PriceInfo>(getTeeBookingPriceresponse.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).Distinct().ToList());
                        // Group2PricePlan is replaced wholesale, ordered by DisplaySequence and
                        // then Price. It is the collection that
                        // CheckinTeeGroupBookingCheckinToPOSOrder searches by RuleId.
                        Group2PricePlan = new System.Collections.ObjectModel.ObservableCollection<PriceInfo>(getTeeBookingPriceresponse.Record.OrderBy(r => r.DisplaySequence).ThenBy(r => r.Price).Distinct().ToList());
                        // A pre-selected option is checked in only after the plans are stored,
                        // because that check-in aborts when its rack-rate plan is missing.
                        if (groupPriceSelected != null)
                        {
                            CheckinTeeGroupBookingCheckinToPOSOrder(groupPriceSelected);
                        }


                    }
                }
                catch (Exception ex)
                {
                    // Errors during plan handling or check-in are logged and swallowed.
                    ApplicationLogger.Error(ex);

                }
            }
        }

        /// <summary>
        /// CancelTeeBookingToPOSOrder
        /// </summary>
        /// <param name="starterCustomAppt"></param>
        public void CancelTeeBookingToPOSOrder(starterCustomAppt starterCustomAppt)
        {
            int id = starterCustomAppt.ID;

            // Cancellation is passed through with an empty callback, so nothing runs after the
            // status change.
            ChangeTeeBookingStatus(id, TeeBookingStatus.Cancelled, (x) =>
            {

            });
        }
        /// <summary>
        /// Change Tee Booking Status
        /// </summary>
        /// <param name="teeBookingSlotId"></param>
        /// <param name="status"></param>
        /// <param name="callback"></param>
        public void ChangeTeeBookingStatus(int teeBookingSlotId, string status, Action<TeeBooking> callback)
        {
            // An unknown slot id makes the status change return silently.
            var teeBooking = GetTeeBooking(teeBookingSlotId);
            if (teeBooking == null)
                return;
            ChangeTeeBookingStatusOfBooking(teeBooking, status, callback);
        }
    }
}

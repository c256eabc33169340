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
            if (showMembershipFlags) ShowMembershipFlags(teeBooking);
            ApplicationData.Instance.OrderViewModel.TeeBookingFillRackRuleRate(this, null, GetOrganiserCustomer(teeBooking), new List<TeeBooking> { teeBooking }, null, EventAggregator);
        }

        /// <summary>
        /// Starts the quick payment of the organiser's price while the booking is still unpaid.
        /// </summary>
        public void QuickCheckinTeeBooking(TeeBooking teeBooking, bool showMembershipFlags)
        {
            if (showMembershipFlags) ShowMembershipFlags(teeBooking);
            if (teeBooking.PaymentStatus != TeeBookingPaymentStatus.PENDING) return;
            var organiser = teeBooking.TeeBookingGroupMember.FirstOrDefault(x => x.IsOrganiser);
            ApplicationData.Instance.OrderViewModel.TeeBookingQuickCheckinPayment(this, GetOrganiserCustomer(teeBooking), teeBooking, Convert.ToDecimal(organiser?.Price), EventAggregator);
        }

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
            var members = teeBooking.TeeBookingGroupMember.Where(x => x.CustomerId != null).ToList();
            if (members.Count == 0) return;
            var membershipsIds = new List<string>();
            var customerIds = members.Select(x => Convert.ToString(x.CustomerId)).ToList();
            decimal grandTotal = Convert.ToDecimal(members.Sum(x => x.Price) ?? 0);
            POSDataAccess.GetActiveMembershipFlags(new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Amount = grandTotal, MembershipsIds = membershipsIds, CustomerIds = customerIds }, x =>
            {
                if (x.StatusCode != System.Net.HttpStatusCode.OK) return;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var body = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Member.FlagMemberResponse>(x.Content);
                    if (body.Status != 1 || !body.Record.Availabilty || body.Record.MembershipFlags == null || body.Record.MembershipFlags.Count == 0) return;
                    var popup = new MembershipFlagAlertPopup(membershipsIds, customerIds, grandTotal);
                    if (!ApplicationData.Instance.CanDeleteFlags())
                    {
                        popup.DeactivateAllBtn.Visibility = Visibility.Hidden;
                    }
                    popup.DeactivateAllBtn.Click += (s, e) => popup.ObjMembershipFlagAlertPopupViewModel.OnDeactivateFlag();
                    popup.ObjMembershipFlagAlertPopupViewModel.AfterDeactivateFlag += (s, e) =>
                    {
                        if (popup.ObjMembershipFlagAlertPopupViewModel.IsDeactivateSuccess) popup.Close();
                    };
                    popup.ShowDialog();
                }));
            });
        }
    }
}

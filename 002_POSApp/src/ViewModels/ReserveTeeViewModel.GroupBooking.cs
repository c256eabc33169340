using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel
    {
        /// <summary>
        /// Slot ids of the group booking being edited (opening slot and turn slot); 0 for a new one.
        /// </summary>
        public int TeeGroupBooking1SlotId { get; set; }
        public int TeeGroupBooking2SlotId { get; set; }

        /// <summary>
        /// Slot ids of the shotgun booking being edited; 0 for a new one.
        /// </summary>
        private long TeeShotGunBooking1SlotId { get; set; }
        private long TeeShotGunBooking2SlotId { get; set; }
        private bool IsTeeShotGunBookingPopupForEdit { get; set; }

        private void ExecuteWithPinIfRequired(Action action)
        {
            POSApp.Views.ReserveTeeView.ExecuteWithPinIfRequired(action);
        }

        /// <summary>
        /// The hole group names of the selected course that a booking can be made on.
        /// </summary>
        private void GetTeeSheetResourcesList()
        {
            long courseId = ApplicationData.Instance.SelectedCourse.ID;
            var resources = CommonFunctions.GetCourseTeesheetResourceListFromCourseID(courseId);
            var implementation = CommonFunctions.GetCourseTeesheetResourceImplementationFromCourseID(courseId);
            IEnumerable<KeyValuePair<string, string>> kept = implementation == "Front"
                ? resources.Where(a => a.Key.ToLower() == "front")
                : implementation == "Front Middle and Back" ? resources : resources.Where(a => a.Key.ToLower() != "middle");
            TeesheetResourcesList = kept.Select(a => a.Value).ToList();
        }

        /// <summary>
        /// Opens the group reservation dialog over the selected slot of the hole group (1 front,
        /// 2 back, 3 middle) as a new booking.
        /// </summary>
        public void InitiateBookMultipleSlots(int holeGroup)
        {
            ExecuteWithPinIfRequired(() =>
            {
                GetTeeSheetResourcesList();
                CanCreateBookingsInPast = ApplicationData.Instance.Settings.CanCreateBookingsInPast != null && Convert.ToBoolean(ApplicationData.Instance.Settings.CanCreateBookingsInPast.ToString());
                if (!CanCreateBookingsInPast && SelectedDate < DateTime.Now.Date)
                {
                    HandleResponseMessage("Reserve date should be later than today.");
                    return;
                }
                teeGroupBooking = null;
                TeeGroupBookingId = 0;
                TeeGroupBooking1SlotId = 0;
                TeeGroupBooking2SlotId = 0;
                HoleGroup = holeGroup;
                Slot slot = holeGroup == 1 ? SelectedSlot : holeGroup == 2 ? SelectedSlotBack : SelectedSlotMiddle;
                if (slot == null) return;
                SelectedStartTime = slot.Start.TimeOfDay;
                SelectedEndTime = slot.End.TimeOfDay;
                var implementation = holeGroup == 1 ? ApplicationData.Instance.Settings.FrontImplementation : holeGroup == 2 ? ApplicationData.Instance.Settings.BackImplementation : ApplicationData.Instance.Settings.MiddleImplementation;
                SelectedTeeGroupBookingHole = TeesheetResourcesList.FirstOrDefault(s => s.Contains(implementation));
                double teeGroupCount = (SelectedEndTime - SelectedStartTime).TotalMinutes / TeeTimeInterval.Interval.Value;
                NumberOfGolflers = Convert.ToInt32(Math.Ceiling(teeGroupCount)) * ApplicationData.Instance.TeeSheetSettings.MaxNumber;
                IsTeeGroupBookingPopupForEdit = false;
                IsBookMultipleSlotsOpen = true;
            });
        }

        /// <summary>
        /// Opens the group reservation dialog on the group booking that the slot belongs to.
        /// </summary>
        public void InitiateEditTeeGroupBooking(TeeBlockSlot slot)
        {
            var booking = FindTeeGroupBooking(slot);
            if (booking == null) return;
            ExecuteWithPinIfRequired(() =>
            {
                GetTeeSheetResourcesList();
                teeGroupBooking = booking;
                TeeGroupBookingId = booking.ID;
                var slots = booking.TeeGroupBookingSlots.OrderBy(s => TimeSpan.Parse(s.StartTime)).ToList();
                TeeGroupBooking1SlotId = slots[0].ID;
                TeeGroupBooking2SlotId = slots.Count == 2 ? slots[1].ID : 0;
                SelectedStartTime = TimeSpan.Parse(slots[0].StartTime);
                SelectedEndTime = TimeSpan.Parse(slots[0].EndTime);
                SelectedTeeGroupBookingHole = TeesheetResourcesList.FirstOrDefault(s => s.ToLower() == (ApplicationData.Instance.TeeSheetResource.FirstOrDefault(r => r.Key.ToLower() == slots[0].HoleGroup?.ToLower()).Value ?? slots[0].HoleGroup)?.ToLower());
                NumberOfGolflers = booking.Players;
                IsTeeGroupBookingPopupForEdit = true;
                IsBookMultipleSlotsOpen = true;
            });
        }

        /// <summary>
        /// Deletes the group booking that the slot belongs to and reloads the sheet.
        /// </summary>
        public void DeleteTeeGroupBooking(TeeBlockSlot slot)
        {
            var booking = FindTeeGroupBooking(slot);
            if (booking == null) return;
            if (MessageBox.Show("Are you sure, you want to Delete Group Booking ?", "Group Booking", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;
            IsBusy = true;
            POSDataAccess.DeleteTeeGroupBooking(booking.ID, AfterDelete);
        }

        /// <summary>
        /// Deletes the shotgun booking that the slot belongs to and reloads the sheet.
        /// </summary>
        public void DeleteTeeShotGunBooking(TeeBlockSlot slot)
        {
            var shotGunSlot = ApplicationData.Instance.TeeBookingsOnDateResponse?.Record?.TeeShotGunBookingSlots?.FirstOrDefault(s => s.Id == slot?.Id);
            if (shotGunSlot == null) return;
            if (MessageBox.Show("Are you sure, you want to Delete Shotgun Booking ?", "Shotgun Booking", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;
            IsBusy = true;
            POSDataAccess.DeleteTeeShotGunBooking(shotGunSlot.ShotGunId, AfterDelete);
        }

        private TeeGroupBooking FindTeeGroupBooking(TeeBlockSlot slot)
        {
            return slot == null ? null : ApplicationData.Instance.TeeBookingsOnDateResponse?.Record?.TeeGroupBookings?
                .FirstOrDefault(b => b.TeeGroupBookingSlots != null && b.TeeGroupBookingSlots.Any(s => s.ID == slot.Id));
        }

        private void AfterDelete(RestSharp.IRestResponse x)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => IsBusy = false));
            if (x.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            if (x.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, x);
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() => GetData(null, false)));
        }
    }
}

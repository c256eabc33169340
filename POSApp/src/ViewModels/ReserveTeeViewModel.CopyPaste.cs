using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel
    {
        private List<TeeBookingClone> copiedTeeBookings = new List<TeeBookingClone>();

        /// <summary>
        /// Keeps the copied or cut bookings of this course until they are pasted.
        /// </summary>
        public void TeeBookingSaveToMemory(List<TeeBookingClone> teeBookingClones)
        {
            if (teeBookingClones == null || !teeBookingClones.Any()) return;
            copiedTeeBookings = teeBookingClones;
            ApplicationData.Instance.CopiedTeeGroupBooking = null;
        }

        /// <summary>
        /// Keeps the copied or cut bookings for a paste on this or another course of the club.
        /// </summary>
        public void TeeBookingForClubSaveToMemory(List<TeeBookingClone> teeBookingClones)
        {
            if (teeBookingClones == null || !teeBookingClones.Any()) return;
            ApplicationData.Instance.CopiedTeeBookingForClub = teeBookingClones;
            TeeBookingSaveToMemory(teeBookingClones);
        }

        /// <summary>
        /// Keeps the copied or cut group booking until it is pasted.
        /// </summary>
        public void TeeGroupBookingSaveToMemory(TeeGroupBookingClone teeGroupBookingClone)
        {
            ApplicationData.Instance.CopiedTeeGroupBooking = teeGroupBookingClone;
        }

        /// <summary>
        /// Pastes the copied or cut bookings on the target slot: the first one on the slot's time
        /// and hole group, the others moved by the same amount of time. A cut is pasted once.
        /// </summary>
        public void PasteTeeBooking(TeeBookingClone target)
        {
            var first = copiedTeeBookings.FirstOrDefault();
            if (first == null || target == null) return;
            var shift = target.StartTime - first.StartTime;
            var body = copiedTeeBookings.Select(c => new TeeBookingClone
            {
                TeeBookingId = c.TeeBookingId,
                TeeBookingIds = c.TeeBookingIds,
                CloneType = c.CloneType,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TeeDate = target.TeeDate,
                StartTime = c.StartTime + shift,
                EndTime = c.EndTime + shift,
                HoleGroup = target.HoleGroup,
                IsVirtual = c.IsVirtual,
                TeeBookingData = c.TeeBookingData,
                CurrentTerminalId = ApplicationData.Instance.CurrentTerminal?.Id,
            }).ToList();
            if (first.CloneType == "Cut")
            {
                copiedTeeBookings = new List<TeeBookingClone>();
            }
            IsBusy = true;
            POSDataAccess.TeeBookingsClone(body, AfterPaste);
        }

        /// <summary>
        /// Pastes the copied or cut group booking on the target time range; a cut is pasted once.
        /// </summary>
        public void PasteTeeGroupBooking(TeeGroupBookingClone target)
        {
            var copied = ApplicationData.Instance.CopiedTeeGroupBooking;
            if (copied == null || target == null) return;
            target.TeeGroupBookingId = copied.TeeGroupBookingId;
            target.CloneType = copied.CloneType;
            if (copied.CloneType == "Cut")
            {
                ApplicationData.Instance.CopiedTeeGroupBooking = null;
            }
            IsBusy = true;
            POSDataAccess.TeeGroupBookingsClone(target, AfterPaste);
        }

        private void AfterPaste(IRestResponse response)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => IsBusy = false));
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, response);
                return;
            }
            var result = JsonConvert.DeserializeObject<BaseResponseBody>(response.Content);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (result != null && result.Status != 1 && !string.IsNullOrEmpty(result.Message))
                {
                    RadWindow.Alert(result.Message);
                }
                GetData(null, false);
            }));
        }

        /// <summary>
        /// Pastes bookings copied or cut on another course of the club onto the slot of this
        /// course's hole group (1 front, 2 back, 3 middle).
        /// </summary>
        public void TeeBookingPasteSpecialforOtherCourse(Telerik.Windows.Controls.RadScheduleView scheduleView, ReserveTeeViewModel model, int holeGroup, Telerik.Windows.Controls.ScheduleView.Slot slot)
        {
            if (slot == null || ApplicationData.Instance.CopiedTeeBookingForClub == null) return;
            copiedTeeBookings = ApplicationData.Instance.CopiedTeeBookingForClub;
            if (copiedTeeBookings.FirstOrDefault()?.CloneType == "Cut")
            {
                ApplicationData.Instance.CopiedTeeBookingForClub = null;
            }
            PasteTeeBooking(new TeeBookingClone
            {
                StartTime = slot.Start.TimeOfDay,
                EndTime = slot.End.TimeOfDay,
                TeeDate = slot.Start.ToString("yyyy-MM-dd"),
                HoleGroup = holeGroup == 2 ? "back" : holeGroup == 3 ? "middle" : "front"
            });
        }
    }
}

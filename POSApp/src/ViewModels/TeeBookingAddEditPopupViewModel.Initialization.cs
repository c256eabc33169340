/*
 * Prepares the add/edit tee booking popup for a new booking at a chosen slot. It fills the start
 * and end times only where they are unset, copies schedule settings from reserveTeeViewModelObj,
 * and picks a hole count: the settings default first, then any rack rate and then any class rate.
 * For 9 or 18 holes it runs HolesChecked on a background task. It then matches the hole group to a
 * teesheet resource name and sets the buttons by the calling view. It ends by generating one
 * player row and clearing IsBusy.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using Microsoft.Practices.Prism.Commands;
using MvvmValidation;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.Mail;
using System.Security.Permissions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using POSApp.DialogWindows.Settings;
using POSApp.DialogWindows;
using System.Globalization;
using System.Windows.Media.Animation;
using POSApp.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    [Export(typeof(TeeBookingAddEditPopupViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class TeeBookingAddEditPopupViewModel : AddEditTeeBookingPopupViewModel, IPartImportsSatisfiedNotification
    {
        public async Task InitializeBookingAsync(DateTime startTime, DateTime endTime, int holeGroup)
        {
           
            // Times that are already set are kept; only null ones are filled from the arguments,
            // as 24-hour text, so 2:05 PM becomes "14:05".
            StartTime = StartTime == null ? startTime.ToString("HH:mm", CultureInfo.InvariantCulture) : StartTime ;
            EndTime = EndTime == null ? endTime.ToString("HH:mm", CultureInfo.InvariantCulture) : EndTime;
            HoleGroup = holeGroup;

            // Combines the calendar day of the reserve view's SelectedDate with the hour and
            // minute of startTime, with seconds at zero, then formats it as weekday, month
            // abbreviation, day, year and 12-hour time.
            BookingTime = new DateTime(reserveTeeViewModelObj.SelectedDate.Year, reserveTeeViewModelObj.SelectedDate.Month, reserveTeeViewModelObj.SelectedDate.Day, startTime.Hour, startTime.Minute, 0).ToString("dddd, MMM dd, yyyy - h:mm tt", CultureInfo.InvariantCulture);
            IsEdit = false;
            
            // Needs at least one entry in PlrSerialNumLst, because the first player number is
            // pre-selected.
            PlrSerialNumLst[0].IsChecked = true;
            // Only the Minutes component of the reserve view's interval value is taken.
            Interval = reserveTeeViewModelObj.Interval.Interval.Minutes;
            NumberOfSlots = reserveTeeViewModelObj.NumberOfSlots;
            ScheduleEndTime = reserveTeeViewModelObj.EndTime;
            SelectedDate = reserveTeeViewModelObj.SelectedDate;
            SelectedDateScheduleStartTime = reserveTeeViewModelObj.StartTime;
            SelectedDateScheduleInterval = reserveTeeViewModelObj.TimeInterval;
            // One interval before the schedule end, which is the last slot's start; an 18:00 end
            // with a 10-minute interval gives 17:50.
            SelectedDateScheduleEndTime = reserveTeeViewModelObj.EndTime.Subtract(SelectedDateScheduleInterval);

            // The lottery earliest and latest start times both begin at the chosen slot's start
            // time.
            SelectedLotteryStartEndTimeRestrict = startTime.TimeOfDay;
            SelectedLotteryEarliestStartingTime = StartTime;
            SelectedLotteryLatestStartingTime = StartTime;
            string holes = string.Empty;

            // A course-level default hole count takes priority over the general default.
            if (ApplicationData.Instance.Settings.DefaultHolesSelectionForCourse != null)
            {
                holes = ApplicationData.Instance.Settings.DefaultHolesSelectionForCourse;
            }
            else
            {
                holes = ApplicationData.Instance.Settings.DefaultSelectHoles;
            }

            // A rack rate with a positive ID and a different Holes value overrides the default.
            // The class rate is checked afterwards, so it wins when both are set: default "9",
            // rack rate 18 and class rate 9 end as "9".
            if (this != null && this.RackRateObject?.ID > 0 && this != null && this.RackRateObject?.Holes.ToString() != null && this.RackRateObject?.Holes.ToString() != holes)
            {
                holes = this.RackRateObject?.Holes.ToString();
            }
            if (this != null && this.ClasskRateObject?.ID > 0 && this != null && this.ClasskRateObject?.Holes.ToString() != null && this.ClasskRateObject?.Holes.ToString() != holes)
            {
                holes = this.ClasskRateObject?.Holes.ToString();
            }

            // Only "18" and "9" tick a hole option; any other value leaves both options as they
            // are and skips HolesChecked.
            if (holes == "18")
            {
                IsEighteenHoleChecked = true;

                // Awaited, so whatever HolesChecked sets is in place before the hole group and
                // turn-time steps below.
                await Task.Factory.StartNew(() =>
                {
                    HolesChecked("18");
                });
                
            }
            else if (holes == "9")
            {
                IsNineHoleChecked = true;

                await Task.Factory.StartNew(() =>
                {
                    HolesChecked("9");
                });
            }


            // A null BookingId marks this as a new booking rather than an edit.
            BookingId = null;

            // Hole groups 1, 2 and 3 map to the front, back and middle names from settings. The
            // first resource name containing that text is used for both selections, or null if
            // none matches; any other group number leaves both selections unchanged.
            if (HoleGroup == 2)
            {
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
            }
            else if (HoleGroup == 1)
            {
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));

            }
            else if (HoleGroup == 3)
            {
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                SelectedTeeBookingHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
            }

            // Turn-time blocking applies only when the BlockTurnTimes setting is true and 18 holes
            // are checked.
            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && NumOfHolesChecked == 18 ? true : false;


            // The reserve view shows reserve, add, split and quick-pay buttons. The lottery view
            // shows only the reserve button, labelled "Request", and enables lottery times. Any
            // other view shows only add booking.
            if (OpenFromWhichView == "ReserveTeeView")
            {

                BtnReserveVisibility = true;
                BtnAddBookingVisibility = true;
                BtnSplitReserveVisibility = true;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = true;
                BtnSaveEditBookingVisibility = false;

                ReserveBtnContent = "Reserve";
            }
            else if (OpenFromWhichView == "LotterySheetView")
            {

                BtnReserveVisibility = true;
                BtnAddBookingVisibility = false;
                BtnSplitReserveVisibility = false;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = false;
                BtnSaveEditBookingVisibility = false;
                LotteryTimeAvailability = true;

                ReserveBtnContent = "Request";
            }
            else
            {
                BtnReserveVisibility = false;
                BtnAddBookingVisibility = true;
                BtnSplitReserveVisibility = false;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = false;
                BtnSaveEditBookingVisibility = false;

                ReserveBtnContent = "Reserve";
            }

            GeneratePlayerHandler(1);
            IsBusy = false;
        }
    }
}

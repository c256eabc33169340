/*
 * Prepares the tee-booking popup to create a new booking in an empty slot. It copies schedule
 * values from reserveTeeViewModelObj and picks a default hole count, which a rack or class rate
 * can override. It runs HolesChecked and maps the numeric hole group to a teesheet resource. It
 * then sets the buttons according to the view that opened the popup, builds the first player entry
 * and clears IsBusy.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using MvvmValidation;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.Views;
using POSApp.Views.Settings;
using POSLink;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class AddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        async System.Threading.Tasks.Task FillForNewSlot(DateTime startTime, DateTime endTime, int holeGroup)
        {
            // A StartTime or EndTime that is already set is kept. Only a null one gets the slot
            // time, so a 07:30 slot gives "07:30".
            StartTime = StartTime == null ? startTime.ToString("HH:mm", CultureInfo.InvariantCulture) : StartTime;
            EndTime = EndTime == null ? endTime.ToString("HH:mm", CultureInfo.InvariantCulture) : EndTime;
            HoleGroup = holeGroup;
            // The date comes from the reserve view's selected date and the hour and minute from
            // startTime, with seconds zeroed. A 14:05 slot gives text ending "- 2:05 PM".
            BookingTime = new DateTime(reserveTeeViewModelObj.SelectedDate.Year, reserveTeeViewModelObj.SelectedDate.Month, reserveTeeViewModelObj.SelectedDate.Day, startTime.Hour, startTime.Minute, 0).ToString("dddd, MMM dd, yyyy - h:mm tt", CultureInfo.InvariantCulture);
            IsEdit = false;
            // Marks the first player entry as checked, so the list must already hold at least one
            // item.
            PlrSerialNumLst[0].IsChecked = true;
            // Minutes is only the minutes component of the TimeSpan, so an interval of 1h10m gives
            // 10.
            Interval = reserveTeeViewModelObj.Interval.Interval.Minutes;
            NumberOfSlots = reserveTeeViewModelObj.NumberOfSlots;
            ScheduleEndTime = reserveTeeViewModelObj.EndTime;
            SelectedDate = reserveTeeViewModelObj.SelectedDate;
            SelectedDateScheduleStartTime = reserveTeeViewModelObj.StartTime;
            SelectedDateScheduleInterval = reserveTeeViewModelObj.TimeInterval;
            // The last bookable start is one interval before the schedule end. An 18:00 end with a
            // 10-minute interval gives 17:50.
            SelectedDateScheduleEndTime = reserveTeeViewModelObj.EndTime.Subtract(SelectedDateScheduleInterval);
            // The lottery window starts out as this single slot: the earliest and latest times
            // both equal StartTime.
            SelectedLotteryStartEndTimeRestrict = startTime.TimeOfDay;
            SelectedLotteryEarliestStartingTime = StartTime;
            SelectedLotteryLatestStartingTime = StartTime;

            string str = string.Empty;
            // The course-specific default, when present, takes precedence over the general hole
            // default.
            if (ApplicationData.Instance.Settings.DefaultHolesSelectionForCourse != null)
            {
                str = ApplicationData.Instance.Settings.DefaultHolesSelectionForCourse;
            }
            else
            {
                str = ApplicationData.Instance.Settings.DefaultSelectHoles;
            }
            // A rate with ID above zero replaces the default when its hole count differs. The
            // class rate is checked after the rack rate, so it wins when both apply.
            if (this != null && this.RackRateObject?.ID > 0 && this != null && this.RackRateObject?.Holes.ToString() != null && this.RackRateObject?.Holes.ToString() != str)
            {
                str = this.RackRateObject?.Holes.ToString();
            }
            if (this != null && this.ClasskRateObject?.ID > 0 && this != null && this.ClasskRateObject?.Holes.ToString() != null && this.ClasskRateObject?.Holes.ToString() != str)
            {
                str = this.ClasskRateObject?.Holes.ToString();
            }

            // Any value other than "18" or "9" leaves the hole selection untouched.
            if (str == "18")
            {
                IsEighteenHoleChecked = true;
                // HolesChecked runs on a task that is awaited, so the later steps, including the
                // NumOfHolesChecked test, run only after it finishes.
                await System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    HolesChecked("18");
                });
            }
            else if (str == "9")
            {
                IsNineHoleChecked = true;
                await System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    HolesChecked("9");
                });
            }

            BookingId = null;

            // Resource keys are matched case-insensitively through ToLower.
            string front = SelectedTeesheetResourcesList.Where(a => a.Key.ToLower() == "front").FirstOrDefault().Value;
            string back = SelectedTeesheetResourcesList.Where(a => a.Key.ToLower() == "back").FirstOrDefault().Value;
            string middle = SelectedTeesheetResourcesList.Where(a => a.Key.ToLower() == "middle").FirstOrDefault().Value;

            // Group 1 maps to front, 2 to back and 3 to middle. Any other number leaves both
            // selections as they were.
            if (HoleGroup == 2)
            {
                SelectedExsitingTeesheetHoleGroup = back;
                SelectedTeeBookingHoleGroup = back;
            }
            else if (HoleGroup == 1)
            {
                SelectedExsitingTeesheetHoleGroup = front;
                SelectedTeeBookingHoleGroup = front;
            }
            else if (HoleGroup == 3)
            {
                SelectedExsitingTeesheetHoleGroup = middle;
                SelectedTeeBookingHoleGroup = middle;
            }

            // Turn times are blocked only when the setting is true and 18 holes are checked. If
            // Settings is null, the null value passed to Convert.ToBoolean gives false.
            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && NumOfHolesChecked == 18;

            // The caller view decides which actions are offered. Only the reserve view shows Add,
            // Split and Quick Pay together.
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
                // A lottery request opens the time-window inputs and relabels the main button
                // "Request".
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

            // Builds the handler for one player, then clears IsBusy to end the loading state.
            GeneratePlayerHandler(1);
            IsBusy = false;
        }

    }
}

/*
 * Prepares the multi-player tee booking popup for a new booking at a given hole group and start
 * time. It copies schedule values from the reserve tee view model, then picks the default hole
 * count and matching teesheet resources. Finally it sets which buttons show for the view that
 * opened the popup. The holes step is awaited before the turn-time check, so that check runs only
 * after the hole selection has finished.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public async Task GenerateBookeGroupNumber(int holeGroup, DateTime startTime)
        {
            HoleGroup = holeGroup;
            //  Get the Interval of reserveteeviewmodel object
            Interval = reserveTeeViewModelObj.Interval.Interval.Minutes;
            // StartTime and EndTime are set only when still null, so existing values are kept; for
            // example, a 08:00 start with an Interval of 10 gives an end of 08:10.
            StartTime = StartTime == null ? startTime.ToString("HH:mm", CultureInfo.InvariantCulture) : StartTime;
            EndTime = EndTime == null ? startTime.AddMinutes(Interval).ToString("HH:mm", CultureInfo.InvariantCulture) : EndTime;
            // Takes the date from the schedule's selected date and the hour and minute from
            // startTime, with seconds at zero, then formats it as weekday, short month, day, year
            // and 12-hour time.
            BookingTime = new DateTime(reserveTeeViewModelObj.SelectedDate.Year, reserveTeeViewModelObj.SelectedDate.Month, reserveTeeViewModelObj.SelectedDate.Day, startTime.Hour, startTime.Minute, 0)
         .ToString("dddd, MMM dd, yyyy - h:mm tt", CultureInfo.InvariantCulture);
            IsEdit = false;
            // PlrSerialNumLst must hold at least one entry, since its first item is marked
            // checked.
            PlrSerialNumLst[0].IsChecked = true;

            NumberOfSlots = reserveTeeViewModelObj.NumberOfSlots;
            ScheduleEndTime = reserveTeeViewModelObj.EndTime;
            SelectedDate = reserveTeeViewModelObj.SelectedDate;

            SelectedDateScheduleStartTime = reserveTeeViewModelObj.StartTime;
            SelectedDateScheduleEndTime = reserveTeeViewModelObj.EndTime;
            SelectedDateScheduleInterval = reserveTeeViewModelObj.TimeInterval;
            GeneratePlayerHandler(1);

            // The course-specific default holes setting takes precedence over the general one.
            string lastSelectedHole = "";
            if (ApplicationData.Instance.Settings.DefaultHolesSelectionForCourse != null)
            {
                lastSelectedHole = ApplicationData.Instance.Settings.DefaultHolesSelectionForCourse;
            }
            else
            {
                lastSelectedHole = ApplicationData.Instance.Settings.DefaultSelectHoles;
            }

            // A rack rate with a positive ID overrides the default hole count, and a class rate on
            // the next line overrides both because it runs last.
            if (RackRateObject?.ID > 0 && RackRateObject?.Holes.ToString() != null && RackRateObject?.Holes.ToString() != lastSelectedHole) lastSelectedHole = RackRateObject?.Holes.ToString();
            if(ClasskRateObject?.ID > 0 && ClasskRateObject?.Holes.ToString() != null && ClasskRateObject?.Holes.ToString() != lastSelectedHole) lastSelectedHole = ClasskRateObject?.Holes.ToString();


            // Only "18" and "9" are handled; any other value leaves both hole options unchecked
            // and HolesChecked is not called.
            if (lastSelectedHole == "18")
            {
                IsEighteenHoleChecked = true;
                // HolesChecked runs on a task that is awaited, so the steps below run only after
                // it completes.
                await Task.Factory.StartNew(() =>
                {
                    HolesChecked("18");
                });
            }
            else if (lastSelectedHole == "9")
            {
                IsNineHoleChecked = true;
                await Task.Factory.StartNew(() =>
                {
                    HolesChecked("9");
                });
            }

            // A null BookingId keeps the popup treated as a new booking.
            BookingId = null;

            // Hole group 1 maps to the front, 2 to the back and 3 to the middle resource; each
            // takes the first resource name containing that setting, or null if none matches.
            if (HoleGroup == 2)
            {
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.
              FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                SelectedTeeBookingHoleGroup = TeesheetResourcesList.
              FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
            }
            else if (HoleGroup == 1)
            {
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.
                FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                SelectedTeeBookingHoleGroup = TeesheetResourcesList.
                FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));

            }
            else if (HoleGroup == 3)
            {
                SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.
                FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                SelectedTeeBookingHoleGroup = TeesheetResourcesList.
                FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
            }

            // Turn slots are blocked only when the BlockTurnTimes setting converts to true and 18
            // holes are checked.
            TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && NumOfHolesChecked == 18;
            
            // Opened from ReserveTeeView, the popup also offers reserve, split and quick pay; from
            // elsewhere only add is shown, and the edit buttons stay hidden in both cases.
            if (OpenFromWhichView == "ReserveTeeView")
            {
                BtnReserveVisibility = true;
                BtnAddBookingVisibility = true;
                BtnSplitReserveVisibility = true;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = true;
                BtnSaveEditBookingVisibility = false;
            }
            else
            {
                BtnReserveVisibility = false;
                BtnAddBookingVisibility = true;
                BtnSplitReserveVisibility = false;
                BtnEditBookingVisibility = false;
                BtnQuickPayBookingVisibility = false;
                BtnSaveEditBookingVisibility = false;
            }
            IsBusy = false;
        }
    }
}

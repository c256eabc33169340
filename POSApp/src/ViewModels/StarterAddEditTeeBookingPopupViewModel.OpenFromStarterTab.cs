/*
 * Prepares the tee-booking popup for a new booking opened from the starter tab, for one hole group
 * and time slot. It first fills in the slot times and copies the schedule settings from the
 * starter view model. It then picks a hole count from the course default, the rack rate and the
 * class rate, and runs the matching hole selection. Next it picks the tee-sheet resources for the
 * hole group. Last, it sets which buttons show, based on the view that opened the popup.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Views;

namespace POSApp.ViewModels
{
    public partial class StarterAddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
        {
            public async Task OpenFromStarterTab(int holeGroup, DateTime startTime, DateTime endTime)
            {
                this.HoleGroup = holeGroup;
                // Start and end times are only filled in when still null, so a value set before
                // this call is kept.
                this.StartTime = this.StartTime == null ? startTime.ToString("HH:mm", CultureInfo.InvariantCulture) : this.StartTime;
                this.EndTime= this.EndTime == null ? endTime.ToString("HH:mm", CultureInfo.InvariantCulture) : this.EndTime;
                // Combines the starter's selected day with the slot's hour and minute and drops
                // the seconds; a 07:30 start gives a booking time ending in "- 7:30 AM".
                var slotStart = new DateTime(starterViewModelObj.SelectedDate.Year, starterViewModelObj.SelectedDate.Month, starterViewModelObj.SelectedDate.Day, startTime.Hour, startTime.Minute, 0);

                this.BookingTime = slotStart.ToString("dddd, MMM dd, yyyy - h:mm tt", CultureInfo.InvariantCulture);
                IsEdit = false;
                // Indexing assumes PlrSerialNumLst already holds at least one entry; an empty list
                // throws here.
                PlrSerialNumLst[0].IsChecked = true;

                Interval = starterViewModelObj.Interval.Interval.Minutes;
                NumberOfSlots = starterViewModelObj.NumberOfSlots;
                ScheduleEndTime = starterViewModelObj.EndTime;
                SelectedDate = starterViewModelObj.SelectedDate;

                SelectedDateScheduleStartTime = starterViewModelObj.StartTime;
                SelectedDateScheduleEndTime = starterViewModelObj.EndTime;
                SelectedDateScheduleInterval = starterViewModelObj.TimeInterval;

                // Pre Populate Assigned RackRate Holes
                GeneratePlayers(1);
                // The hole count begins as the course default. A rate with a positive ID then
                // overrides it, and the class rate is checked last, so it wins: default "9", rack
                // rate "18", class rate "9" ends as "9". A null rate object makes the ID
                // comparison false and is skipped.
                var holes = ApplicationData.Instance.Settings.DefaultHolesSelectionForCourse;
                if (RackRateObject?.ID > 0 && RackRateObject?.Holes.ToString() != null)
                {
                    if (RackRateObject?.Holes.ToString() != holes)
                        holes = RackRateObject?.Holes.ToString();
                }
                if (ClasskRateObject?.ID > 0 && ClasskRateObject?.Holes.ToString() != null)
                {
                    if (ClasskRateObject?.Holes.ToString() != holes)
                        holes = ClasskRateObject?.Holes.ToString();
                }
                // Only "18" and "9" are handled; any other value leaves both hole checkboxes
                // unset.
                if (holes == "18")
                {
                    IsEighteenHoleChecked = true;
                    // HolesChecked runs on a worker task but is awaited, so it finishes before the
                    // turn-slot check below reads NumOfHolesChecked.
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
                // A null BookingId, together with IsEdit set to false, keeps the popup in
                // new-booking mode.
                BookingId = null;
                // Hole group 1 maps to the front setting, 2 to the back and 3 to the middle. The
                // first resource name that contains that text is chosen, or null if none does. Any
                // other group leaves the current selections unchanged.
                if (HoleGroup == 2)
                {                    
                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                    SelectedTeeBookingHoleGroup =
                        TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.BackImplementation));
                }
                else if (HoleGroup == 1)
                {                    
                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                    SelectedTeeBookingHoleGroup =
                        TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.FrontImplementation));
                }
                else if (HoleGroup == 3)
                {                    
                    SelectedExsitingTeesheetHoleGroup = TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                    SelectedTeeBookingHoleGroup =
                        TeesheetResourcesList.FirstOrDefault(s => s.Contains(ApplicationData.Instance.Settings.MiddleImplementation));
                }
                // For Turn Slots
                TeeTurnSlotAvailability = Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) && NumOfHolesChecked == 18 ? true : false;
                // The reserve view also gets the reserve, split-reserve and quick-pay buttons;
                // other views get only add-booking. The edit buttons stay hidden in both cases.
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
                // The busy flag is cleared only after every await above has finished.
                IsBusy = false;
            }
        }
    }

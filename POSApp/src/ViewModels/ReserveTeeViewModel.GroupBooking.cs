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
        public long TeeGroupBooking1SlotId { get; set; }
        public long TeeGroupBooking2SlotId { get; set; }

        /// <summary>
        /// Slot ids of the shotgun booking being edited; 0 for a new one.
        /// </summary>
        private long TeeShotGunBooking1SlotId { get; set; }
        private long TeeShotGunBooking2SlotId { get; set; }
        private bool IsTeeShotGunBookingPopupForEdit { get; set; }

        /// <summary>
        /// Headers of the second and fourth price band columns of the multiple check-in dialog.
        /// </summary>
        public string GroupBHeader
        {
            get { return GetPropertyValue<string>("GroupBHeader"); }
            set { SetPropertyValue<string>(value, "GroupBHeader"); }
        }
        public string GroupDHeader
        {
            get { return GetPropertyValue<string>("GroupDHeader"); }
            set { SetPropertyValue<string>(value, "GroupDHeader"); }
        }

        /// <summary>
        /// The rate map of the selected day: rack rates, class rules and the class filter.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.RACKRate> RackRateMapList
        {
            get { return GetPropertyValue<System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.RACKRate>>("RackRateMapList"); }
            set { SetPropertyValue(value, "RackRateMapList"); }
        }
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.ClassRuleInfo> ClassRateMapList
        {
            get { return GetPropertyValue<System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.ClassRuleInfo>>("ClassRateMapList"); }
            set { SetPropertyValue(value, "ClassRateMapList"); }
        }
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.ClassType> FilterClassTypes
        {
            get { return GetPropertyValue<System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.ClassType>>("FilterClassTypes"); }
            set { SetPropertyValue(value, "FilterClassTypes"); }
        }

        private long TeeShotGunBookingSlotId { get; set; }

        public bool Is9hole
        {
            get { return is9hole; }
            set
            {
                is9hole = value;
                RaisePropertyChanged("Is9hole");
            }
        }

        /// <summary>
        /// The shotgun range ends after as many tee intervals as the golfers need groups, e.g.
        /// 10 golfers at 4 a group and 10 minutes make 30 minutes.
        /// </summary>
        public void OnShotGunTextChanged()
        {
            int maxNumber = ApplicationData.Instance.TeeSheetSettings.MaxNumber;
            int groups = (NumberOfShotGunGolflers + maxNumber - 1) / maxNumber;
            ShotGunSelectedEndTime = ShotGunSelectedStartTime.Add(new TimeSpan(0, TeeTimeInterval.Interval.Value * groups, 0));
        }

        /// <summary>
        /// The turn note shows on every slot of a shotgun booking except its first one.
        /// </summary>
        public Visibility GetTurnNoteVisibility(TeeShotGunBooking booking, string holeGroup, TimeSpan startTime, TimeSpan endTime)
        {
            var slots = booking?.TeeShotGunBookingSlots;
            if (slots == null || slots.Count < 2) return Visibility.Collapsed;
            var first = slots.OrderBy(s => TimeSpan.Parse(s.StartTime)).First();
            return TimeSpan.Parse(first.StartTime) == startTime && first.HoleGroup == holeGroup ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Sends the edited shotgun booking and merges the answer into the sheet.
        /// </summary>
        private void EditShotGunSlots(TeeShotGunBookingRequestBody teeShotGunBookingRequestBody)
        {
            POSDataAccess.EditTeeShotGunBooking(teeShotGunBookingRequestBody, x =>
            {
                IsBusy = false;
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
                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<TeeShotGunBookingResponseBody>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (response.Status != 1)
                    {
                        Telerik.Windows.Controls.RadWindow.Alert(response.Message);
                        return;
                    }
                    AddUpdateTeeShotGunBooking(response.Record);
                    IsShotGunBookingDialogOpen = false;
                    POSApp.Common.AlertManager.ShowAlert("ShotGun booking updated successfully.");
                }));
            });
        }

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
                LoadGroupPricing(null);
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
                LoadGroupPricing(booking);
                IsBookMultipleSlotsOpen = true;
            });
        }

        /// <summary>
        /// Sets the four group pricing options of the dialog from the booking (empty ones for a new
        /// booking) and loads the group price plans of its holes.
        /// </summary>
        private void LoadGroupPricing(TeeGroupBooking booking)
        {
            SelectGroup1PricePlan = SelectGroup2PricePlan = SelectGroup3PricePlan = SelectGroup4PricePlan = null;
            DefaultSelectedTeeGroupBookingPricingOption1 = GroupPricingOption(booking, 1);
            OptionalSelectedTeeGroupBookingPricingOption2 = GroupPricingOption(booking, 2);
            DefaultSelectedTeeGroupBookingPricingOption3 = GroupPricingOption(booking, 3);
            OptionalSelectedTeeGroupBookingPricingOption4 = GroupPricingOption(booking, 4);
            LoadGroupPricePlans(booking?.Holes ?? NoOfHolesSelected);
        }

        /// <summary>
        /// Loads the group price plans of the dialog's times and holes into its price lists,
        /// choosing the plan of each priced option.
        /// </summary>
        private async void LoadGroupPricePlans(int? holes)
        {
            SelectGroup1PricePlan = SelectGroup2PricePlan = SelectGroup3PricePlan = SelectGroup4PricePlan = null;
            await TeeGroupBookingPricePlans(Group2PricePlan, holes, SelectedStartTime, SelectedEndTime, SelectedDate, null, null, TeeGroupBookingId == 0 ? (long?)null : TeeGroupBookingId);
            CommanGroupPricePlanListToBindAllDropDown = Group2PricePlan;
            Func<TeeGroupBookingPricingOption, PriceInfo> planOf = option => option.RackRateId == null ? null : Group2PricePlan?.FirstOrDefault(p => p.RuleId == option.RackRateId);
            SelectGroup1PricePlan = planOf(DefaultSelectedTeeGroupBookingPricingOption1);
            SelectGroup2PricePlan = planOf(OptionalSelectedTeeGroupBookingPricingOption2);
            SelectGroup3PricePlan = planOf(DefaultSelectedTeeGroupBookingPricingOption3);
            SelectGroup4PricePlan = planOf(OptionalSelectedTeeGroupBookingPricingOption4);
        }

        /// <summary>
        /// A copy of the booking's priced option of the group, or an empty one with DefaultPrice
        /// false, as the group check-in sets them up.
        /// </summary>
        private static TeeGroupBookingPricingOption GroupPricingOption(TeeGroupBooking booking, int groupId)
        {
            var item = booking?.TeeGroupBookingPricingOptions?.LastOrDefault(o => o.GroupId == groupId && o.Price != null);
            return item == null ? new TeeGroupBookingPricingOption { DefaultPrice = false, GroupId = groupId } : new TeeGroupBookingPricingOption
            {
                ID = item.ID,
                Price = item.Price,
                DefaultPrice = item.DefaultPrice,
                TeeGroupBookingId = item.TeeGroupBookingId,
                IncludesCart = item.IncludesCart,
                RackRateId = item.RackRateId,
                GroupId = item.GroupId,
                CourseFoodItemId = item.CourseFoodItemId
            };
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
            POSDataAccess.DeleteTeeGroupBooking(booking.ID, AfterSheetChange);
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
            POSDataAccess.DeleteTeeShotGunBooking(shotGunSlot.ShotGunId, AfterSheetChange);
        }

        private TeeGroupBooking FindTeeGroupBooking(TeeBlockSlot slot)
        {
            return slot == null ? null : ApplicationData.Instance.TeeBookingsOnDateResponse?.Record?.TeeGroupBookings?
                .FirstOrDefault(b => b.TeeGroupBookingSlots != null && b.TeeGroupBookingSlots.Any(s => s.ID == slot.Id));
        }

        private void AfterSheetChange(RestSharp.IRestResponse x)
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

        /// <summary>
        /// Opens the block dialog on an existing block, with its hole group and times.
        /// </summary>
        public void InitiateEditBlockedSlots(TeeBlockSlot slot)
        {
            if (slot == null) return;
            editedBlockSlot = slot;
            AddNote = slot.Description;
            HoleGroup = string.Equals(slot.HoleGroup, "back", StringComparison.OrdinalIgnoreCase) ? 2 : string.Equals(slot.HoleGroup, "middle", StringComparison.OrdinalIgnoreCase) ? 3 : 1;
            SelectedStartTime = slot.Start.TimeOfDay;
            SelectedEndTime = slot.End.TimeOfDay;
            IsBlockTeeSlotOpen = true;
        }

        /// <summary>
        /// The block the block dialog edits; null while it makes a new one.
        /// </summary>
        private TeeBlockSlot editedBlockSlot;

        /// <summary>
        /// Saves the block dialog's block, a new one of blockType or the edited one, with its
        /// hole group, times and note, and reloads the sheet.
        /// </summary>
        private void SaveBlockedSlot()
        {
            var block = new TeeBlockedSlot
            {
                ID = editedBlockSlot?.Id ?? 0,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TeeDate = (editedBlockSlot?.Start ?? (HoleGroup == 2 ? SelectedSlotBack : HoleGroup == 3 ? SelectedSlotMiddle : SelectedSlot).Start).ToString("yyyy-MM-dd"),
                StartTime = SelectedDate.Date.Add(SelectedStartTime).ToString("HH:mm"),
                EndTime = SelectedDate.Date.Add(SelectedEndTime).ToString("HH:mm"),
                Description = AddNote,
                HoleGroup = HoleGroup == 2 ? "back" : HoleGroup == 3 ? "middle" : "front",
                BlockType = editedBlockSlot?.BlockType ?? blockType,
                EventId = editedBlockSlot?.EventId,
                IsVirtual = editedBlockSlot?.IsVirtual ?? false,
                TeeBlockedSlotRepetitionRule = editedBlockSlot?.TeeBlockedSlotRepetitionRule,
            };
            _CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser == null ? null : long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long pinLockAdminUserId) ? pinLockAdminUserId : (long?)null;
            _CurrentUserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);
            _TerminalId = ApplicationData.Instance.CurrentTerminal?.Id;
            IsBusy = true;
            if (block.ID == 0)
            {
                POSDataAccess.BlockSlot(block, _CurrentPinLockAdminUserId, _CurrentUserId, _TerminalId, AfterSheetChange);
            }
            else
            {
                POSDataAccess.EditTeeBlockedSlot(block, _CurrentPinLockAdminUserId, _CurrentUserId, _TerminalId, AfterSheetChange);
            }
            editedBlockSlot = null;
            IsBlockTeeSlotOpen = false;
        }

        /// <summary>
        /// Deletes the block (one day of a repeated block) and reloads the sheet.
        /// </summary>
        public void DeleteTeeBlockedSlot(TeeBlockSlot slot)
        {
            if (slot == null) return;
            IsBusy = true;
            POSDataAccess.DeleteTeeBlockedSlot(new { ID = slot.Id, slot.IsVirtual, TeeDate = slot.Start.ToString("yyyy-MM-dd") }, AfterSheetChange);
        }

        /// <summary>
        /// Takes an event's schedule off the tee sheet and reloads it.
        /// </summary>
        public void DeleteEventScheduleSlot(EventSchedule eventSchedule)
        {
            if (eventSchedule == null) return;
            IsBusy = true;
            POSDataAccess.DeleteEventScheduleSlot(eventSchedule, AfterSheetChange);
        }

        /// <summary>
        /// Splits the chosen players of each booking into a booking of their own and reloads the sheet.
        /// </summary>
        public void InitiateSplitReserveForMultipeTeeBooking(List<TeeBookingSplit> teeBookingSplits)
        {
            if (teeBookingSplits == null || teeBookingSplits.Count == 0) return;
            IsBusy = true;
            POSDataAccess.EditMultipleSplitTeeBookings(teeBookingSplits, AfterSheetChange);
        }

        /// <summary>
        /// Opens the shotgun dialog on the shotgun booking that the slot belongs to.
        /// </summary>
        public void InitiateEditTeeShotGunBooking(TeeBlockSlot slot)
        {
            var booking = ApplicationData.Instance.TeeBookingsOnDateResponse?.Record?.TeeShotGunBookingSlots?.FirstOrDefault(s => s.Id == slot?.Id)?.TeeShotGunBooking;
            if (booking?.TeeShotGunBookingSlots == null || booking.TeeShotGunBookingSlots.Count == 0) return;
            ExecuteWithPinIfRequired(() =>
            {
                GetTeeSheetResourcesList();
                teeShotGunBooking = booking;
                TeeShotGunBookingId = booking.Id;
                var slots = booking.TeeShotGunBookingSlots.OrderBy(s => TimeSpan.Parse(s.StartTime)).ToList();
                TeeShotGunBooking1SlotId = slots[0].Id;
                TeeShotGunBooking2SlotId = slots.Count == 2 ? slots[1].Id : 0;
                ShotGunSelectedStartTime = TimeSpan.Parse(slots[0].StartTime);
                ShotGunSelectedEndTime = TimeSpan.Parse(slots[0].EndTime);
                SelectedShotGunBookingHole = TeesheetResourcesList.FirstOrDefault(s => s.ToLower() == (ApplicationData.Instance.TeeSheetResource.FirstOrDefault(r => r.Key.ToLower() == slots[0].HoleGroup?.ToLower()).Value ?? slots[0].HoleGroup)?.ToLower());
                ShotGunTeeSheetDisplayName = booking.Title;
                SelectedShotGunKickOffTime = booking.ShotGunKickOffTime ?? ShotGunSelectedStartTime;
                Is18hole = booking.Holes == 18;
                Is9hole = booking.Holes == 9;
                NumberOfShotGunGolflers = Convert.ToInt32((ShotGunSelectedEndTime - ShotGunSelectedStartTime).TotalMinutes / TeeTimeInterval.Interval.Value) * ApplicationData.Instance.TeeSheetSettings.MaxNumber;
                IsTeeShotGunBookingPopupForEdit = true;
                IsShotGunBookingDialogOpen = true;
            });
        }
    }
}

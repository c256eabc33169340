/*
 * Handles blocked tee slots, group bookings over several slots, the Excel export and the command
 * wiring for the starter tee sheet. A block is built from the dialog state by SaveBlockedSlot and
 * sent through AddTeeBlockSlot, or sent by EditTeeBlockedSlot. The server record from either
 * callback goes to AddUpdateTeeBlock, which inserts or replaces it in the day's TeeBlockedSlots
 * held by ApplicationData.Instance and then rebuilds the appointments. BookMultipleSlotsHandler
 * checks the group booking dialog, can recompute the end time through OnTextChanged and
 * BatchInteger, and then creates or edits the booking. The ICommand properties stay null until
 * OnImportsSatisfied assigns them.
 */
#region Using Directives

using ResponseStatus = RestSharp.ResponseStatus;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using MahApps.Metro.Controls;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Interop;
using Telerik.Windows.Controls.ScheduleView;
using RestSharp;
using Newtonsoft.Json;
using System.Data;
using Telerik.Windows.Controls;
using Timer = System.Threading.Timer;
using System.Net.NetworkInformation;

#endregion

namespace POSApp.ViewModels
{
    public partial class StarterViewModel : TeeSheetViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        private void EditTeeBlockedSlot(TeeBlockedSlot teeBlockedSlot)
        {
            // Sends the edited block. The callback logs out on 401. A completed 200 response is
            // parsed, and Status 1 merges the returned record into the local list and shows an
            // alert. Any other Status shows the server's message. Any other outcome shows a
            // generic message box. All UI work is queued on the application dispatcher.
            POSDataAccess.EditTeeBlockedSlot(teeBlockedSlot, null, null, null, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                    {
                        IsBusy = false;
                        // The body is parsed only on a completed 200 response, so failed transport
                        // or error codes never reach deserialization.
                        BlockTeeSlotResponseBody response = JsonConvert.DeserializeObject<BlockTeeSlotResponseBody>(x.Content);
                        if (response.Status == 1)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                  new Action(() =>
                                  {

                                      // The server's Record is used, not the slot that was sent,
                                      // so IDs assigned or changed by the server end up in the
                                      // local list.
                                      AddUpdateTeeBlock(response.Record);
                                      AlertManager.ShowAlert("Edited blocked slot successfully.");


                                  }));
                        }
                        else
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                 new Action(() =>
                                 {

                                     AlertManager.ShowAlert(response.Message);




                                 }));
                        }

                    }
                    else
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                 new Action(() =>
                                 {

                                     System.Windows.MessageBox.Show("Something went wrong");




                                 }));

                    }
                }
            });
            // These four cart flags are cleared right after the request is issued, before the
            // callback runs, so the reset does not depend on the server's answer.
            IncludesCartGroupPrice1 = false;
            IncludesCartGroupPrice2 = false;
            IncludesCartGroupPrice3 = false; ;

            IncludesCartGroupPrice4 = false; ;
        }

        /// <summary>
        /// Saves the block dialog's block of blockType on the chosen hole group and times, with
        /// the reason as its description.
        /// </summary>
        private void SaveBlockedSlot()
        {
            // IsBusy is set before the request goes out and is cleared inside the callback on the
            // completed 200 path.
            IsBusy = true;
            // The times are formatted by adding the TimeSpan to the date at midnight, so a start
            // of 7:30 becomes "07:30". HoleGroup 2 maps to "back", 3 to "middle", and any other
            // value, including 1, maps to "front".
            AddTeeBlockSlot(new TeeBlockedSlot
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TeeDate = SelectedDate.ToString("yyyy-MM-dd"),
                StartTime = SelectedDate.Date.Add(SelectedStartTime).ToString("HH:mm"),
                EndTime = SelectedDate.Date.Add(SelectedEndTime).ToString("HH:mm"),
                Description = ReasonForBlocking,
                HoleGroup = HoleGroup == 2 ? "back" : HoleGroup == 3 ? "middle" : "front",
                BlockType = blockType,
            });
            // The dialog closes as soon as the request is issued. The result is reported later by
            // an alert from the callback.
            IsBlockTeeSlotOpen = false;
        }

        private void AddTeeBlockSlot(TeeBlockedSlot teeBlockedSlot)
        {
            // Follows the same response handling as EditTeeBlockedSlot. On success it also
            // rebuilds the heat map columns when the heat map setting is Show, and clears the
            // front, back and middle slot selections.
            POSDataAccess.BlockSlot(teeBlockedSlot, null, null, null, x =>
           {
               if (x.StatusCode == HttpStatusCode.Unauthorized)
               {
                   LogoutonUnAuthorizedAccess();
               }
               else
               {
                   if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                   {
                       IsBusy = false;
                       BlockTeeSlotResponseBody response = JsonConvert.DeserializeObject<BlockTeeSlotResponseBody>(x.Content);
                       if (response.Status == 1)
                       {
                           System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {

                                    AddUpdateTeeBlock(response.Record);
                                    // The heat map columns are rebuilt only when the heat map is
                                    // shown, because only then do they reflect the blocked slots.
                                    if (ApplicationData.Instance.StarterHeatMap == StarterHeatMap.Show)
                                    {
                                        AddHeatMapDataGridColumns();
                                    }

                                    // The three selections are cleared so the slots that were just
                                    // blocked do not stay selected for a later action.
                                    SelectedSlot = null;
                                    SelectedSlotBack = null;
                                    SelectedSlotMiddle = null;

                                    AlertManager.ShowAlert("Slot blocked successfully.");


                                }));
                       }
                       else
                       {
                           System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {

                                    AlertManager.ShowAlert(response.Message);




                                }));
                       }

                   }
                   else
                   {
                       System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {

                                    System.Windows.MessageBox.Show("Something went wrong");




                                }));

                   }
               }
           });
            // As in EditTeeBlockedSlot, these cart flags are reset when the request is issued, not
            // when it completes.
            IncludesCartGroupPrice1 = false;
            IncludesCartGroupPrice2 = false;
            IncludesCartGroupPrice3 = false;
            IncludesCartGroupPrice4 = false;
        }

        /// <summary>
        /// A record counts as already present when an existing block's ID equals either its
        /// TeeBlockedSlotRepeatitionId or its own ID. Otherwise it is appended. The rebuild is
        /// queued on the dispatcher, so it runs after the current dispatcher work item finishes the
        /// list change.
        /// </summary>
        private void AddUpdateTeeBlock(TeeBlockedSlot teeBlockedSlot)
        {
            if (ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots.Where(x => x.ID == teeBlockedSlot.TeeBlockedSlotRepeatitionId || x.ID == teeBlockedSlot.ID).Count() == 0)
            {
                ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots.Add(teeBlockedSlot);
            }
            else
            {

                ReplaceBlockedSlot(teeBlockedSlot);
            }
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                   new Action(() => { PrepareAppointments(); ShowTeeBookingsByFiltering(); }));
        }

        /// <summary>
        /// Replaces the first matching block in place, which keeps its position in the list. For
        /// example, with blocks whose IDs are 5 and 7, an incoming record with ID 9 and repetition
        /// ID 7 replaces the item at index 1. If nothing matches, IndexOf returns -1 and the list
        /// is left unchanged.
        /// </summary>
        private void ReplaceBlockedSlot(TeeBlockedSlot teeBlockedSlot)
        {
            var currentBolckTeeBooking = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots.Where(x => x.ID == teeBlockedSlot.TeeBlockedSlotRepeatitionId || x.ID == teeBlockedSlot.ID).FirstOrDefault();
            int prevIndex = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots.IndexOf(currentBolckTeeBooking);
            if (prevIndex >= 0)
            {
                ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeBlockedSlots[prevIndex] = teeBlockedSlot;
            }
        }
        /// <summary>
        /// Validates the group booking dialog in this order: past time, end after start, player
        /// count, then prices. The first failure shows its message and returns before the dialog
        /// closes or IsBusy is set.
        /// </summary>
        private void BookMultipleSlotsHandler(object prm)
        {

            // When more players are entered than MaxNumber allows per slot, the end time is
            // recomputed before it is formatted below, so the request uses the stretched end time.
            if (Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber) < NumberOfGolflers)
            {
                OnTextChanged();
            }
            var startTime = SelectedDate.Date.Add(SelectedStartTime).ToString("HH:mm");
            var endTime = SelectedDate.Date.Add(SelectedEndTime).ToString("HH:mm");
            // A null setting is treated as false, so past bookings are refused unless the setting
            // is present and converts to true.
            if (ApplicationData.Instance.Settings.CanCreateBookingsInPast == null)
            {
                CanCreateBookingsInPast = false;
            }
            else
            {
                CanCreateBookingsInPast = Convert.ToBoolean(ApplicationData.Instance.Settings.CanCreateBookingsInPast.ToString());
            }
            if (!CanCreateBookingsInPast)
            {

                // Future dates pass, earlier dates are rejected, and on today the start must not
                // be earlier than the current time of day.
                if (SelectedDate.Date > DateTime.Now.Date || (SelectedDate.Date == DateTime.Now.Date && SelectedStartTime >= DateTime.Now.TimeOfDay))
                {

                }
                else
                {
                    this.HandleResponseMessage("Start time should be later than now.");
                    return;
                }

            }
            if (SelectedEndTime <= SelectedStartTime)
            {
                this.HandleResponseMessage("End time cannot be smaller than start time.");
                return;
            }
            if (NumberOfGolflers <= 0)
            {
                this.HandleResponseMessage("Number of golfler should be more than zero.");
                return;
            }
            // Rejects the request when all four groups lack a price. A selected plan counts as
            // missing when it is null or its Price is null.
            if ((SelectGroup1PricePlan == null || SelectGroup1PricePlan.Price == null) && (SelectGroup2PricePlan == null || SelectGroup2PricePlan.Price == null) && DefaultTeeGroupBookingPricingOption?.Price == null && OptionalTeeGroupBookingPricingOption?.Price == null)
            {
                this.HandleResponseMessage("At least one Group Price is Mandatory.");
                return;
            }
            // Also rejects the case where both selected plans are present with a Price of 0 and
            // the default and optional options have no price. For example, two plans priced 0 with
            // nothing else set fail here.
            if ((SelectGroup1PricePlan != null && SelectGroup1PricePlan.Price != null) && SelectGroup2PricePlan != null && SelectGroup2PricePlan.Price != null && DefaultTeeGroupBookingPricingOption?.Price == null && OptionalTeeGroupBookingPricingOption?.Price == null && SelectGroup1PricePlan.Price == 0 && SelectGroup2PricePlan.Price == 0)
            {
                this.HandleResponseMessage("At least one Group Price is Mandatory.");
                return;
            }
            IsBookMultipleSlotsOpen = false;
            IsBusy = true;
            // Comparison is by reference against the first entry of GroupPricePlan. A different
            // plan copies its price, cart flag, rack rate and food item into the existing option.
            // The first entry instead gets a fresh option that keeps DefaultPrice and GroupId,
            // takes its cart flag from the checkbox and sets no Price.
            if (SelectGroup1PricePlan != GroupPricePlan.FirstOrDefault())
            {
                DefaultSelectedTeeGroupBookingPricingOption.Price = SelectGroup1PricePlan?.Price;
                DefaultSelectedTeeGroupBookingPricingOption.IncludesCart = SelectGroup1PricePlan?.IsCart;
                // RuleId and CourseFoodItemId are cast to long? only when present, otherwise null
                // is stored.
                DefaultSelectedTeeGroupBookingPricingOption.RackRateId = SelectGroup1PricePlan?.RuleId == null ? null : (long?)SelectGroup1PricePlan.RuleId;
                DefaultSelectedTeeGroupBookingPricingOption.CourseFoodItemId = SelectGroup1PricePlan?.CourseFoodItemId == null ? null : (long?)SelectGroup1PricePlan.CourseFoodItemId;
            }
            else
            {
                DefaultSelectedTeeGroupBookingPricingOption = new TeeGroupBookingPricingOption() { DefaultPrice = DefaultSelectedTeeGroupBookingPricingOption.DefaultPrice, IncludesCart = IncludesCartGroupPrice1, GroupId = DefaultSelectedTeeGroupBookingPricingOption.GroupId };
            }
            if (SelectGroup2PricePlan != GroupPricePlan.FirstOrDefault())
            {
                OptionalSelectedTeeGroupBookingPricingOption.Price = SelectGroup2PricePlan?.Price;
                OptionalSelectedTeeGroupBookingPricingOption.IncludesCart = SelectGroup2PricePlan?.IsCart;
                OptionalSelectedTeeGroupBookingPricingOption.RackRateId = SelectGroup2PricePlan?.RuleId == null ? null : (long?)SelectGroup2PricePlan.RuleId;
                OptionalSelectedTeeGroupBookingPricingOption.CourseFoodItemId = SelectGroup2PricePlan?.CourseFoodItemId == null ? null : (long?)SelectGroup2PricePlan.CourseFoodItemId;
            }
            else
            {
                OptionalSelectedTeeGroupBookingPricingOption = new TeeGroupBookingPricingOption() { DefaultPrice = OptionalSelectedTeeGroupBookingPricingOption.DefaultPrice, IncludesCart = IncludesCartGroupPrice2, GroupId = OptionalSelectedTeeGroupBookingPricingOption.GroupId };
            }
            // The fixed default and optional options take their cart flags from the third and
            // fourth checkboxes.
            DefaultTeeGroupBookingPricingOption.IncludesCart = IncludesCartGroupPrice3;
            OptionalTeeGroupBookingPricingOption.IncludesCart = IncludesCartGroupPrice4;
            // Unlike SaveBlockedSlot, a HoleGroup other than 1, 2 or 3 leaves the hole as an empty
            // string rather than "front".
            var hole = string.Empty;
            if (this.HoleGroup == 1)
            {
                hole = "front";
            }
            else if (this.HoleGroup == 2)
            {
                hole = "back";
            }
            else if (this.HoleGroup == 3)
            {
                hole = "middle";
            }
            var teeGroupBookingSlot = new TeeGroupBookingSlot { ID = this.TeeGroupBookingSlotId, StartTime = startTime, EndTime = endTime, HoleGroup = hole, TeeGroupBookingId = TeeGroupBookingId };
            var teeGroupBookingPricingOptions = new List<TeeGroupBookingPricingOption>();
            // Only options with a non-null Price are sent, so an option rebuilt from the first
            // plan entry is left out unless its Price is set elsewhere.
            if (DefaultSelectedTeeGroupBookingPricingOption.Price != null)
            {
                teeGroupBookingPricingOptions.Add(DefaultSelectedTeeGroupBookingPricingOption);
            }
            if (OptionalSelectedTeeGroupBookingPricingOption.Price != null)
            {
                teeGroupBookingPricingOptions.Add(OptionalSelectedTeeGroupBookingPricingOption);
            }
            if (DefaultTeeGroupBookingPricingOption.Price != null)
            {
                teeGroupBookingPricingOptions.Add(DefaultTeeGroupBookingPricingOption);
            }
            if (OptionalTeeGroupBookingPricingOption.Price != null)
            {
                teeGroupBookingPricingOptions.Add(OptionalTeeGroupBookingPricingOption);
            }
            var teeGroupBookingRequestBody = new TeeGroupBookingRequestBody
            {
                Id = this.TeeGroupBookingId,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                TeeDate = this.SelectedDate.ToString("yyyy-MM-dd"),
                Players = this.NumberOfGolflers,
                TeeGroupBookingSlots = new List<TeeGroupBookingSlot> { teeGroupBookingSlot },
                TeeGroupBookingPricingOptions = teeGroupBookingPricingOptions,
                Description = Dnote,
                Note = Note,
                Holes = this.NoOfHolesSelected,
                CustomerId = this.CustomerId
            };

            // The same request body serves both paths. Only the popup's edit flag decides whether
            // an existing booking is updated or a new one is created.
            if (this.IsTeeGroupBookingPopupForEdit)
                this.EditMultipleSlots(teeGroupBookingRequestBody);
            else
                this.BookMultipleSlots(teeGroupBookingRequestBody);

        }

        /// <summary>
        /// Lazily splits total into chunks of batchSize, with the remainder as the last chunk. For
        /// example, total 10 with batchSize 4 yields 4, 4, 2, and total 8 yields 4, 4. When
        /// batchSize is at least total, a single chunk equal to total is yielded, so 3 with
        /// batchSize 4 yields 3, and 0 yields 0.
        /// </summary>
        IEnumerable<int> BatchInteger(int total, int batchSize)
        {
            //less than the batch size, then there is not need to deal with
            if (batchSize >= total)
            {
                yield return total;
            }
            else /*otherwise*/
            {
                int rest = total % batchSize;
                int divided = total / batchSize;
                if (rest > 0)
                {
                    divided = divided + 1;
                }
                for (int i = 0; i < divided; i++)
                {
                    if (rest > 0 && i == divided - 1)
                    {
                        yield return rest;
                    }
                    else
                    {
                        yield return batchSize;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the end time to the start time plus one tee interval per batch of MaxNumber
        /// players. For example, a start of 08:00 with 10 golfers, MaxNumber 4 and a 10 minute
        /// interval gives three batches, so the end is 08:30.
        /// </summary>
        public void OnTextChanged()
        {
            var startTime = SelectedStartTime;
            var intervalTime = Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber);
            foreach (var i in BatchInteger(NumberOfGolflers, intervalTime))
            {
                System.Console.WriteLine(i);
                // Each batch adds TeeTimeInterval.Interval.Value minutes, whatever the size of
                // that batch.
                startTime = startTime.Add(new TimeSpan(0, TeeTimeInterval.Interval.Value, 0));
            }
            SelectedEndTime = startTime;
        }



        private void TeeBookingExportToExcel()
        {
            // Both markers start at the default DateTime, so the first appointment starts a new
            // row unless its own Start and End are also the default value.
            var startTimeGreaterThan = new DateTime();
            var endTimeGreaterThan = new DateTime();

            var honeyCombAppList = new List<starterCustomAppt>();

            // Builds new appointments with new member lists, so merging members into a row below
            // does not change FrontTeeBookings.
            var appList = FrontTeeBookings.Select(item => new starterCustomAppt()
            {
                AppointmentDate = item.AppointmentDate,
                Body = item.Body,
                BookingClerkName = item.BookingClerkName,
                Category = item.Category,
                Count = item.Count,
                End = item.End,
                HoleGroup = item.HoleGroup,
                Holes = item.Holes,
                ID = item.ID,
                image1Source = item.image1Source,
                Importance = item.Importance,
                IsAllDayEvent = item.IsAllDayEvent,
                Location = item.Location,
                MemBerList = item.MemBerList.Select(x => new TeeBookingGroupMember()
                {
                    CustomerId = x.CustomerId,
                    DiscountAmount = x.DiscountAmount,
                    Email = x.Email,
                    FirstName = x.FirstName,
                    GolferId = x.GolferId,
                    ID = x.ID,
                    IsAnonymous = x.IsAnonymous,
                    IsOrganiser = x.IsOrganiser,
                    LastName = x.LastName,
                    MobileNo = x.MobileNo,
                    Price = x.Price,
                    TaxAmount = x.TaxAmount,
                    TeePricingPlanId = x.TeePricingPlanId,
                    UnitPrice = x.UnitPrice

                }).ToList(),
                Notes = item.Notes,
                PaymentStatus = item.PaymentStatus,
                PlayerEmail = item.PlayerEmail,
                PlayerMobile = item.PlayerMobile,
                PlayerName = item.PlayerName,
                RecurrenceRule = item.RecurrenceRule,
                Start = item.Start,
                Status = item.Status,
                Subject = item.Subject,
                TeeBookingId = item.TeeBookingId,
                TimeMarker = item.TimeMarker,
                TimeZone = item.TimeZone,
                UniqueId = item.UniqueId,
                Url = item.Url,
                Hole = item.Hole,
                CartNumber = item.CartNumber,

            }).ToList();

            // Sorting by Start puts bookings with the same time next to each other, which the
            // merge loop needs, because it compares each item only with the row before it.
            appList.Sort((x, y) => x.Start.CompareTo(y.Start));


            foreach (var i in appList)
            {

                // An appointment with the same start and end as the previous row has its members
                // appended to that row and is not added itself. For example, two 08:00 to 08:10
                // bookings with 2 and 3 members give one row with 5 members.
                if (i.Start == startTimeGreaterThan && i.End == endTimeGreaterThan)
                {
                    i.MemBerList.ForEach(honeyCombAppList.Last().MemBerList.Add);
                }
                else
                {
                    startTimeGreaterThan = i.Start;
                    endTimeGreaterThan = i.End;
                    honeyCombAppList.Add(i);
                }

            }

            // Each row holds the start time of day as a string and the merged member list, and
            // this list is converted to the DataTable that gets written out.
            var exportData = honeyCombAppList.Select(x => new TeeTimeExportRow<string, List<TeeBookingGroupMember>>(x.Start.TimeOfDay.ToString(), x.MemBerList)).ToList();
            var dataTable = ListToDatatableConvertUtility.ConvertToDataTable(exportData);

            // The Excel sheet uses "Tee Bookings" as its path and subtitle, an empty title and the
            // selected date in short date format.
            string Path = "Tee Bookings"; string Title = ""; string SubTitle = "Tee Bookings"; string Date = SelectedDate.Date.ToShortDateString();
            WriteDataTableToExcel(dataTable, Path, Title, SubTitle, Date);




        }

        /// <summary>
        /// These commands are bound by the view. Each one is null until OnImportsSatisfied assigns
        /// it.
        /// </summary>
        public System.Windows.Input.ICommand ViewLoadedCommand { get; set; }
        public System.Windows.Input.ICommand AllTeeBookingCommand { get; set; }
        public System.Windows.Input.ICommand CheckedInCommand { get; set; }
        public System.Windows.Input.ICommand ReservedCommand { get; set; }
        public System.Windows.Input.ICommand NoShowCommand { get; set; }
        public System.Windows.Input.ICommand RaincheckCommand { get; set; }
        public System.Windows.Input.ICommand CanceledCommand { get; set; }
        public System.Windows.Input.ICommand PlayerNameCommand { get; set; }
        public System.Windows.Input.ICommand CheckUncheckCommand { get; set; }
        public System.Windows.Input.ICommand BookMultipleSlotsCommand { get; set; }
        public System.Windows.Input.ICommand BlockBookingCommand { get; set; }
        public System.Windows.Input.ICommand AddToListCommand { get; set; }
        public System.Windows.Input.ICommand ExportToExcelCommand { get; set; }
        public System.Windows.Input.ICommand ExportToPdfCommad { get; set; }

        /// <summary>
        /// Wires the commands of the starter sheet to their handlers once MEF has set the imports, and
        /// reloads the sheet when a booking changes by drag and drop or on the course channel.
        /// </summary>
        public void OnImportsSatisfied()
        {
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(ViewLoaded);
            AllTeeBookingCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(AllTeeBookingCommandHandler);
            CheckedInCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(CheckedInCommandHandler);
            ReservedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(ReservedCommandHandler);
            NoShowCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(NoShowCommandHandler);
            RaincheckCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(RaincheckCommandHandler);
            CanceledCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(CanceledCommandHandler);
            PlayerNameCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(SearchPalyerTeeBookings);
            CheckUncheckCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnCheckUncheckBooking);
            BookMultipleSlotsCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(BookMultipleSlotsHandler);
            AddToListCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(AddToList);
            ExportToExcelCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(TeeBookingExportToExcel);
            ExportToPdfCommad = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnExportToPdfTeeSheet);
            // The block dialog's save command goes through SaveBlockedSlot, which builds the slot
            // and then calls AddTeeBlockSlot.
            BlockBookingCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(SaveBlockedSlot);
            // The event's record argument is ignored. Any update queues a full reload on the UI
            // dispatcher. Each call to this method adds one more handler to the event.
            ApplicationEventsStarterCoordinator.Instance.StarterTeeBookingSlotUpdateRecieved += record => System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(ReloadTeeSheet));
        }
    }
}

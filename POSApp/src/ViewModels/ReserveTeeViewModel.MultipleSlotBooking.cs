/*
 * Builds and submits a group tee booking from the popup's fields, and keeps its end times and
 * per-group prices in step with the user's choices. OnTextChanged sets the end time, and the turn
 * end time, to one tee interval per batch, where BatchInteger splits the golfer count into batches
 * of the configured maximum. The four OnSelectedGroupNPricePlan handlers copy or clear the Price
 * on the matching pricing option, and BookMultipleSlotsHandler later sends only options that have
 * a price. BookMultipleSlotsHandler checks the inputs, fills the pricing options, builds an
 * opening slot plus an optional turn slot, and passes the request body to EditMultipleSlots or
 * BookMultipleSlots. TeeGroupReservationPricePlans fetches the price plans for a time window from
 * the REST endpoint and publishes them as a sorted list.
 */
using Microsoft.Win32;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.Views;
using Rh.DateRange.Picker;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Eventing.Reader;
using Telerik.Windows.Controls.GridView;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Forms.Integration;
using Telerik.Windows.Controls;
using System.Collections.ObjectModel;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.Remoting.Activation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Input;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using System.Security.Cryptography;
using MTLIB;
using Microsoft.Reporting.WinForms;
using Newtonsoft.Json;
using Telerik.Windows.Controls.ScheduleView;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.ServiceModel.Channels;
using RestSharp;
using System.Net;
using AuthorizeNet;
namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        #region function     

        #region BookMultipleSlot

        /// <summary>
        /// The BookMultipleSlotsCommand Handler
        /// </summary>
        private void BookMultipleSlotsHandler(object prm)
        {
            // This runs only when the golfer count is at most MaxNumber. BatchInteger then yields
            // a single batch, so OnTextChanged resets SelectedEndTime to the start plus one tee
            // interval before the checks below read it. Larger counts keep the end time already
            // shown.
            if (!(Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber) < NumberOfGolflers))
            {
                OnTextChanged();
            }

            //Start TIme
            string currentStartTime;
            string endTime;
            // Both times become 24-hour "HH:mm" strings. SelectedDate only anchors the TimeSpan,
            // so a start of 07:30 gives "07:30" on any date.
            currentStartTime = SelectedDate.Date.Add(SelectedStartTime).ToString("HH:mm");
            //End Time
            endTime = SelectedDate.Date.Add(SelectedEndTime).ToString("HH:mm");

            // A missing setting reads as false, so past bookings are refused unless the setting is
            // set to true.
            if (ApplicationData.Instance.Settings.CanCreateBookingsInPast == null)
            {
                CanCreateBookingsInPast = false;
            }
            else
            {
                CanCreateBookingsInPast =
                   Convert.ToBoolean(ApplicationData.Instance.Settings.CanCreateBookingsInPast.ToString());
            }

            if (CanCreateBookingsInPast == false)
            {
                // The check applies only when the chosen date is today, and it compares the start
                // with the current time of day.
                if (SelectedDate == DateTime.Now.Date
                && SelectedStartTime < DateTime.Now.TimeOfDay)
                {
                    HandleResponseMessage(
                        message: "Start time should be later than now.",
                        response: null);
                    return;
                }
            }

            // None of the early returns up to here change IsBookMultipleSlotsOpen or IsBusy, so
            // the popup stays open for the user to correct the input. Equal start and end times
            // are rejected as well.
            if (SelectedEndTime <= SelectedStartTime)
            {
                HandleResponseMessage(
                    message: "End time cannot be smaller than start time.",
                    response: null);
                return;
            }

            // Zero and negative counts are refused before any booking data is built.
            if (NumberOfGolflers <= 0)
            {
                HandleResponseMessage(
                    message: "Number of golfler should be more than zero.",
                    response: null);

                return;
            }

            // A group counts as priced only when its plan is set and has a nonzero RuleId. If none
            // of the four groups passes this test, the booking is refused.
            if ((SelectGroup1PricePlan == null || SelectGroup1PricePlan?.RuleId == 0)
               && (SelectGroup2PricePlan == null || SelectGroup2PricePlan?.RuleId == 0)
               && (SelectGroup3PricePlan == null || SelectGroup3PricePlan?.RuleId == 0)
               && (SelectGroup4PricePlan == null || SelectGroup4PricePlan?.RuleId == 0))
            {
                HandleResponseMessage(
                    message: "At least one Group Price is Mandatory.",
                    response: null);
                return;
            }


            // From here on the popup is closed and busy is shown, so any later early return must
            // restore both flags, as the turn-time check does.
            this.IsBookMultipleSlotsOpen = false;
            this.IsBusy = true;

            #region [PriceOption]

            // The first entry of the shared dropdown list counts as "no plan". For a real plan,
            // the cart flag, rack rate and food item are copied onto the existing option, whose
            // Price was already set by OnSelectedGroup1PricePlan.
            if (SelectGroup1PricePlan != CommanGroupPricePlanListToBindAllDropDown.FirstOrDefault())
            {
                DefaultSelectedTeeGroupBookingPricingOption1.IncludesCart = SelectGroup1PricePlan?.IsCart;
                DefaultSelectedTeeGroupBookingPricingOption1.RackRateId = SelectGroup1PricePlan?.RuleId == null ? null : (long?)SelectGroup1PricePlan?.RuleId;
                DefaultSelectedTeeGroupBookingPricingOption1.CourseFoodItemId = SelectGroup1PricePlan?.CourseFoodItemId == null ? null : (long?)SelectGroup1PricePlan?.CourseFoodItemId;

            }
            else
            {
                // For the "no plan" entry, the option is rebuilt with only DefaultPrice,
                // IncludesCart and GroupId. Price, RackRateId and CourseFoodItemId are dropped, so
                // the option is left out of the pricings list below.
                DefaultSelectedTeeGroupBookingPricingOption1 = new TeeGroupBookingPricingOption
                {
                    DefaultPrice = DefaultSelectedTeeGroupBookingPricingOption1.DefaultPrice,
                    IncludesCart = DefaultSelectedTeeGroupBookingPricingOption1.IncludesCart,
                    GroupId = DefaultSelectedTeeGroupBookingPricingOption1.GroupId
                };
            }

            // Group 2 follows the same rules as group 1.
            if (SelectGroup2PricePlan != CommanGroupPricePlanListToBindAllDropDown.FirstOrDefault())
            {
                OptionalSelectedTeeGroupBookingPricingOption2.IncludesCart = SelectGroup2PricePlan?.IsCart;
                OptionalSelectedTeeGroupBookingPricingOption2.RackRateId = SelectGroup2PricePlan?.RuleId == null ? null : (long?)SelectGroup2PricePlan?.RuleId;
                OptionalSelectedTeeGroupBookingPricingOption2.CourseFoodItemId = SelectGroup2PricePlan?.CourseFoodItemId == null ? null : (long?)SelectGroup2PricePlan?.CourseFoodItemId;

            }
            else
            {
                OptionalSelectedTeeGroupBookingPricingOption2 = new TeeGroupBookingPricingOption
                {
                    DefaultPrice = OptionalSelectedTeeGroupBookingPricingOption2.DefaultPrice,
                    IncludesCart = OptionalSelectedTeeGroupBookingPricingOption2.IncludesCart,
                    GroupId = OptionalSelectedTeeGroupBookingPricingOption2.GroupId
                };
            }

            // Groups 3 and 4 differ from groups 1 and 2. A "no plan" option is rebuilt only when
            // its Price is already null, so an option that still holds a price keeps all its
            // fields and is still sent.
            if (SelectGroup3PricePlan != CommanGroupPricePlanListToBindAllDropDown.FirstOrDefault())
            {
                DefaultSelectedTeeGroupBookingPricingOption3.IncludesCart = SelectGroup3PricePlan?.IsCart;
                DefaultSelectedTeeGroupBookingPricingOption3.RackRateId = SelectGroup3PricePlan?.RuleId == null ? null : (long?)SelectGroup3PricePlan?.RuleId;
                DefaultSelectedTeeGroupBookingPricingOption3.CourseFoodItemId = SelectGroup3PricePlan?.CourseFoodItemId == null ? null : (long?)SelectGroup3PricePlan?.CourseFoodItemId;

            }
            else if (DefaultSelectedTeeGroupBookingPricingOption3?.Price == null)
            {

                DefaultSelectedTeeGroupBookingPricingOption3 = new TeeGroupBookingPricingOption
                {
                    DefaultPrice = DefaultSelectedTeeGroupBookingPricingOption3.DefaultPrice,
                    IncludesCart = DefaultSelectedTeeGroupBookingPricingOption3.IncludesCart,
                    GroupId = DefaultSelectedTeeGroupBookingPricingOption3.GroupId
                };

            }

            // Group 4 follows the same rules as group 3.
            if (SelectGroup4PricePlan != CommanGroupPricePlanListToBindAllDropDown.FirstOrDefault())
            {
                OptionalSelectedTeeGroupBookingPricingOption4.IncludesCart = SelectGroup4PricePlan?.IsCart;
                OptionalSelectedTeeGroupBookingPricingOption4.RackRateId = SelectGroup4PricePlan?.RuleId == null ? null : (long?)SelectGroup4PricePlan?.RuleId;
                OptionalSelectedTeeGroupBookingPricingOption4.CourseFoodItemId = SelectGroup4PricePlan?.CourseFoodItemId == null ? null : (long?)SelectGroup4PricePlan?.CourseFoodItemId;

            }
            else if (OptionalSelectedTeeGroupBookingPricingOption4?.Price == null)
            {

                OptionalSelectedTeeGroupBookingPricingOption4 = new TeeGroupBookingPricingOption
                {
                    DefaultPrice = OptionalSelectedTeeGroupBookingPricingOption4.DefaultPrice,
                    IncludesCart = OptionalSelectedTeeGroupBookingPricingOption4.IncludesCart,
                    GroupId = OptionalSelectedTeeGroupBookingPricingOption4.GroupId
                };

            }

            #endregion


            // The opening slot is always sent. Its ID is TeeGroupBooking1SlotId, which matches the
            // stored slot when editing.
            var slots = new List<TeeGroupBookingSlot>();
            TeeGroupBookingSlot openingSlotSlot = null;
            openingSlotSlot = new TeeGroupBookingSlot();
            openingSlotSlot.ID = this.TeeGroupBooking1SlotId;
            openingSlotSlot.StartTime = currentStartTime;
            openingSlotSlot.EndTime = endTime;

            // HoleGroup is set, in lowercase, only when the selected hole group is one of the
            // TeesheetResourcesList entries. Otherwise the slot keeps its default value.
            foreach (var item in TeesheetResourcesList)
            {
                if (item == SelectedTeeGroupBookingHole)
                {
                    openingSlotSlot.HoleGroup = SelectedTeeGroupBookingHole.ToLower();
                }
            }

            openingSlotSlot.TeeGroupBookingId = TeeGroupBookingId;

            slots.Add(openingSlotSlot);

            // turnSlot is created here but is added to slots only for an 18-hole booking with
            // BlockTurnTimes turned on.
            var turnSlot = new TeeGroupBookingSlot();

            if (this.Is18hole)
            {
                // Convert.ToBoolean turns a null setting, or null Settings, into false, so no turn
                // slot is built unless turn blocking is on.
                if (Convert.ToBoolean(ApplicationData.Instance.Settings?.BlockTurnTimes) == true)
                {
                    // The turn window overwrites currentStartTime and endTime. The opening slot
                    // already holds the earlier strings, so it is not affected.
                    // TurnSelectedStartTime and TurnSelectedEndTime are TimeSpan strings such as
                    // "08:24:00".
                    currentStartTime = SelectedDate.Date.Add(TimeSpan.Parse(TurnSelectedStartTime)).ToString("HH:mm");

                    //End Time 

                    endTime = SelectedDate.Date.Add(TimeSpan.Parse(TurnSelectedEndTime)).ToString("HH:mm");


                    // The popup was already closed and marked busy, so this failure reopens it and
                    // clears IsBusy before showing the message.
                    if (TimeSpan.Parse(TurnSelectedEndTime) <= TimeSpan.Parse(TurnSelectedStartTime))
                    {
                        this.IsBusy = false;
                        this.IsBookMultipleSlotsOpen = true;
                        HandleResponseMessage(
                            message: "Turn End time cannot be smaller than Turn start time.",
                            response: null);
                        return;
                    }

                    // The stored slot ID is reused only when the booking being edited already has
                    // exactly two slots. Otherwise the turn slot is sent without an ID.
                    if (teeGroupBooking != null && teeGroupBooking.TeeGroupBookingSlots.Count == 2)
                    {
                        turnSlot.ID = this.TeeGroupBooking2SlotId;
                    }
                    turnSlot.StartTime = currentStartTime;
                    turnSlot.EndTime = endTime;
                    foreach (var item in TeesheetResourcesList)
                    {
                        if (item == SelectedTurnTeeBookingHoleGroup)
                        {
                            turnSlot.HoleGroup = SelectedTurnTeeBookingHoleGroup.ToLower();
                        }
                    }

                    turnSlot.TeeGroupBookingId = TeeGroupBookingId;

                    slots.Add(turnSlot);
                }

            }
            // Only options with a non-null Price are sent, in order from group 1 to group 4. The
            // OnSelectedGroupNPricePlan handlers and the rebuilds above are what set or clear
            // Price.
            var pricings = new List<TeeGroupBookingPricingOption>();

            if (DefaultSelectedTeeGroupBookingPricingOption1.Price != null)
            {
                pricings.Add(DefaultSelectedTeeGroupBookingPricingOption1);
            }
            if (OptionalSelectedTeeGroupBookingPricingOption2.Price != null)
            {
                pricings.Add(OptionalSelectedTeeGroupBookingPricingOption2);
            }
            if (DefaultSelectedTeeGroupBookingPricingOption3.Price != null)
            {
                pricings.Add(DefaultSelectedTeeGroupBookingPricingOption3);
            }
            if (OptionalSelectedTeeGroupBookingPricingOption4.Price != null)
            {
                pricings.Add(OptionalSelectedTeeGroupBookingPricingOption4);
            }

            // TeeDate is sent as "yyyy-MM-dd", and the slot times are the "HH:mm" strings built
            // above. CurrentPinLockAdminUserId becomes null when no pin-lock user is set or when
            // that user's Id is not a valid long.
            var bookingData = new TeeGroupBookingRequestBody
            {
                Id = TeeGroupBookingId,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                Players = this.NumberOfGolflers,
                TeeDate = this.SelectedDate.ToString("yyyy-MM-dd"),
                Description = Dnote,
                Note = Note,
                TeeGroupBookingSlots = slots,
                TeeGroupBookingPricingOptions = pricings,
                Holes = NoOfHolesSelected,
                CustomerId = CustomerId,
               
                CurrentPinLockAdminUserId = ApplicationData.Instance.CurrentPinLockUser == null ? null : (long.TryParse(ApplicationData.Instance.CurrentPinLockUser.Id, out long currentPinLockAdminUserId)) ? currentPinLockAdminUserId : (long?)null,
                TerminalId = ApplicationData.Instance.CurrentTerminal.Id,
                CurrentUserId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id)
            };

            // At this point each slot's HoleGroup holds a display name. It is replaced, in
            // lowercase, by the key of the TeeSheetResource entry whose value matches without
            // regard to case. When the lookup yields no key, the ?? keeps the name already on the
            // slot.
            foreach (var slot in bookingData.TeeGroupBookingSlots)
            {
                slot.HoleGroup = ApplicationData.Instance.TeeSheetResource
                    .Where(x => x.Value.ToLower() == slot.HoleGroup.ToLower())
                    .FirstOrDefault().Key?.ToLower() ?? slot.HoleGroup;
            }

            // Both paths use the same request body. IsTeeGroupBookingPopupForEdit alone decides
            // whether the existing booking is updated or a new one is created.
            if (IsTeeGroupBookingPopupForEdit)
            {
                EditMultipleSlots(bookingData);
            }
            else
            {
                BookMultipleSlots(bookingData);
            }
        }

        /// <summary>
        /// Splits total into consecutive batches no larger than batchSize, with the last batch
        /// holding the remainder. For example, total 10 with batchSize 4 gives 4, 4, 2. The
        /// sequence is lazy, so it is recomputed each time it is enumerated.
        /// </summary>
        private IEnumerable<int> BatchInteger(int total, int batchSize)

        {
            // When one batch is enough, total is yielded unchanged, even when it is 0, so the
            // caller still gets exactly one batch.
            if (batchSize >= total)
            {
                yield return total;
                yield break;
            }
            // For example, total 10 with batchSize 4 gives rest 2 and divided 2, and divided is
            // raised to 3 just below.
            int rest = total % batchSize;
            int divided = total / batchSize;
            if (rest > 0)//处理有无余数的情况
            {
                divided = divided + 1;

            }

            for (int i = 0; i < divided; i++)//分配数据
            {
                if (rest > 0 && i == divided - 1)//有余数的情况下并且是最后一次的时候
                {
                    yield return rest;
                }
                else
                {

                    yield return batchSize;
                }
            }
        }

        /// <summary>
        /// Occurs when text changed
        /// </summary>
        public void OnTextChanged()
        {
            //Start TIme
            var initialStartTime = SelectedStartTime;

            //GetMaxNumber
            var number = Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber);

            // The end time is the start plus one TeeTimeInterval per batch. For example, 10
            // golfers with MaxNumber 4 and an 8-minute interval give batches 4, 4, 2, so a 07:00
            // start ends at 07:24. TeeTimeInterval.Interval must have a value.
            var list = BatchInteger(NumberOfGolflers, number);
            foreach (var item in list)
            {
                // Only the number of batches affects the result. The batch sizes are just written
                // to the console.
                Console.WriteLine(item);
                initialStartTime = initialStartTime.Add(new TimeSpan(0, this.TeeTimeInterval.Interval.Value, 0));
            }


            //set
            SelectedEndTime = initialStartTime;


            // The turn end time is worked out the same way from the turn start, but only once a
            // turn start has been chosen. It is stored in TimeSpan's default string form, such as
            // "08:24:00", which BookMultipleSlotsHandler parses back with TimeSpan.Parse.
            if (TurnSelectedStartTime != null)
            {
                var Startinitialstarttime = TimeSpan.Parse(TurnSelectedStartTime).ToString();
                var Startnumber = Convert.ToInt32(ApplicationData.Instance.TeeSheetSettings.MaxNumber);
                var turnEndTime = TimeSpan.Parse(Startinitialstarttime);
                var turnBatches = BatchInteger(NumberOfGolflers, Startnumber);
                // Enumerating list again re-runs BatchInteger with the same arguments, so the turn
                // gets the same number of intervals as the opening slot.
                foreach (var item in list)
                {
                    Console.WriteLine(item);
                    turnEndTime = turnEndTime.Add(new TimeSpan(0, this.TeeTimeInterval.Interval.Value, 0));
                }
                TurnSelectedEndTime = turnEndTime.ToString();

            }
        }

        /// <summary>
        /// Occurs when is selected group1 price plan
        /// </summary>
        /// <param name="pricePlan"></param>
        public void OnSelectedGroup1PricePlan(object pricePlan)
        {
            // The pricePlan argument is not read; the bound SelectGroup1PricePlan decides. A real
            // plan copies its Price onto the group 1 option. A null plan or the first dropdown
            // entry clears the price, which keeps the option out of the booking's pricing list.
            if (SelectGroup1PricePlan != null && SelectGroup1PricePlan != CommanGroupPricePlanListToBindAllDropDown.FirstOrDefault())
            {
                DefaultSelectedTeeGroupBookingPricingOption1.Price = SelectGroup1PricePlan.Price;
            }
            else
            {
                DefaultSelectedTeeGroupBookingPricingOption1.Price = null;
            }
        }

        /// <summary>
        /// Occurs when is selected group2 price plan
        /// </summary>
        /// <param name="pricePlan"></param>
        public void OnSelectedGroup2PricePlan(object pricePlan)
        {
            // Group 2 follows the same rule, using SelectGroup2PricePlan and the group 2 option.
            if (SelectGroup2PricePlan != null && SelectGroup2PricePlan != CommanGroupPricePlanListToBindAllDropDown.FirstOrDefault())
            {
                OptionalSelectedTeeGroupBookingPricingOption2.Price = SelectGroup2PricePlan.Price;
            }
            else
            {
                OptionalSelectedTeeGroupBookingPricingOption2.Price = null;
            }
        }


        /// <summary>
        /// Occurs when is selected group3 price plan
        /// </summary>
        /// <param name="pricePlan"></param>
        public void OnSelectedGroup3PricePlan(object pricePlan)
        {
            // Group 3 follows the same rule, using SelectGroup3PricePlan and the group 3 option.
            if (SelectGroup3PricePlan != null && SelectGroup3PricePlan != CommanGroupPricePlanListToBindAllDropDown.FirstOrDefault())
            {
                DefaultSelectedTeeGroupBookingPricingOption3.Price = SelectGroup3PricePlan.Price;
            }
            else
            {
                DefaultSelectedTeeGroupBookingPricingOption3.Price = null;
            }
        }

        /// <summary>
        /// Occurs when is selected group4 price plan
        /// </summary>
        /// <param name="pricePlan"></param>
        public void OnSelectedGroup4PricePlan(object pricePlan)
        {
            // Group 4 follows the same rule, using SelectGroup4PricePlan and the group 4 option.
            if (SelectGroup4PricePlan != null && SelectGroup4PricePlan != CommanGroupPricePlanListToBindAllDropDown.FirstOrDefault())
            {
                OptionalSelectedTeeGroupBookingPricingOption4.Price = SelectGroup4PricePlan.Price;
            }
            else
            {
                OptionalSelectedTeeGroupBookingPricingOption4.Price = null;
            }
        }

        #endregion
        /// <summary>
        /// This async void wrapper lets an event or command start the lookup without awaiting it.
        /// It only forwards its arguments to TeeGroupReservationPricePlans.
        /// </summary>
        public async void GetGroupReservationPircePlans(ObservableCollection<PriceInfo> teeGroupBookingCheckinsprice, int? hole, TimeSpan startTime, TimeSpan endTime, DateTime date, TeeGroupBookingPricingOption groupPriceSelected, long? rackRateId)
        {
            await TeeGroupReservationPricePlans(teeGroupBookingCheckinsprice, hole, startTime, endTime, date, groupPriceSelected, rackRateId);
        }
        public async Task TeeGroupReservationPricePlans(ObservableCollection<PriceInfo> teeGroupBookingCheckinsprice, int? hole, TimeSpan startTime, TimeSpan endTime, DateTime date, TeeGroupBookingPricingOption groupPriceSelected, long? rackRateId)
        {
            int courseId = ApplicationData.Instance.SelectedCourse.ID;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Seconds are dropped because only the hours and minutes of each TimeSpan are used. A
            // start of 07:30:45 is sent as 07:30:00 on the given date, in "yyyy-MM-dd HH:mm:ss"
            // form.
            DateTime startDateTime = new DateTime(date.Year, date.Month, date.Day, startTime.Hours, startTime.Minutes, 0);
            DateTime endDateTime = new DateTime(date.Year, date.Month, date.Day, endTime.Hours, endTime.Minutes, 0);
            string reservedTime = startDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            string endTimeString = endDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            DateTime dt1 = DateTime.Parse(reservedTime, System.Globalization.CultureInfo.InvariantCulture);
            DateTime dt2 = DateTime.Parse(endTimeString, System.Globalization.CultureInfo.InvariantCulture);

            // Each call creates its own client and GET request. For a GET, RestSharp sends the
            // added parameters in the query string, and the headers carry the API key, POS version
            // and user token from RestConfig.
            var client = new RestSharp.RestClient(RestConfig.EndPoint);
            var request = new RestSharp.RestRequest(RestConfig.TeeGroupBookingPrice, Method.GET);
            request.AddParameter("courseId", courseId);
            request.AddParameter("reservedTime", reservedTime);
            request.AddParameter("endTime", endTimeString);
            request.AddParameter("hole", hole);
            request.AddParameter("rackRateId", rackRateId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");

            CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
            IRestResponse response = await client.ExecuteTaskAsync(request, cancelTokenSource.Token);

            // The body is deserialized without checking the HTTP status. Nothing further happens
            // unless the parsed body has a Record.
            var cancelRequestCheinsResponse = JsonConvert.DeserializeObject<GetTeeBookingPriceresponse>(response.Content);

            if (cancelRequestCheinsResponse?.Record != null)
            {
                try
                {
                    // Status 0 shows the server's message in an alert with duration 2000. Status 1
                    // processes the returned plans, and any other status does nothing.
                    if (cancelRequestCheinsResponse.Status == 0)
                    {
                        AlertManager.ShowAlert(cancelRequestCheinsResponse.Message, duration: 2000);
                    }
                    else if (cancelRequestCheinsResponse.Status == 1)
                    {
                        // Each label gets the ride or walk mode and a trailing "$". For example, a
                        // plan named "Member" with IsCart true becomes "Member - Ride - $".
                        cancelRequestCheinsResponse.Record.ForEach(item => item.ClassName = item.ClassName + " - " + (item.IsCart ? "Ride" : "Walk") + " - $");

                        // The plans are ordered by DisplaySequence, then by Price. Distinct relies
                        // on PriceInfo's own Equals and GetHashCode, so without overrides it
                        // removes only repeated references.
                        List<PriceInfo> bookingPriceList = cancelRequestCheinsResponse.Record
                            .OrderBy(r => r.DisplaySequence)
                            .ThenBy(r => r.Price)
                            .Distinct()
                            .ToList();

                        teeGroupBookingCheckinsprice = new ObservableCollection<PriceInfo>(bookingPriceList);
                        // The sorted plans are published through Group2PricePlan as a new
                        // collection.
                        Group2PricePlan = new System.Collections.ObjectModel.ObservableCollection<PriceInfo>(bookingPriceList);

                        if (groupPriceSelected != null)
                        {
                            // When a pricing option was passed in, the flow continues into
                            // QuickPayTeeGroupReservationToPOSOrder with that option.
                            QuickPayTeeGroupReservationToPOSOrder(groupPriceSelected);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions raised while processing the response are logged and shown in full
                    // in a message box. The request and the deserialization above run outside this
                    // try.
                    ApplicationLogger.Error(ex);
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        #endregion
    }
}

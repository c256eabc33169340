/*
 * Handles group tee bookings for the tee sheet view model. It sends a group check-in, books or
 * edits several slots through POSDataAccess callbacks, and merges the returned booking into the
 * shared day cache in ApplicationData.Instance.TeeBookingsOnDateResponse. Each request method
 * checks the HTTP result in its callback, deserializes the JSON body with Newtonsoft, treats
 * Status 1 as success and moves UI work onto the application dispatcher. On success, the book and
 * edit paths call AddUpdateTeeGroupBooking. It inserts a new booking or patches a cached one
 * through ReplaceTeeGroupBooking and ReplaceTeeGroupBookingSlot, then rebuilds counts,
 * appointments and filtered lists. The properties hold the selected multi-booking row and four
 * pricing options for binding.
 */
#region Namespaces

using ResponseStatus = RestSharp.ResponseStatus;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Documents;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using static POSApp.Common.Enums;
using Color = System.Windows.Media.Color;

#endregion Namespaces

using HttpStatusCode = System.Net.HttpStatusCode;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Sends the check-in list and reads the reply. An OK reply with Status 1 shows the server
        /// message, prints starters and opens the returned transaction in the browser. Any other
        /// Status shows the server message, and a non-OK HTTP reply shows the response's error
        /// text.
        /// </summary>
        private void CallLightSpeedTeeGroupBookingCheckinAPI(TeeGroupBookingCheckinlist teeGroupBookingCheckinlist)
        {
            // The busy flag spans the whole round trip. Both callback branches clear it after only
            // queuing their UI work, so it can be false before the alert appears.
            IsBusy = true;
            POSDataAccess.LightSpeedTeeGroupBookingCheckin(teeGroupBookingCheckinlist,
            (x) =>
            {
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    CreateOrderResponseBody responseBody = JsonConvert.DeserializeObject<CreateOrderResponseBody>(x.Content);
                    if (responseBody.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            AlertManager.ShowAlert(responseBody.Message);
                            var sales = responseBody.Record;
                            if (sales != null)
                            {
                                var lsEntity = sales.LSEntity;
                                // Printing and opening the transaction happen only when the record
                                // and its entity are both present; otherwise only the alert is
                                // shown.
                                if (lsEntity != null)
                                {
                                    // The starters are printed before the browser is launched.
                                    PrintReciept printReciept = new PrintReciept(sales);
                                    printReciept.PrintTeeGroupBookingCheckinStarters();
                                    // The transaction page is opened with the entity's ID appended
                                    // as the query value.
                                    Process.Start("https://us.lightspeedapp.com/register.php?form_name=load_transaction&transaction_id=" + lsEntity.LSEntityId);
                                }
                            }
                        }));
                    }
                    else
                    {
                        // A Status other than 1 shows the server's message directly from the
                        // callback, without going through the dispatcher.
                        MessageBox.Show(responseBody.Message);
                    }
                    IsBusy = false;
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        RadWindow.Alert(x.ErrorMessage);
                    }));
                    IsBusy = false;
                }
            });
        }
        #region Properties
        public MultiBookingPlayers SelectedMultiBookingPlayers
        {
            get { return _SelectedMultiBookingPlayers; }
            set
            {
                _SelectedMultiBookingPlayers = value;
                RaisePropertyChanged("SelectedMultiBookingPlayers");
                if (value != null)
                {
                    SetMultiCheckinFooterTotals();
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() => {
                        this.SelectedMultiBookingPlayers = null;
                        this.RaisePropertyChanged("SelectedMultiBookingPlayers");
                    }));
                }                    
            }
        }
        /// <summary>
        /// A plain bindable holder. This property and the three pricing option properties below it
        /// store the value and raise a change notification under their own name, with no checks.
        /// </summary>
        public TeeGroupBookingPricingOption DefaultSelectedTeeGroupBookingPricingOption1
        {
            get { return defaultSelectedTeeGroupBookingPricingOption1; }
            set
            {
                defaultSelectedTeeGroupBookingPricingOption1 = value;
                this.RaisePropertyChanged("DefaultSelectedTeeGroupBookingPricingOption1");
            }
        }
        public TeeGroupBookingPricingOption OptionalSelectedTeeGroupBookingPricingOption2
        {
            get { return optionalSelectedTeeGroupBookingPricingOption2; }
            set
            {
                optionalSelectedTeeGroupBookingPricingOption2 = value;
                this.RaisePropertyChanged("OptionalSelectedTeeGroupBookingPricingOption2");
            }
        }
        public TeeGroupBookingPricingOption DefaultSelectedTeeGroupBookingPricingOption3
        {
            get { return defaultSelectedTeeGroupBookingPricingOption3; }
            set
            {
                defaultSelectedTeeGroupBookingPricingOption3 = value;
                this.RaisePropertyChanged("DefaultSelectedTeeGroupBookingPricingOption3");
            }
        }
        public TeeGroupBookingPricingOption OptionalSelectedTeeGroupBookingPricingOption4
        {
            get { return optionalSelectedTeeGroupBookingPricingOption4; }
            set
            {
                optionalSelectedTeeGroupBookingPricingOption4 = value;
                this.RaisePropertyChanged("OptionalSelectedTeeGroupBookingPricingOption4");
            }
        }
        #endregion Properties
        #region Edit Multiple Slots
        /// <summary>
        /// Sends an edit of a group booking. Its reply handling matches BookMultipleSlots and
        /// differs only in the service call and the success text.
        /// </summary>
        private void EditMultipleSlots(TeeGroupBookingRequestBody teeGroupBookingRequestBody)
        {
            POSDataAccess.EditTeeGroupBooking(teeGroupBookingRequestBody, (x) =>
            {
                // Busy is cleared before any branch runs, so every outcome, logout included, ends
                // the busy state.
                IsBusy = false;
                // A 401 logs the user out and skips all parsing. Any other incomplete response or
                // non-OK code falls through to the generic message.
                if (x.StatusCode == HttpStatusCode.Unauthorized) LogoutonUnAuthorizedAccess();
                else
                {
                    if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                    {
                        TeeGroupBookingResponseBody response = JsonConvert.DeserializeObject<TeeGroupBookingResponseBody>(x.Content);
                        if (response.Status == 1)
                        {
                            // The cache merge and the clearing of the three slot selections run on
                            // the UI thread, because the cached collections feed the displayed
                            // schedule.
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                AddUpdateTeeGroupBooking(response.Record);
                                SelectedSlot = null;
                                SelectedSlotBack = null;
                                SelectedSlotMiddle = null;
                                AlertManager.ShowAlert("Multiple slots edited successfully.");
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                RadWindow.Alert(response.Message);
                            }));
                        }
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }));
                    }
                }
            });
        }
        #endregion Edit Multiple Slots
        /// <summary>
        /// Creates a new group booking. On Status 1 the returned booking and its slots are merged
        /// into the day cache and the slot selections are cleared.
        /// </summary>
        private void BookMultipleSlots(TeeGroupBookingRequestBody teeGroupBookingRequestBody)
        {
            POSDataAccess.AddTeeGroupBooking(teeGroupBookingRequestBody, (x) =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized) LogoutonUnAuthorizedAccess();
                else
                {
                    if (x.ResponseStatus == ResponseStatus.Completed && x.StatusCode == HttpStatusCode.OK)
                    {
                        TeeGroupBookingResponseBody response = JsonConvert.DeserializeObject<TeeGroupBookingResponseBody>(x.Content);
                        if (response.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                AddUpdateTeeGroupBooking(response.Record);
                                SelectedSlot = null;
                                SelectedSlotBack = null;
                                SelectedSlotMiddle = null;
                                AlertManager.ShowAlert("Multiple slots booked successfully.");
                            }));
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                RadWindow.Alert(response.Message);
                            }));
                        }
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            MessageBox.Show("Something went wrong");
                        }));
                    }
                }
            });
        }
        /// <summary>
        /// Merges a server booking into the cached day. Example: a returned booking with ID 7 that
        /// is not in the cache is appended along with all its slots. If ID 7 is cached with Holes 9
        /// and comes back with Holes 18, the slot loop runs first, then the in-place replacement.
        /// </summary>
        public void AddUpdateTeeGroupBooking(TeeGroupBookingResponseRecord teeGroupBookingResponseRecord)
        {
            // With no day record loaded there is nothing to merge, but the views are still
            // refreshed below.
            if (ApplicationData.Instance.TeeBookingsOnDateResponse != null && ApplicationData.Instance.TeeBookingsOnDateResponse.Record != null)
            {
                // True when no cached booking shares the ID, meaning the booking is new.
                bool isTeeGroupBookingAdded = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Where(x => x.ID == teeGroupBookingResponseRecord.TeeGroupBooking.ID).Count() == 0;
                // Inside the else branch the booking is known to be cached, so this is true only
                // when its Holes value differs from the returned one, since a match needs both ID
                // and Holes.
                bool isTeeGroupBookingConvertedToAfternoon = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Where(x => x.ID == teeGroupBookingResponseRecord.TeeGroupBooking.ID && x.Holes == teeGroupBookingResponseRecord.TeeGroupBooking.Holes).Count() == 0;
                if (isTeeGroupBookingAdded)
                {
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Add(teeGroupBookingResponseRecord.TeeGroupBooking);
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.AddRange(teeGroupBookingResponseRecord.TeeGroupBookingSlots);
                }
                else
                {
                    if (isTeeGroupBookingConvertedToAfternoon)
                    {
                        foreach (var item in teeGroupBookingResponseRecord.TeeGroupBookingSlots)
                        {
                            // For an 18-hole returned slot, a cached slot with the same ID whose
                            // booking still reads 9 holes is removed. The returned slot is
                            // appended whether or not anything was removed.
                            if (item.TeeGroupBooking.Holes == 18)
                            {
                                var teeGroupBookingSlotToRemove = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.Where(x => x.ID == item.ID && x.TeeGroupBooking.Holes == 9).FirstOrDefault();
                                if (teeGroupBookingSlotToRemove != null)
                                {
                                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.Remove(teeGroupBookingSlotToRemove);
                                }
                                ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.Add(item);
                            }
                            else
                            {
                                // For a slot that is not 18 holes, drop one other cached slot of
                                // the same booking whose ID is not among the returned slots.
                                var teeGroupBookingSlotToRemove = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.Where(x => x.TeeGroupBooking.ID == item.TeeGroupBooking.ID).Where(x => !teeGroupBookingResponseRecord.TeeGroupBookingSlots.Any(y => y.ID == x.ID)).FirstOrDefault();
                                ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.Remove(teeGroupBookingSlotToRemove);
                            }
                        }
                    }
                    // Runs for every cached booking, whether or not the hole count changed, and
                    // swaps in the returned booking and slot objects at their list positions.
                    ReplaceTeeGroupBooking(teeGroupBookingResponseRecord.TeeGroupBooking);
                    ReplaceTeeGroupBookingSlot(teeGroupBookingResponseRecord.TeeGroupBookingSlots);
                }
            }
            // Queued on the dispatcher so the refresh runs after the cache update. Callers already
            // on the UI thread get it at the next dispatcher turn.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                ShowTeeBookingStatusCounts();
                PrepareAppointments();
                ShowTeeBookingsByFiltering();
            }));
        }
        /// <summary>
        /// Swaps the cached booking that has the same ID in place, keeping its list position. The
        /// lookup uses the first match only.
        /// </summary>
        private void ReplaceTeeGroupBooking(TeeGroupBooking teeGroupBooking)
        {
            var teeGroupBookingToReplace = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.Where((intededTeeGroupBooking) => intededTeeGroupBooking.ID == teeGroupBooking.ID).FirstOrDefault();
            int teeGroupBookingIndex = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings.IndexOf(teeGroupBookingToReplace);
            // A negative index means no cached booking matched, and the method leaves the list
            // unchanged rather than adding one.
            if (teeGroupBookingIndex < 0)
            {
                return;
            }
            ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookings[teeGroupBookingIndex] = teeGroupBooking;
        }
        /// <summary>
        /// Each returned slot replaces the first cached slot with the same ID, in place. Slots with
        /// no cached match are skipped, so new slots must already have been added, as
        /// AddUpdateTeeGroupBooking does before calling this.
        /// </summary>
        private void ReplaceTeeGroupBookingSlot(List<TeeGroupBookingSlot> teeGroupBookingSlots)
        {
            foreach (var teeGroupBookingSlot in teeGroupBookingSlots)
            {
                var teeGroupBookingSlotToReplace = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.Where((intededGroupBookingSlot) => intededGroupBookingSlot.ID == teeGroupBookingSlot.ID).FirstOrDefault();
                int teeGroupBookingSlotIndex = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots.IndexOf(teeGroupBookingSlotToReplace);
                if (teeGroupBookingSlotIndex >= 0)
                {
                    ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots[teeGroupBookingSlotIndex] = teeGroupBookingSlot;
                }
            }
        }
    }
}

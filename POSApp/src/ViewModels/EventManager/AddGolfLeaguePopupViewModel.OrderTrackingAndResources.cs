/*
 * Handles the order-tracking and tee-sheet-resource parts of the golf league popup, and declares
 * two small data classes. Turning order tracking on fetches the event's paid orders and their
 * total. It also builds a terminal location list by merging every club location with the locations
 * already linked to the event. Checking or unchecking a location posts an add or delete request,
 * and a successful add reloads the list. Tee-sheet settings fill two parallel resource lists, each
 * allowing one selected key per course. Server callbacks apply collection changes through
 * Dispatcher.BeginInvoke so bound collections are updated on the UI thread.
 */
using System;
using System.Net;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Extensions;
using POSApp.Data.DataModels.EventManager;
using RestSharp;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using POSApp.DialogWindows;
using Newtonsoft.Json;
using POSApp.Common;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels;

namespace POSApp.ViewModels.EventManager
{
    public partial class AddGolfLeaguePopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Written from the response Totals in LoadEventOrderTracking; change notification is
        /// raised on every set, even when the value is unchanged.
        /// </summary>
        public decimal TotalEventTrackingAmount
        {
            get => totalEventTrackingAmount;
            set
            {
                totalEventTrackingAmount = value;
                RaisePropertyChanged(nameof(TotalEventTrackingAmount));
            }
        }
        /// <summary>
        /// Every set to true, including setting true again, starts both server loads. Setting false
        /// only stores the flag and leaves the loaded lists in place.
        /// </summary>
        public bool IsOrderTrackingSelected
        {
            get { return isOrderTrackingSelected; }
            set
            {
                isOrderTrackingSelected = value;

                // The two requests are independent and asynchronous, so their callbacks can
                // complete in either order.
                if (isOrderTrackingSelected)
                {
                    LoadEventOrderTracking();
                    PopulateTerminalLocations();
                }

                RaisePropertyChanged(nameof(IsOrderTrackingSelected));
            }
        }

        /// <summary>
        /// Replaced as a whole rather than cleared, so bindings pick up the new list through the
        /// property change.
        /// </summary>
        public ObservableCollection<EventTrackingOrderData> OrderTrackingList
        {
            get { return orderTrackingList; }
            set
            {
                orderTrackingList = value;
                RaisePropertyChanged(nameof(OrderTrackingList));
            }
        }

        /// <summary>
        /// Merged list of every club terminal location, each flagged IsSelected when the event
        /// already has a saved link for it; filled by GetEventTrackingTerminalLocationList.
        /// </summary>
        public ObservableCollection<EventTrackingTerminalLocation> TerminalLocations
        {
            get { return GetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// The event's saved terminal location links exactly as the server returned them.
        /// </summary>
        public ObservableCollection<EventTrackingTerminalLocation> EventTrackingTerminalLocationList
        {
            get { return GetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Copy of the saved links, all marked selected.
        /// </summary>
        public ObservableCollection<EventTrackingTerminalLocation> SelectedTerminalLocations
        {
            get { return GetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>(); }
            set { SetPropertyValue(value); }
        }
        public ICommand LoadEventOrderTrackingCommand { get; set; }
        public ICommand CheckedEventTrackingSelectionCommand { get; set; }
        public ICommand OpenEventTrackingOrderReceiptCommand { get; set; }
        /// <summary>
        /// Requests the orders for the selected club and event. A 401 logs the user out, a 200 is
        /// deserialized and applied on the UI thread, and any other status passes the error message
        /// to HandleResponseMessage.
        /// </summary>
        private void LoadEventOrderTracking()
        {
            POSDataAccess.TrackOrdersWithEventId(ApplicationData.Instance.SelectedCourse.Club.ClubId, Eventobj.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        EventTrackingOrderResponseBody resp = JsonConvert.DeserializeObject<EventTrackingOrderResponseBody>(xx.Content);
                        if (resp.Record != null)
                        {
                            // Converts each PaidAt to local time; a missing PaidAt is replaced by
                            // the current UTC time before conversion.
                            resp.Record.ForEach(e => { e.PaidAt = TimeZone.CurrentTimeZone.ToLocalTime(e.PaidAt ?? DateTime.UtcNow); });
                            OrderTrackingList = new ObservableCollection<EventTrackingOrderData>(resp.Record);
                            // An empty string form of Totals gives 0.00; otherwise
                            // Convert.ToDecimal parses it, so a total of 125.5 yields 125.5M.
                            TotalEventTrackingAmount = Convert.ToString(resp.Totals) != "" ? Convert.ToDecimal(resp.Totals) : 0.00M;
                        }
                        else
                        {
                            OrderTrackingList = new ObservableCollection<EventTrackingOrderData>();
                        }
                    }));
                }
                else
                {
                    HandleResponseMessage(xx.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// Empties TerminalLocations straight away, then fetches the club's locations. Only a 200
        /// with a non-null Record and location list goes on to
        /// GetEventTrackingTerminalLocationList; any other outcome leaves the list empty.
        /// </summary>
        private void PopulateTerminalLocations()
        {
            // Emptied before the request so that the reload after an add rebuilds the list instead
            // of appending duplicates.
            TerminalLocations = new ObservableCollection<EventTrackingTerminalLocation>();
            var sessionHandler = new SessionHandler<long>(ApplicationData.Instance.SelectedCourse.Club.ClubId);
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    TerminalResponseBody terminalResponse = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);
                    if (terminalResponse.Record != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            List<TerminalLocation> terminalLocations = terminalResponse.Record.TerminalLocations == null ? null
                                : new List<TerminalLocation>(terminalResponse.Record.TerminalLocations);
                            if (terminalLocations != null)
                            {
                                GetEventTrackingTerminalLocationList(terminalLocations);
                            }
                        }));
                    }
                }
            });
        }
        /// <summary>
        /// Fetches the event's saved links, then builds one new item per club location. A location
        /// whose Id matches a link's TerminalLocationId takes that link's Id and is selected. For
        /// example, club locations 1, 2 and 3 with one link for 2 give three items, and only item 2
        /// is selected.
        /// </summary>
        private void GetEventTrackingTerminalLocationList(List<TerminalLocation> terminalLocationsList)
        {
            long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Busy is shown while the request runs and is cleared as soon as the callback arrives,
            // whatever the status.
            IsBusy = true;
            POSDataAccess.GetEventTrackingTerminalLocation(clubId, Eventobj.ID, (x) =>
            {
                IsBusy = false;

                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    EventTrackingResponseBody response = JsonConvert.DeserializeObject<EventTrackingResponseBody>(x.Content);
                    // Only Status 1 with a Record goes on; otherwise nothing is added and
                    // TerminalLocations stays empty.
                    if (response.Status == 1 && response.Record != null)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (response.Record.EventTrackingTerminalLocations != null)
                            {
                                EventTrackingTerminalLocationList = new ObservableCollection<EventTrackingTerminalLocation>(response.Record.EventTrackingTerminalLocations.ToList<EventTrackingTerminalLocation>());


                                foreach (var terminalData in terminalLocationsList)
                                {
                                    var eventTrackingTerminalLocation = EventTrackingTerminalLocationList.Where
                                        (a => a.TerminalLocationId == terminalData.Id).FirstOrDefault();

                                    var addEventTrackingTerminalLocation = new EventTrackingTerminalLocation();
                                    // These casts require ClubId and Id to have values; a null
                                    // throws InvalidOperationException.
                                    addEventTrackingTerminalLocation.ClubId = (long)terminalData.ClubId;
                                    addEventTrackingTerminalLocation.EventId = eventobj.ID;
                                    addEventTrackingTerminalLocation.TerminalLocation = terminalData;
                                    addEventTrackingTerminalLocation.TerminalLocationId = (long)terminalData.Id;

                                    // When several links share a TerminalLocationId,
                                    // FirstOrDefault takes the first one.
                                    if (eventTrackingTerminalLocation != null)
                                    {
                                        // Carrying over the saved Id lets a later uncheck delete
                                        // the right server row.
                                        addEventTrackingTerminalLocation.Id = eventTrackingTerminalLocation.Id;
                                        addEventTrackingTerminalLocation.IsSelected = true;
                                    }
                                    else
                                    {
                                        addEventTrackingTerminalLocation.IsSelected = false;
                                    }

                                    TerminalLocations.Add(addEventTrackingTerminalLocation);
                                }

                                // Every returned link is a saved one, so all are flagged selected
                                // before being copied into SelectedTerminalLocations.
                                EventTrackingTerminalLocationList.ForEach(a =>
                                {
                                    a.IsSelected = true;
                                });

                                SelectedTerminalLocations = new ObservableCollection<EventTrackingTerminalLocation>(EventTrackingTerminalLocationList);
                                IsBusy = false;
                            }
                        }));
                    }
                    else
                    {
                        IsBusy = false;
                    }
                }
                else
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Acts on the item's current IsSelected value: true sends an add request for the link,
        /// false deletes it by Id.
        /// </summary>
        private void CheckedEventTrackingSelection(EventTrackingTerminalLocation eventTrackingTerminalLocationData)
        {
            if (eventTrackingTerminalLocationData.IsSelected)
            {
                OnAddEventTrackingTerminalLocation(eventTrackingTerminalLocationData);
            }
            else
            {
                OnRemoveEventTrackingTerminalLocation(eventTrackingTerminalLocationData);
            }
        }

        /// <summary>
        /// Posts the item to the server. A Status 1 reply shows its message and queues a full
        /// reload on the dispatcher; other statuses inside a 200 show nothing. Any non-200, non-401
        /// status shows a generic message box.
        /// </summary>
        private void OnAddEventTrackingTerminalLocation(EventTrackingTerminalLocation eventTrackingTerminalLocationData)
        {
            IsBusy = true;
            POSDataAccess.AddEventTrackingTerminalLocation(eventTrackingTerminalLocationData, (xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventTrackingResponseBody resp = JsonConvert.DeserializeObject<EventTrackingResponseBody>(xx.Content);
                    if (resp.Status == 1)
                    {
                        AlertManager.ShowAlert(resp.Message);
                        // The list is reloaded so the new row carries its saved Id.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(PopulateTerminalLocations));
                    }
                }
                else
                {
                    _ = System.Windows.MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Deletes the link by the item's Id and shows the server message on Status 1. The list is
        /// not reloaded, so the item stays in TerminalLocations with IsSelected false, and failures
        /// other than 401 show nothing.
        /// </summary>
        private void OnRemoveEventTrackingTerminalLocation(EventTrackingTerminalLocation eventTrackingTerminalLocationData)
        {
            POSDataAccess.DeleteEventTrackingTerminalLocation(eventTrackingTerminalLocationData.Id, (x) =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    EventTrackingResponseBody resp = JsonConvert.DeserializeObject<EventTrackingResponseBody>(x.Content);
                    if (resp.Status == 1)
                    {
                        AlertManager.ShowAlert(resp.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Works only when ShowReceipts is Visible. An OrderId above zero opens a modal receipt
        /// owned by addgolfleaguepopview, which blocks until it is closed; zero or a negative value
        /// shows a message instead.
        /// </summary>
        private void OpenEventTrackingOrderReceiptDetails(EventTrackingOrderData eventTrackingOrderData)
        {
            if (ApplicationData.Instance.ShowReceipts == System.Windows.Visibility.Visible)
            {
                if (eventTrackingOrderData.OrderId > 0)
                {
                    ReceiptPopupView receiptInvoice = new ReceiptPopupView(eventTrackingOrderData.OrderId, EventAggregator)
                    { Owner = addgolfleaguepopview };
                    _ = receiptInvoice.ShowDialog();
                }
                else
                {
                    _ = System.Windows.MessageBox.Show("This Order does not associate Ledger.");
                }
            }
        }

        /// <summary>
        /// Loads club-level and course-level tee-sheet resource settings, keeps the whole response
        /// for OpenManageGolfLeagueResources, and rebuilds both resource lists. A status other than
        /// 200 or 401 reports the error and re-enables saving.
        /// </summary>
        public void GetTeeSheetRecourseSettings()
        {
            POSDataAccess.GetTeeSheetRecourseSettings(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var body = JsonConvert.DeserializeObject<TeeSheetCourseResourceResponce>(xx.Content);
                        // Kept for the manage-resources popup; until this callback runs, the field
                        // holds whatever it held before.
                        teeSheetCourseResourceResponce = body;

                        var clubSettings = body.Record.ClubTeeSheetResourceSettings;  // Get club-level settings

                        List<TeeSheetCourseResourceSettings> courseSettingsList = body.Record.CourseTeeSheetResourceSettings;

                        // Both lists are recreated on every load, so earlier selections are
                        // dropped.
                        FirstInstanceResourceList = new ObservableCollection<ResourceList>();
                        RotateResourceList = new ObservableCollection<ResourceList>();


                        foreach (var courseSettings in courseSettingsList)
                        {
                            // A course setting overrides the club one. When the course setting is
                            // null, both the setting string and the resource entries come from the
                            // club, so a null course setting with club "Front,Back" uses the
                            // club's Front and Back entries.
                            string hole = courseSettings.TeeSheetResourceSetting ?? clubSettings.TeeSheetResourceSetting;
                            var holes = courseSettings.TeeSheetResource;

                            if (courseSettings.TeeSheetResourceSetting == null)
                            {
                                hole = clubSettings.TeeSheetResourceSetting;
                                holes = clubSettings.TeeSheetResource;
                            }

                            if (!string.IsNullOrEmpty(hole))
                            {
                                var selectedKeys = new HashSet<string>();

                                // The setting is matched by substring, but resource keys must
                                // equal "Front", "Middle" or "Back" exactly, case included; any
                                // other key is skipped.
                                if (hole.Contains("Front")) selectedKeys.Add("Front");
                                if (hole.Contains("Middle")) selectedKeys.Add("Middle");
                                if (hole.Contains("Back")) selectedKeys.Add("Back");

                                foreach (var teeSheetResource in holes)
                                {
                                    if (selectedKeys.Contains(teeSheetResource.Key))
                                    {
                                        // Two separate but identical objects are added so that
                                        // selection in the first-instance and rotate lists stays
                                        // independent. The key is lower-cased, and a course
                                        // "North" with value "Holes 1-9" gets the name "North -
                                        // Holes 1-9".
                                        FirstInstanceResourceList.Add(new ResourceList
                                        {
                                            CourseId = courseSettings.CourseId.ToString(),
                                            Key = teeSheetResource.Key.ToLower(),
                                            ResourceName = courseSettings.CourseName + " - " + teeSheetResource.Value,
                                        });

                                        RotateResourceList.Add(new ResourceList
                                        {
                                            CourseId = courseSettings.CourseId.ToString(),
                                            Key = teeSheetResource.Key.ToLower(),
                                            ResourceName = courseSettings.CourseName + " - " + teeSheetResource.Value,
                                        });
                                    }
                                }
                            }
                        }
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    IsSaveEnable = true;
                }
            });
        }

        /// <summary>
        /// Opens a modal popup owned by the main window and passes it the schedule row and the
        /// stored settings response, which is null if settings never loaded.
        /// </summary>
        private void OpenManageGolfLeagueResources(GolfLeagueScheduleData golfLeagueScheduleData)
        {
            ManageGolfLeagueResourcesPopup managePopup = new ManageGolfLeagueResourcesPopup(golfLeagueScheduleData, teeSheetCourseResourceResponce, EventAggregator);
            managePopup.Owner = System.Windows.Application.Current.MainWindow;
            managePopup.ShowDialog();
        }

        /// <summary>
        /// Keeps at most one selected key per course. Checking an item selects it and unselects the
        /// other keys with the same CourseId, and unchecking clears every item of that course. For
        /// example, with front and back on course 5, checking back sets front false and back true.
        /// The flag makes any nested call raised while the loop changes IsSelected return at once.
        /// </summary>
        public void CheckedFirstInstanceSelection(object obj)
        {
            if (isSelectionChangeFirstInstance) return;
            if (!(obj is ResourceList changedItem))
                return;

            try
            {
                isSelectionChangeFirstInstance = true;

                if (changedItem.IsSelected == true)
                {
                    foreach (var resourceItem in FirstInstanceResourceList)
                    {
                        if (resourceItem.CourseId == changedItem.CourseId)
                        {
                            // CourseId is compared as the string it was stored as when the list
                            // was built.
                            resourceItem.IsSelected = resourceItem.Key == changedItem.Key;
                        }
                    }
                }
                else
                {
                    foreach (var resourceItem in FirstInstanceResourceList)
                    {
                        if (resourceItem.CourseId == changedItem.CourseId)
                        {
                            resourceItem.IsSelected = false;
                        }
                    }
                }
            }
            finally
            {
                // The flag is reset in finally, so an exception cannot leave later selections
                // ignored.
                isSelectionChangeFirstInstance = false;
            }
        }

        /// <summary>
        /// Applies the same one-key-per-course rule to RotateResourceList, with its own flag so the
        /// two lists never block each other.
        /// </summary>
        public void CheckedRotateSelection(object obj)
        {
            if (isSelectionChangeRotate) return;

            if (!(obj is ResourceList changedItem))
                return;

            try
            {
                isSelectionChangeRotate = true;

                if (changedItem.IsSelected == true)
                {
                    foreach (var resourceItem in RotateResourceList)
                    {
                        if (resourceItem.CourseId == changedItem.CourseId)
                        {
                            resourceItem.IsSelected = resourceItem.Key == changedItem.Key;
                        }
                    }
                }
                else
                {
                    foreach (var resourceItem in RotateResourceList)
                    {
                        if (resourceItem.CourseId == changedItem.CourseId)
                        {
                            resourceItem.IsSelected = false;
                        }
                    }
                }

            }
            finally
            {
                isSelectionChangeRotate = false;
            }
        }

    }
    /// <summary>
    /// A bindable row of golfer fee data. Each property except Golfer raises change notification
    /// when set; Golfer is a plain auto-property and raises none.
    /// </summary>
    public class GolferDetail : ViewModelBase
    {
        private string feeType;
        private int? noOFGolfers;
        private decimal? price;
        private bool includeCart;
        private decimal? pricePerCart;
        private int? noOFCart;

        public int? Golfer { get; set; }
        public string FeeType
        {
            get { return feeType; }
            set
            {
                feeType = value;
                RaisePropertyChanged(nameof(FeeType));
            }
        }
        public int? NoOFGolfers
        {
            get { return noOFGolfers; }
            set
            {
                noOFGolfers = value;
                RaisePropertyChanged(nameof(NoOFGolfers));
            }
        }
        public decimal? Price
        {
            get { return price; }
            set
            {
                price = value;
                RaisePropertyChanged(nameof(Price));
            }
        }
        public bool IncludeCart
        {
            get { return includeCart; }
            set
            {
                includeCart = value;
                RaisePropertyChanged(nameof(IncludeCart));
            }
        }
        public decimal? PricePerCart
        {
            get { return pricePerCart; }
            set
            {
                pricePerCart = value;
                RaisePropertyChanged(nameof(PricePerCart));
            }
        }
        public int? NoOFCart
        {
            get { return noOFCart; }
            set
            {
                noOFCart = value;
                RaisePropertyChanged(nameof(NoOFCart));
            }
        }
    }
    /// <summary>
    /// Pairs a course id with its hole groups text.
    /// </summary>
    public class GolfLeagueSelectedResource
    {
        public long CourseId { get; set; }
        public string HoleGroups { get; set; }
    }
}

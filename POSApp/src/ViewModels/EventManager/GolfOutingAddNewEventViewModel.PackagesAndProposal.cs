/*
 * Holds the package and proposal logic of the golf outing event view model. It loads a customer's
 * course membership into the matching player entry of the appointment dialog. It saves a schedule
 * row's hole group to the server and updates that row on success. It recomputes which pricing
 * groups and package venues apply when a venue schedule row changes. Both network calls do their
 * parsing and view-model updates inside dispatcher-queued actions. RefreshListOfItems reads
 * PricingType, PackageSchedulePricingGroups, PackageVenuesList and rackLorRackRData, and writes
 * its results into golfOutingPlanVm and the proposal name properties.
 */
namespace POSApp.ViewModels.EventManager
{
    using POSApp.Common;
    using POSApp.Data.DataModels.CRM;
    using POSApp.Data.DataModels.EventManager;
    using POSApp.Data.DataModels.Settings;
    using Microsoft.Practices.ServiceLocation;
    using MvvmValidation;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using PusherClient;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Windows;
    using Telerik.Windows.Controls;
    using POSApp.ViewModels.Settings;
    using POSApp.Data.DataModels;

    public partial class GolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Chooses the resource id sent by UpdateOutingScheduleHoleGroup: the golf design uses
        /// ResourceManagerData.ResourceId, and any other design uses the row's own ResourceId.
        /// </summary>
        private ViewDesignType viewDesignType;
        /// <summary>
        /// Overwritten by RefreshListOfItems with the resource types whose Id equals the venue
        /// row's VenueTypeId.
        /// </summary>
        private List<EventVenueResourcesAndTypes> venuesList;
        /// <summary>
        /// Created with the view model, so RefreshListOfItems can assign its lists and clear
        /// ItemsBorderList without a null check.
        /// </summary>
        private GolfOutingPlanViewModel golfOutingPlanVm = new GolfOutingPlanViewModel();
        /// <summary>
        /// Receives the pricing groups narrowed to the package venues of the selected timeline.
        /// </summary>
        private List<PackageSchedulePricingGroup> packageSchedulePricingGroupsTimelines;
        /// <summary>
        /// Supplies timelines with their package venues; while it or its Timelines is null,
        /// RefreshListOfItems skips the timeline narrowing.
        /// </summary>
        private RackLorRackRData rackLorRackRData;

        public ResourceManagerData ResourceManagerData { get; set; }
        /// <summary>
        /// Compared with the exact string "Package" to decide whether pricing groups go to
        /// PackagePriceGroupsList or to PricingGroupsList.
        /// </summary>
        public string PricingType { get; set; }
        public List<PackageSchedulePricingGroup> PackageSchedulePricingGroups { get; set; }
        public List<Data.DataModels.Settings.EventVenue> PackageVenuesList { get; set; }

        /// <summary>
        /// RefreshListOfItems replaces this collection with a new one instead of mutating it, so
        /// the setter raises the change notification.
        /// </summary>
        private ObservableCollection<Data.DataModels.Settings.EventVenue> timeLinePackageVenusList;
        public ObservableCollection<Data.DataModels.Settings.EventVenue> TimeLinePackageVenusList
        {
            get { return timeLinePackageVenusList; }
            set { timeLinePackageVenusList = value; RaisePropertyChanged("TimeLinePackageVenusList"); }
        }

        private bool proposalNameVisibility;
        public bool ProposalNameVisibility
        {
            get { return proposalNameVisibility; }
            set { proposalNameVisibility = value; RaisePropertyChanged("ProposalNameVisibility"); }
        }

        private string proposalName;
        public string ProposalName
        {
            get { return proposalName; }
            set { proposalName = value; RaisePropertyChanged("ProposalName"); }
        }

        private void ClearProposalName()
        {
            // Sets an empty string rather than null, so a binding shows a blank name.
            ProposalName = string.Empty;
        }

        /// <summary>
        /// Sends a GET with the customer id and the signed-in resource id; a null customerId puts
        /// an empty segment in the URL. Only an HTTP 200 whose Status is 1 changes anything, and
        /// non-200 responses and transport errors leave the player list as it was.
        /// </summary>
        public void fetchcustomermembership(int? customerId)
        {
            {
                var httpClient = new APIClient(true, AuthenticationContext.Instance.UserName, AuthenticationContext.Instance.Password);

                var request = new RequestRC("/membershipsResourceId/{customerId}/{resourceId}", Method.GET);

                request.AddUrlSegment(
                    "customerId",
                    customerId.ToString());
                request.AddUrlSegment(
                    "resourceId",
                    AuthenticationContext.Instance.ResourceId.ToString());

                var requestAsync = httpClient.ExecuteAsync(request, response =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Parsing and updates are queued on the application dispatcher, so the
                        // player data is changed on the UI thread rather than on the callback's
                        // thread.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            JObject json = JObject.Parse(response.Content);
                            string message = json.SelectToken("Message").Value<JValue>().ToString();
                            long status = long.Parse(json.SelectToken("Status").Value<JValue>().ToString());
                            if (status == 1)
                            {
                                var responseBody = JsonConvert.DeserializeObject<Response>(response.Content);
                                var CourseMemberShip = responseBody.Record.CourseMemberShip;
                                if (CourseMemberShip != null && editAppointmentDialogVm != null && editAppointmentDialogVm.PlayerList != null)
                                {   
                                    // Finds the first player with this CustomerId, then within
                                    // that player's CustomerItems the entry with the same id, and
                                    // stores the membership on that entry.
                                    PlayerDetail findPlayer = editAppointmentDialogVm.PlayerList?.Where(x => x.CustomerId == customerId)?.FirstOrDefault();
                                    if (findPlayer != null)
                                    {
                                        CustomerData matchedCust = findPlayer.CustomerItems.Where(x => x.CustomerId == findPlayer.CustomerId)?.FirstOrDefault();
                                        if (matchedCust != null) matchedCust.CourseMemberShip = CourseMemberShip;
                                    }

                                }
                            }

                        }));
                    }
                }, error =>
                {

                });
            }

        }
        /// <summary>
        /// POSTs the row's hole group together with its sheet, timeline and serial, plus the
        /// business event id when eventobj is set. A null row is tolerated while the request is
        /// built, but the response handlers dereference it.
        /// </summary>
        public void UpdateOutingScheduleHoleGroup(POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData OutingScheduleobj)
        {
            var httpClient = new APIClient(true, AuthenticationContext.Instance.UserName, AuthenticationContext.Instance.Password);

            var request = new RequestRC("/v2/eventmanager/saveResourceLeagueBookingScheduleTimelineGroup", Method.POST);

            if (viewDesignType == ViewDesignType.golf)
            {
                request.AddParameter("resourceId", this.ResourceManagerData?.ResourceId);
            }
            else
            {
                request.AddParameter("resourceId", OutingScheduleobj?.ResourceId);
            }

            request.AddParameter("holeGroup", OutingScheduleobj?.HoleGroup);

            if (eventobj != null)
            {
                request.AddParameter("businessEventId", eventobj.ID);
            }

            if (OutingScheduleobj != null)
            {
                request.AddParameter("sheetSerial", OutingScheduleobj.Sheet);
                request.AddParameter("timelineId", OutingScheduleobj.Timeline);
                request.AddParameter("serial", OutingScheduleobj.Serial);
            }

            // IsBusy is cleared on 401, on any parsed OK response, and on other status codes or
            // transport failures.
            this.IsBusy = true;

            var requestAsync = httpClient.ExecuteAsync(request, response =>
            {
                // On 401 the busy flag is cleared and logout runs; the method returns without
                // touching the row.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.IsBusy = false;
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }

                if (response.StatusCode == HttpStatusCode.OK)
                {

                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject json = JObject.Parse(response.Content);
                        long status = long.Parse(json.SelectToken("Status").Value<JValue>().ToString());
                        string message = json.SelectToken("Message").Value<JValue>().ToString();
                        if (status == 1)
                        {
                            var responseBody = JsonConvert.DeserializeObject<object>(response.Content);

                            // Normalizes HoleGroup through TeeSheetResource by a case-insensitive
                            // key match and takes the lower-cased Value. For example, an entry
                            // with key "Front 9" and value "FRONT" turns a HoleGroup of "front 9"
                            // into "front". When the lookup gives no value, the hole group stays
                            // as it was.
                            OutingScheduleobj.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == OutingScheduleobj.HoleGroup.ToLower())?.FirstOrDefault().Value?.ToLower() ?? OutingScheduleobj.HoleGroup;
                            AlertManager.ShowAlert(message, null, 2000);
                        }
                        else
                        {
                            HandleResponseMessage(message);
                        }
                        this.IsBusy = false;
                        // The row goes back to read-only after any parsed 200 response, whether
                        // the save succeeded or HandleResponseMessage reported a failure.
                        OutingScheduleobj.IsReadOnlyModeRow = true;
                    }));
                }
                else
                {
                    // For any other status code the row is reset on the dispatcher, while the
                    // message box is shown directly from the callback.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.IsBusy = false;
                        OutingScheduleobj.IsReadOnlyModeRow = true;
                    }));
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// Acts only when ModuleId is the golf module. It first filters the pricing groups by the
        /// venue row's resource type and resets the plan's selection. When timeline data is
        /// present, it narrows the groups to those whose ItemOrResourceId belongs to a package
        /// venue of the row's timeline, and it may then hide the proposal name.
        /// </summary>
        public void RefreshListOfItems(EventVenueScheduleData venue, string ModuleId)
        {
            if (ModuleId == POSConstants.GOLF)
            {
                this.venuesList = this.EventVenueResourcesAndTypesList.Where(x => x.Id == venue.VenueTypeId)?.ToList();

                // When no resource type matches, this is null, and only pricing groups whose
                // ItemTypeOrResourceTypeModel compares equal to null are kept.
                EventVenueResourcesAndTypes seletedVenueResourcesAndTypes = this.EventVenueResourcesAndTypesList.Where(x => x.Id == venue.VenueTypeId)?.FirstOrDefault();
                if (this.PricingType == "Package")
                {
                    this.golfOutingPlanVm.PackagePriceGroupsList = PackageSchedulePricingGroups.Where(x => x.ItemTypeOrResourceTypeModel == seletedVenueResourcesAndTypes)?.ToList();
                }
                else
                {
                    this.golfOutingPlanVm.PricingGroupsList = PackageSchedulePricingGroups.Where(x => x.ItemTypeOrResourceTypeModel == seletedVenueResourcesAndTypes)?.ToList();
                }
                // Clears the selected row, its border list and the previous row id, so a highlight
                // from the earlier venue does not carry over.
                this.golfOutingPlanVm.SelectedRow = null;
                this.golfOutingPlanVm.ItemsBorderList.Clear();
                this.golfOutingPlanVm.PrevSelectedRowId = 0;
                // Visibility starts as true on every refresh; the later branches can only turn it
                // off.
                this.ProposalNameVisibility = true;
                if (this.PackageVenuesList != null)
                {
                    // Keeps only the package venue whose Id equals the row's VenueId, so the
                    // timeline list holds at most the matching entries.
                    this.TimeLinePackageVenusList = new ObservableCollection<Data.DataModels.Settings.EventVenue>(this.PackageVenuesList.Where(x => x.Id == venue.VenueId)?.ToList());
                }
                // Each matching timeline's TimeLine string is parsed as a long when this query is
                // enumerated by Contains below, so a non-numeric value throws there.
                IEnumerable<long> ids = this.GolfEventTimeLine.Where(x => x.Id == venue.EventTimelineId).Select(x => long.Parse(x.TimeLine));
                if (this.rackLorRackRData?.EventData.Timelines != null)
                {
                    var selectedTimeLineRackLRackR = this.rackLorRackRData.EventData.Timelines.Where(x => ids.Contains(x.TimelineId))?.ToList();
                    if (selectedTimeLineRackLRackR != null)
                    {
                        var selectedVenuesLongList = selectedTimeLineRackLRackR.SelectMany(x => x.PackageVenues).Select(x => x.VenueLong);
                        // Duplicates are removed before filtering. A group is kept when its
                        // ItemOrResourceId equals any VenueLong among the selected timelines'
                        // package venues.
                        var packagePriceGroups = this.PackageSchedulePricingGroups.Distinct().Where(x => selectedVenuesLongList.Contains(x.ItemOrResourceId)).ToList();
                        if (packagePriceGroups != null)
                        {
                            this.packageSchedulePricingGroupsTimelines = packagePriceGroups;
                            if (this.PricingType == "Package")
                            {
                                this.golfOutingPlanVm.PackagePriceGroupsList = packagePriceGroups.Where(x => x.ItemTypeOrResourceTypeModel == seletedVenueResourcesAndTypes)?.ToList();
                            }
                            else
                            {
                                this.golfOutingPlanVm.PricingGroupsList = packagePriceGroups.Where(x => x.ItemTypeOrResourceTypeModel == seletedVenueResourcesAndTypes)?.ToList();
                            }

                            // A row with no venue hides the proposal name when it also has no
                            // venue type. With a venue type set, the name is hidden and cleared
                            // only when PackagePriceGroupsList exists and is empty; a null list
                            // leaves it visible.
                            if (venue.VenueId == 0)
                            {
                                if (venue.VenueTypeId == 0)
                                {
                                    this.ProposalNameVisibility = false;
                                }
                                else
                                {
                                    if (this.golfOutingPlanVm.PackagePriceGroupsList?.Count == 0)
                                    {
                                        this.ProposalNameVisibility = false;
                                        this.ClearProposalName();
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (this.PricingType != "Package")
                            {
                                this.ProposalNameVisibility = false;
                                this.ClearProposalName();
                            }
                        }
                    }
                    else
                    {
                        if (this.PricingType != "Package")
                        {
                            this.ProposalNameVisibility = false;
                            this.ClearProposalName();
                        }
                    }
                }
            }
        }
    }
}

/*
 * Drives a popup for listing, adding, editing and deleting the punch card type rates of one usage
 * strategy. The constructor stores the strategy, seeds SelectedPunchCardType with the strategy's
 * PunchCardTypeId, picks label texts from the environment, then starts loading rates.
 * GetPunchCardTypeRate fetches the rate list. On success it runs on the UI dispatcher and first
 * awaits GetRackClassRate, which refills the resource type, rack rate and class rule lookups. Only
 * then does it link each returned rate to those lookups and to the club's course names. Row
 * commands toggle each row's read-only flag and back up or reset it, while save and delete call
 * the data layer, raise AfterUpdate and reload the whole list.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Config;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Data.DataModels.Settings;
using MahApps.Metro.Controls;
using POSApp.Data.DataModels.Helpers;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared creation gives every import its own instance, so each popup keeps separate rates
    /// and lookup collections.
    /// </summary>
    [Export(typeof(ManageRatesforUsageStrategyPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ManageRatesforUsageStrategyPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private PunchCardType _SelectedPunchCardType;
        private string _ActivitiesText;
        private string _DGHeadTextResourceType;
        private string _DGHeadTextResource;
        /// <summary>
        /// Captured once when the instance is created: the courses of the club that owns the
        /// currently selected course. Course names are resolved by comparing Course.ID with
        /// CourseID.ToString().
        /// </summary>
        private List<Course> selectedClubCoursesList = ApplicationData.Instance.ManagementCompany.Clubs.Where(x => x.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).FirstOrDefault().Courses.ToList();

        /// <summary>
        /// Set by MEF composition after the importing constructor has run.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// All commands are assigned in InitCommand. The generic ones receive the grid row's
        /// PunchCardTypeRate as their parameter.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddPunchCardTypeRateCommand { get; set; }
        public ICommand EditPunchCardTypeRateCommand { get; set; }
        public ICommand CancelPunchCardTypeRateCommand { get; set; }
        public ICommand RemovePunchCardTypeRateCommand { get; set; }
        public ICommand SavePunchCardTypeRateCommand { get; set; }

        /// <summary>
        /// Its Id scopes the rate list request and is stamped on every new row.
        /// </summary>
        public PunchCardTypeRateUsageStrategy PunchCardTypeRateUsageStrategy
        {
            get => GetPropertyValue<PunchCardTypeRateUsageStrategy>();
            set => SetPropertyValue(value);
        }

        public ClassType SelectedClassType
        {
            get => GetPropertyValue<ClassType>();
            set => SetPropertyValue(value);
        }
        public string ManageRatesforUsageStrategyPopupTitle
        {
            get => GetPropertyValue<string>();
            set => SetPropertyValue(value);
        }
        public bool IsReadOnlyModeRow
        {
            get => GetPropertyValue<bool>();
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Replaced wholesale by GetRackClassRate. A row's SelectedClassRateItem and
        /// SelectedRackRateItem point at items in these lookups.
        /// </summary>
        public ObservableCollection<ClassRuleInfo> ClassRules
        {
            get => GetPropertyValue<ObservableCollection<ClassRuleInfo>>();
            set => SetPropertyValue(value);
        }
        public ObservableCollection<RACKRate> RACKRates
        {
            get => GetPropertyValue<ObservableCollection<RACKRate>>();
            set => SetPropertyValue(value);
        }
        /// <summary>
        /// Only Id is filled, taken from the strategy in the constructor. Loading is skipped unless
        /// that Id is positive.
        /// </summary>
        public PunchCardType SelectedPunchCardType
        {
            get => _SelectedPunchCardType;
            set
            {
                _SelectedPunchCardType = value;
                RaisePropertyChanged("SelectedPunchCardType");
            }

        }
        /// <summary>
        /// Raised with null sender and args after a successful save or delete, before the list is
        /// reloaded.
        /// </summary>
        public event EventHandler AfterUpdate;
        private ObservableCollection<PunchCardTypeRate> punchCardTypeRates;

        /// <summary>
        /// Replaced by a new empty collection on every successful fetch and then filled on the
        /// dispatcher.
        /// </summary>
        public ObservableCollection<PunchCardTypeRate> PunchCardTypeRates
        {
            get { return punchCardTypeRates; }
            set
            {
                punchCardTypeRates = value;
                RaisePropertyChanged("PunchCardTypeRates");
            }
        }

        public ObservableCollection<ReservationResourceType> ReservationResourceTypeCollection
        {
            get => GetPropertyValue<ObservableCollection<ReservationResourceType>>();
            set => SetPropertyValue(value);
        }

        /// <summary>
        /// These three label texts are set once in the constructor and not changed afterwards in
        /// this class.
        /// </summary>
        public string ActivitiesText
        {
            get { return _ActivitiesText; }
            set
            {
                _ActivitiesText = value;
                RaisePropertyChanged("ActivitiesText");
            }
        }
        
        public string DGHeadTextResourceType
        {
            get { return _DGHeadTextResourceType; }
            set
            {
                _DGHeadTextResourceType = value;
                RaisePropertyChanged("DGHeadTextResourceType");
            }
        }

        public string DGHeadTextResource
        {
            get { return _DGHeadTextResource; }
            set
            {
                _DGHeadTextResource = value;
                RaisePropertyChanged("DGHeadTextResource");
            }
        }

        /// <summary>
        /// The strategy is assigned before GetPunchCardTypeRate because the load reads its Id.
        /// Commands are assigned after the load request has been issued.
        /// </summary>
        [ImportingConstructor]
        public ManageRatesforUsageStrategyPopupViewModel(PunchCardTypeRateUsageStrategy punchCardTypeRateUsageStrategy)
        {
            PunchCardTypeRateUsageStrategy = punchCardTypeRateUsageStrategy;
            ManageRatesforUsageStrategyPopupTitle = "Manage Rates for UsageStrategy ";
            SelectedPunchCardType = new PunchCardType();
            SelectedPunchCardType.Id = punchCardTypeRateUsageStrategy.PunchCardTypeId;

            // Only the exact value "CC25" selects the "Schedule" labels; any other value gives the
            // "Activity" labels.
            if (POSApp.Data.DataModels.Helpers.CommonFunctions.GetEnvironment() == "CC25")
            {
                ActivitiesText = "Schedule";
                DGHeadTextResourceType = "Schedule";
                DGHeadTextResource = "Schedule Resource";
            }
            else
            {
                ActivitiesText = "Activity";
                DGHeadTextResourceType = "Activity";
                DGHeadTextResource = "Activity Resource";
            }

            GetPunchCardTypeRate();
            InitCommand();
        }
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AddPunchCardTypeRateCommand = new DelegateCommand(OnAddHandler);
            EditPunchCardTypeRateCommand = new DelegateCommand<PunchCardTypeRate>(OnEditHandler);
            CancelPunchCardTypeRateCommand = new DelegateCommand<PunchCardTypeRate>(OnCancelHandler);
            RemovePunchCardTypeRateCommand = new DelegateCommand<PunchCardTypeRate>(OnRemoveHandler);
            SavePunchCardTypeRateCommand = new DelegateCommand<PunchCardTypeRate>(OnSavePunchCardTypeRate);
        }
        private void ViewLoaded()
        {
        }

        /// <summary>
        /// Public and reentrant: save and delete call it again to rebuild the list from the server.
        /// </summary>
        public void GetPunchCardTypeRate()
        {
            // Both conditions are needed. Otherwise no request is made and PunchCardTypeRates
            // keeps its current value.
            if (SelectedPunchCardType.Id > 0 && PunchCardTypeRateUsageStrategy != null)
            {
                POSDataAccess.GetPunchCardTypeUsageStrategyRateList(ApplicationData.Instance.SelectedCourse.Club.ClubId, SelectedPunchCardType.Id, PunchCardTypeRateUsageStrategy.Id, (xx) =>
                {
                    // Unauthorized logs the user out and skips all further handling.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The fresh collection is assigned before the dispatcher work runs, so the
                        // grid shows an empty list until rows are added.
                        PunchCardTypeRates = new ObservableCollection<PunchCardTypeRate>();
                        // The async lambda runs on the UI thread. Awaiting GetRackClassRate first
                        // ensures RACKRates, ClassRules and ReservationResourceTypeCollection are
                        // current before rows are linked to them.
                        Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                        {
                            await GetRackClassRate();

                            var jsonobj = Newtonsoft.Json.JsonConvert.DeserializeObject<PunchCardTypeRateListResponseBody>(xx.Content);

                            if (jsonobj.Record != null)
                            {
                                if (jsonobj.Record?.Count > 0)
                                {
                                    // Each record gets its own list copy of the resource types, or
                                    // an empty list when the lookup was never loaded.
                                    jsonobj.Record.AsEnumerable().ToList().ForEach(s =>
                                    {
                                        s.ReservationResourcesTypes = new List<ReservationResourceType>();
                                        s.ReservationResourcesTypes = ReservationResourceTypeCollection?.ToList() ?? new List<ReservationResourceType>();

                                        // Example: RackRateID 7 selects the rack rate with ID 7.
                                        // If that rate has ReservationResourceTypeId 3, the
                                        // resource type with ID 3 becomes the row's selection.
                                        if (s.RackRateID != null && s.RackRateID > 0)
                                        {
                                            s.SelectedRackRateItem = RACKRates?.FirstOrDefault(a => a.ID == s.RackRateID);
                                            s.SelectReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == s?.SelectedRackRateItem?.ReservationResourceTypeId);
                                        }

                                        // This branch runs after the rack rate one, so when both
                                        // ids are set, the class rule's resource type is the one
                                        // kept.
                                        if (s.ClassRuleId != null && s.ClassRuleId > 0)
                                        {
                                            s.SelectedClassRateItem = ClassRules?.FirstOrDefault(a => a.ID == s.ClassRuleId);
                                            s.SelectReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == s?.SelectedClassRateItem?.ReservationResourceTypeId);
                                        }
                                        {
                                            s.CourseName = selectedClubCoursesList.Where(m => m.ID == s.CourseID.ToString()).FirstOrDefault().COURSE_NAME;
                                        }
                                        PunchCardTypeRates.Add(s);
                                    });


                                }
                            }


                        }
                        ));
                    }
                    else
                    {
                        // Any status other than OK or Unauthorized shows the response's
                        // ErrorMessage.
                        MessageBox.Show(xx.ErrorMessage);
                    }
                });
            }
        }

        /// <summary>
        /// Sends a GET for the club with API key, version and user token headers. The body is
        /// deserialized only on HTTP OK. Otherwise jsonobj is null and the existing lookups stay
        /// unchanged.
        /// </summary>
        public async Task GetRackClassRate()
        {
            var client = new RestClient(RestConfig.EndPoint);
            var request_codes = new RestRequest(RestConfig.GetRateForPunchCardTypeRate, Method.GET);
            request_codes.AddParameter("ClubId", ApplicationData.Instance.SelectedCourse.Club.ClubId);
            request_codes.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request_codes.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request_codes.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request_codes.AddHeader("Content-Type", "application/json");
            var cts = new System.Threading.CancellationTokenSource();
            var response = await client.ExecuteTaskAsync(request_codes, cts.Token);
            var jsonobj = response.StatusCode == HttpStatusCode.OK ? Newtonsoft.Json.JsonConvert.DeserializeObject<PunchCardRackClassRateResponseBody>(response.Content) : null;
            if (jsonobj?.Record != null)
            {
                try
                {
                    // Status 0 shows the server message, and status 1 replaces all three lookups.
                    // Any other status leaves them as they were.
                    if (jsonobj.Status == 0)
                    {
                        AlertManager.ShowAlert(jsonobj.Message);
                    }
                    else if (jsonobj.Status == 1)
                    {
                        // Resource types are loaded first because both loops below resolve each
                        // item's ReservationResourceType against this collection.
                        ReservationResourceTypeCollection = new ObservableCollection<ReservationResourceType>();
                        ReservationResourceTypeCollection.AddRange(jsonobj.Record.ReservationResourceTypes);

                        RACKRates = new ObservableCollection<RACKRate>();
                        RACKRates.AddRange(jsonobj.Record.RackRate);

                        ClassRules = new ObservableCollection<ClassRuleInfo>();
                        ClassRules.AddRange(jsonobj.Record.ClassRule);
                        foreach (var item in ClassRules)
                        {
                            item.ReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == item.ReservationResourceTypeId);
                            // Builds the display label. Example: ClassTypeName "Yoga" with Title
                            // "Morning" gives "Yoga | Morning"; a blank or whitespace Title gives
                            // just "Yoga".
                            item.SelectedClassTypeNameOrTitle = !string.IsNullOrWhiteSpace(item.Title) ? item.ClassTypeName + " | " + item.Title : item.ClassTypeName;
                            item.CourseName = selectedClubCoursesList.Where(m => m.ID == item.CourseID.ToString()).FirstOrDefault().COURSE_NAME;
                        }

                        foreach (var item in RACKRates)
                        {
                            item.ReservationResourceType = ReservationResourceTypeCollection?.FirstOrDefault(a => a.ID == item.ReservationResourceTypeId);
                            item.CourseName = selectedClubCoursesList.Where(m => m.ID == item.CourseID.ToString()).FirstOrDefault().COURSE_NAME;
                        }
                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.ToString()); }
            }
        }

        #region Handlers

        private void OnAddHandler()
        {
            // The new row goes to the top in edit mode with zero quantity and rate. Its Id is left
            // unset, so Save takes the add path and Cancel removes the row.
            PunchCardTypeRates.Insert(0, new PunchCardTypeRate() { PunchCardTypId = SelectedPunchCardType.Id, Quantity = 0, Rate = 0, PunchCardTypeRateUsageStrategyId = PunchCardTypeRateUsageStrategy.Id, IsReadOnlyModeRow = false });
        }

        private void OnEditHandler(PunchCardTypeRate punchCardTypeRate)
        {
            // The snapshot taken here is what Reset restores when the edit is cancelled.
            punchCardTypeRate.Backup();
            punchCardTypeRate.IsReadOnlyModeRow = false;
        }

        private void OnCancelHandler(PunchCardTypeRate punchCardTypeRate)
        {
            // Rows already saved (Id > 0) are restored and locked again. Unsaved rows are simply
            // dropped from the list.
            if (punchCardTypeRate.Id > 0)
            {
                punchCardTypeRate.Reset();
                punchCardTypeRate.IsReadOnlyModeRow = true;
            }
            else
            {
                PunchCardTypeRates.Remove(punchCardTypeRate);

            }
        }

        private void OnRemoveHandler(PunchCardTypeRate punchCardTypeRate)
        {
            // A WinForms confirmation dialog; only Yes sends the delete request.
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the rack? ", "Delete Confirmation",
                System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                POSDataAccess.DeletePunchCardTypeRate(punchCardTypeRate.Id, (xx) =>
               {
                   if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                   {
                       var jsonobj = Newtonsoft.Json.JsonConvert.DeserializeObject<PunchCardTypeRateResponseBody>(xx.Content);

                       // A failure status shows the server message and leaves the list as it is.
                       if (jsonobj.Status != 1)
                       {
                           AlertManager.ShowAlert(jsonobj.Message);
                           return;
                       }

                       var data = jsonobj.Record;
                       AlertManager.ShowAlert(jsonobj.Message);
                       // After a successful delete the list is reloaded from the server instead of
                       // removing the row locally.
                       if (AfterUpdate != null) AfterUpdate(null, null);
                       GetPunchCardTypeRate();
                   }
                   else if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                   {
                       LogoutonUnAuthorizedAccess();
                   }
                   else
                   {
                       // Any status other than OK or Unauthorized goes to
                       // HandleUnprocessableResponseErrorMessage with true.
                       HandleUnprocessableResponseErrorMessage(true);
                   }
               });
            }
        }
        private void OnSavePunchCardTypeRate(PunchCardTypeRate punchCardTypeRateData)
        {
            // The club id comes from the currently selected course at save time, not from the row.
            punchCardTypeRateData.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // A rack rate selection sets CourseID and RackRateID and clears ClassRuleId. The class
            // rule check runs next, so if both are selected the class rule wins and RackRateID is
            // cleared. With neither selected, the ids already on the row are kept.
            if (punchCardTypeRateData.SelectedRackRateItem != null)
            {
                punchCardTypeRateData.CourseID = punchCardTypeRateData.SelectedRackRateItem.CourseID;
                punchCardTypeRateData.RackRateID = punchCardTypeRateData.SelectedRackRateItem.ID;
                punchCardTypeRateData.ClassRuleId = null;
            }

            if (punchCardTypeRateData.SelectedClassRateItem != null)
            {
                punchCardTypeRateData.CourseID = punchCardTypeRateData.SelectedClassRateItem.CourseID;
                punchCardTypeRateData.ClassRuleId = punchCardTypeRateData.SelectedClassRateItem.ID;
                punchCardTypeRateData.RackRateID = null;
            }
            // At least one link must remain after the mapping above, or nothing is sent.
            if (punchCardTypeRateData.RackRateID == null && punchCardTypeRateData.ClassRuleId == null)
            {
                MessageBox.Show("Rack rate OR Class rule is required.");
                return;
            }

            // A positive Id means the row already exists on the server, so it is updated.
            // Otherwise it is added.
            if (punchCardTypeRateData.Id > 0)
            {
                POSDataAccess.UpdatePunchCardTypeRate(punchCardTypeRateData, (xx) =>
               {
                   if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                   {
                       LogoutonUnAuthorizedAccess();
                       return;
                   }

                   if (xx.StatusCode == HttpStatusCode.OK)
                   {

                       // The response is parsed on the UI thread. Status 1 with a Record locks the
                       // row, raises AfterUpdate and reloads the list; status 1 with a null Record
                       // does nothing. Responses other than OK or Unauthorized show no message
                       // here.
                       Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                      {
                          var responseObj = Newtonsoft.Json.JsonConvert.DeserializeObject<PunchCardTypeRateResponseBody>(xx.Content);

                          if (responseObj.Status == 1)
                          {
                              if (responseObj.Record != null)
                              {
                                  var data = responseObj.Record;
                                  punchCardTypeRateData.IsReadOnlyModeRow = true;
                                  if (AfterUpdate != null) AfterUpdate(null, null);
                                  GetPunchCardTypeRate();
                              }
                          }
                          else
                          {
                              MessageBox.Show(responseObj.Message);
                          }

                      }));
                   }

               });
            }
            else
            {
                // Mirrors the update path, including the dispatcher parsing, row locking,
                // AfterUpdate and reload on status 1 with a Record.
                POSDataAccess.AddPunchCardTypeRate(punchCardTypeRateData, (xx) =>
               {
                   if (xx.StatusCode == HttpStatusCode.Unauthorized)
                   {
                       LogoutonUnAuthorizedAccess();
                       return;
                   }

                   if (xx.StatusCode == HttpStatusCode.OK)
                   {
                       Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                           {
                               var jsonobj = Newtonsoft.Json.JsonConvert.DeserializeObject<PunchCardTypeRateResponseBody>(xx.Content);

                               if (jsonobj.Status == 1)
                               {
                                   if (jsonobj.Record != null)
                                   {
                                       var data = jsonobj.Record;
                                       punchCardTypeRateData.IsReadOnlyModeRow = true;
                                       if (AfterUpdate != null) AfterUpdate(null, null);
                                       GetPunchCardTypeRate();
                                   }
                               }
                               else
                               {
                                   MessageBox.Show(jsonobj.Message);
                               }
                           }
                           ));
                   }
               });
            }

        }
        #endregion

        /// <summary>
        /// MEF calls this after the imports are set; no work is done here.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}

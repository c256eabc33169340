/*
 * Loads, edits and saves a club's Critical Impact settings, and starts server-side syncs of
 * customers, lists and custom fields. ViewLoaded fetches the saved setting and fills Apikey,
 * DefaultCriticalImpactListId and ApiKeyLabel. SaveCriticalImpact sends those values back and sets
 * ApplicationData.Instance.IsCriticalImpactAvailable from the reply's Status. Each sync handler
 * sets IsBusy, and usually a button-enable flag, before calling POSDataAccess, then resets them in
 * the response callback. Every server call takes the club id from
 * ApplicationData.Instance.SelectedCourse.Club.ClubId.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared makes MEF create a new instance for every import, so loaded values and busy flags
    /// are not shared between views.
    /// </summary>
    [Export(typeof(CriticalImpactViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CriticalImpactViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Acccessors
        /// <summary>
        /// MEF sets these imports after the constructor runs, so they are still null inside the
        /// constructor.
        /// </summary>
        [Import]
		public IRegionManager RegionManager { get; set; }

		[Import]
		public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand SaveCriticalImpactCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CreateLsOrderCommand { get; set; }
        public ICommand SyncCustomersCommand { get; set; }
        public ICommand SyncListsCommand { get; set; }
        public ICommand SyncCustomFieldsCommand { get; set; }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
        #endregion
        private bool isBusy;

        private string apikey;

        /// <summary>
        /// Set to true before each POSDataAccess request and back to false in its callback, or on
        /// the early return when no course is selected.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }
        public string Apikey
        {
            get { return apikey; }
            set { apikey = value; RaisePropertyChanged("Apikey"); }
        }

        private string apiKeyLabel;

        public string ApiKeyLabel
        {
            get { return apiKeyLabel; }
            set { apiKeyLabel = value; RaisePropertyChanged("ApiKeyLabel"); }
        }
        private string defaultCriticalImpactListId;

        public long Id { get; set; }
        public long ClubId { get; set; }

        public string DefaultCriticalImpactListId
        {
            get { return defaultCriticalImpactListId; }
            set { defaultCriticalImpactListId = value; RaisePropertyChanged("DefaultCriticalImpactListId"); }
        }

        private DateTime createdAt;

        public DateTime CreatedAt
        {
            get { return createdAt; }
            set { createdAt = value; RaisePropertyChanged("CreatedAt"); }
        }
        private DateTime updatedAt;

        public DateTime UpdatedAt
        {
            get { return updatedAt; }
            set { updatedAt = value; RaisePropertyChanged("UpdatedAt"); }
        }
        /// <summary>
        /// Both flags start true so their sync buttons are enabled at first; a handler sets its
        /// flag to false until the response arrives.
        /// </summary>
        private bool isSyncCustomerGroupsEnable = true;
        public bool IsSyncCustomerGroupsEnable
        {
            get { return isSyncCustomerGroupsEnable; }
            set { isSyncCustomerGroupsEnable = value; RaisePropertyChanged("IsSyncCustomerGroupsEnable"); }
        }
        private bool isSyncCustomersEnable = true;
        public bool IsSyncCustomersEnable
        {
            get { return isSyncCustomersEnable; }
            set { isSyncCustomersEnable = value; RaisePropertyChanged("IsSyncCustomersEnable"); }
        }
        #region ImportSatisfied  
        public void OnImportsSatisfied()
        {
        }
        #endregion
        #region Constructor
        /// <summary>
        /// MEF uses this parameterless constructor, then fills the [Import] properties and calls
        /// OnImportsSatisfied.
        /// </summary>
        [ImportingConstructor]
        public CriticalImpactViewModel()
        {
            // Wires the commands bound by the view to the private handlers below.
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SyncCustomersCommand = new DelegateCommand(OnSyncCustomers);
            SyncListsCommand = new DelegateCommand(OnSyncLists);
            SyncCustomFieldsCommand = new DelegateCommand(OnSyncCustomFields);
        }
        #endregion

        /// <summary>
        /// On a 401 it logs out and stops. On a 200 it reads the Record from the response body. Any
        /// other status leaves the bound fields unchanged.
        /// </summary>
        private void ViewLoaded()
        {
            IsBusy = true;
            POSDataAccess.GetCriticalImpactSetting(ApplicationData.Instance.SelectedCourse.Club.ClubId, (response) => {
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Record can be null, for example when the club has no saved setting; the `is
                    // object` check then skips the assignments, so the fields keep their previous
                    // values.
                    CriticalImpact result = JsonConvert.DeserializeObject<CriticalImpactResponceBody>(response.Content).Record;
                    if (result is object)
                    {
                        Apikey = result.Apikey;
                        DefaultCriticalImpactListId = result.DefaultCriticalImpactListId;
                        this.ApiKeyLabel = result.ApiKeyLabel;
                    }
                }
                // IsBusy is cleared for every status.
                IsBusy = false;
            });
        }
        /// <summary>
        /// Checks the ApiKey argument and the ApiKeyLabel property, showing a MessageBox and
        /// returning before any request if either is null or empty. The request body is an
        /// anonymous object built from the backing fields.
        /// </summary>
        public void SaveCriticalImpact(long ClubId, string ApiKey)
        {
            if (string.IsNullOrEmpty(ApiKey))
            {
                MessageBox.Show("ApiKey is required");
                return;
            }
            if (string.IsNullOrEmpty(ApiKeyLabel))
            {
                MessageBox.Show("ApiKey Label is required");
                return;
            }
            IsBusy = true;
            POSDataAccess.SaveCriticalImpact(new { ApiKey = apikey, ApiKeyLabel = apiKeyLabel, DefaultCriticalImpactListId = defaultCriticalImpactListId, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId }, (response) =>
            {
                // Cleared for every status; a non-OK response shows no alert and leaves
                // IsCriticalImpactAvailable unchanged.
                IsBusy = false;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Parsing and alerting are queued on the UI dispatcher because the callback
                    // may not run on the UI thread.
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RootObject result = JsonConvert.DeserializeObject<RootObject>(response.Content);
                        if (result is object)
                        {
                            // A Status of 1 marks Critical Impact as available app-wide; any other
                            // value, for example 0, marks it unavailable.
                            if (result.Status == 1)
                            {
                                ApplicationData.Instance.IsCriticalImpactAvailable = true;
                            }
                            else
                            {
                                ApplicationData.Instance.IsCriticalImpactAvailable = false;
                            }
                            // The server's Message is shown with a duration argument of 2000.
                            AlertManager.ShowAlert(result.Message, "Fenvoria", 2000);
                        }
                    }));
                }
            });
        }
        /// <summary>
        /// Disables the customer-sync button until the request finishes, so it cannot be started
        /// twice while it runs.
        /// </summary>
        private void OnSyncCustomers()
        {
            IsSyncCustomersEnable = false;
            IsBusy = true;
            var cource = ApplicationData.Instance.SelectedCourse;
            // With no selected course, both flags are restored at once so the button stays usable,
            // and no request is sent.
            if (cource is null)
            {
                IsBusy = false;
                IsSyncCustomersEnable = true;
                return;
            }
            POSDataAccess.SyncCustomersCriticalImpact(cource.Club.ClubId, (response) => 
            {
                IsBusy = false;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The alert text is the string value of the top-level "Message" token in
                        // the response JSON.
                        JObject Response = JObject.Parse(response.Content);
                        AlertManager.ShowAlert(Response.SelectToken("Message").Value<JValue>().ToString());
                        // The button is re-enabled on the UI thread only after the alert is
                        // raised.
                        IsSyncCustomersEnable = true;
                    }));
                }
                else
                {
                    // On a non-OK status the button is re-enabled at once and no message is shown.
                    IsSyncCustomersEnable = true;
                }
            });
        }
        /// <summary>
        /// Follows the same pattern as OnSyncCustomers, using IsSyncCustomerGroupsEnable to gate
        /// the list-sync button.
        /// </summary>
        private void OnSyncLists()
        {
            IsSyncCustomerGroupsEnable = false;
            IsBusy = true;
            var cource = ApplicationData.Instance.SelectedCourse;
            if (cource is null)
            {
                IsBusy = false;
                IsSyncCustomerGroupsEnable = true;
                return;
            }
            POSDataAccess.SyncListCriticalImpact(cource.Club.ClubId, (response) =>
            {
                IsBusy = false;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject Response = JObject.Parse(response.Content);
                        AlertManager.ShowAlert(Response.SelectToken("Message").Value<JValue>().ToString());
                        IsSyncCustomerGroupsEnable = true;
                    }));
                }
                else
                {
                    IsSyncCustomerGroupsEnable = true;
                }
            });
        }
        /// <summary>
        /// Sets only IsBusy before the request; unlike the other two sync handlers, it does not
        /// disable a button flag first.
        /// </summary>
        private void OnSyncCustomFields()
        {
            IsBusy = true;
            var cource = ApplicationData.Instance.SelectedCourse;
            if (cource is null)
            {
                IsBusy = false;
                return;
            }
            POSDataAccess.SyncCustomFieldsCriticalImpact(cource.Club.ClubId, (response) =>
            {
                IsBusy = false;
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    App.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Reads the same top-level "Message" token as the other sync handlers.
                        JObject Response = JObject.Parse(response.Content);
                        AlertManager.ShowAlert(Response.SelectToken("Message").Value<JValue>().ToString());
                        IsSyncCustomerGroupsEnable = true;
                    }));
                }
                else
                {
                    IsSyncCustomerGroupsEnable = true;
                }
            });
        }
    }
}

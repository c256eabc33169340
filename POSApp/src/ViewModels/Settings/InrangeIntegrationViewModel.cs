/*
 * Backs the settings screen for a club's Inrange integration, keeping the facility id and API key
 * as properties that raise change notifications. When the view loads, its command requests the
 * saved values for the selected course's club and copies them into those properties.
 * SaveInrangeIntegration checks its arguments and then posts them. Both requests finish in
 * callbacks, and the loaded values and the save alert are applied through the WPF dispatcher.
 * IsBusy is set before each request and cleared when it returns.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so field values are not shared
    /// between screens.
    /// </summary>
    [Export(typeof(InrangeIntegrationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InrangeIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }
        private bool isBusy;
        string apikey;
        string facilityId;
        public ICommand SaveInrangeIntegrationCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public string APIKey
        {
            get { return apikey; }
            set
            {
                apikey = value;
                RaisePropertyChanged("APIKey");
            }
        }
        public string FacilityId
        {
            get { return facilityId; }
            set
            {
                facilityId = value;
                RaisePropertyChanged("FacilityId");
            }
        }
        [ImportingConstructor]
        public InrangeIntegrationViewModel()
        {
            // Only the load command is created here.
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(ViewLoaded);
        }
        private void ViewLoaded()
        {
            IsBusy = true;
            // IsBusy is cleared once the request completes, whatever its status code, so the screen
            // does not stay in its busy state.
            POSDataAccess.GetInrangeIntegration(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                // A non-OK status only clears IsBusy, and the fields keep their current values.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Deserializing and assigning inside the dispatcher call makes the
                        // property setters, and the PropertyChanged events they raise, run on the
                        // UI thread.
                        var res = JsonConvert.DeserializeObject<InrangeIntegrationResponseBody>(xx.Content);
                        if (res != null)
                        {
                            // Only Status 1 copies the record. Any other status, or a null body,
                            // leaves FacilityId and APIKey as they were.
                            if (res.Status == 1)
                            {
                                FacilityId = res.Record.FacilityId;
                                APIKey = res.Record.APIKey;
                            }
                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsBusy = false;
                    }));
                }
            });
        }
        /// <summary>
        /// Saves the values passed in rather than the bound properties. The facility id is checked
        /// before the API key, and each null or empty value shows one message box and returns
        /// before any request is sent.
        /// </summary>
        public void SaveInrangeIntegration(long clubId,string facilityId, string apiKey)
        {
            if (string.IsNullOrEmpty(facilityId))
            {             
                MessageBox.Show("Facility Id is required");
                return;
            }
            if (string.IsNullOrEmpty(apiKey))
            {
                MessageBox.Show("API Key is required");
                return;
            }
            IsBusy = true;
            // The key sent is the validated apiKey argument.
            POSDataAccess.SaveInrangeIntegration(new { ClubId = clubId,FacilityId =facilityId, APIKey = apiKey }, xx =>
            {
                // Cleared directly in the callback, before the status check, so it resets for
                // every status code without waiting for the dispatcher.
                IsBusy = false;
                // Only an OK response deserializes the reply and shows its message as an alert.
                // Other statuses show nothing.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var res = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                        if (res != null)
                        {
                            POSApp.Common.AlertManager.ShowAlert(res.Message, null, 2000);
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// Does nothing after MEF has satisfied the imports.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
    }
}

/*
 * Loads, validates, saves and syncs a club's Campaign Monitor settings (API key, client id and
 * default list id) for the club of the selected course. ViewLoaded fetches the stored record and
 * copies its fields into bindable properties. SaveCampaignMonitor checks those values and posts
 * them, and the two sync handlers send the club id and show the server's message. Each request
 * goes through POSDataAccess with a callback that reads StatusCode and Content, and work that
 * touches the UI is queued on the application Dispatcher. IsBusy is one flag shared by every
 * operation, while each sync has its own enable flag that blocks repeat clicks until its reply
 * arrives.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared creation policy gives every import a fresh instance, so busy flags and loaded
    /// settings are per view, not global.
    /// </summary>
    [Export(typeof(CampaignMonitorIntegrationViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CampaignMonitorIntegrationViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Shared by load, save and both syncs, so whichever request finishes first clears it even
        /// if another is still pending.
        /// </summary>
        private bool isBusy = false;
        private CampaignMonitorIntegration campaignMonitorRec;
        /// <summary>
        /// These three fields are filled by ViewLoaded or by binding, and SaveCampaignMonitor reads
        /// the list id field directly rather than taking it as a parameter.
        /// </summary>
        private string apiKey;
        private string clientId;
        private string defaultCampaignMonitorListId;
        private DateTime createdAt;
        private DateTime updatedAt;

        #region Imports

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion Imports

        #region Commands

        /// <summary>
        /// Represents the command that occurs when the view has been loaded.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }


        /// <summary>
        /// Bound to OnSyncCustomers in the constructor.
        /// </summary>
        public ICommand SyncCustomersCommand { get; set; }
        public ICommand SyncListsCommand { get; set; }
        public ICommand SaveCampaignMonitorCommand { get; set; }
        #endregion Commands

        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged(nameof(this.IsBusy));
            }
        }

        public CampaignMonitorIntegration CampaignMonitorRec
        {
            get { return campaignMonitorRec; }
            set
            {
                campaignMonitorRec = value;
                RaisePropertyChanged(nameof(this.CampaignMonitorRec));
            }
        }
        public string APIKey
        {
            get { return apiKey; }
            set
            {
                this.apiKey = value;
                this.RaisePropertyChanged(nameof(this.APIKey));
            }
        }

        public string ClientId
        {
            get { return clientId; }
            set
            {
                this.clientId = value;
                this.RaisePropertyChanged(nameof(this.ClientId));
            }
        }

        public string DefaultCampaignMonitorListId
        {
            get { return defaultCampaignMonitorListId; }
            set
            {
                this.defaultCampaignMonitorListId = value;
                this.RaisePropertyChanged(nameof(this.DefaultCampaignMonitorListId));
            }
        }

        public DateTime CreatedAt
        {
            get { return createdAt; }
            set
            {
                this.createdAt = value;
                this.RaisePropertyChanged(nameof(this.CreatedAt));
            }
        }

        public DateTime UpdatedAt
        {
            get { return updatedAt; }
            set
            {
                this.updatedAt = value;
                this.RaisePropertyChanged(nameof(this.UpdatedAt));
            }
        }
        /// <summary>
        /// Drives whether the customer sync can be started; it is false from the click until the
        /// request's callback finishes.
        /// </summary>
        public bool IsSyncCustomersEnable
        {
            get { return isSyncCustomersEnable; }
            set
            {
                isSyncCustomersEnable = value;
                RaisePropertyChanged(nameof(IsSyncCustomersEnable));
            }
        }

        public bool IsSyncCustomerGroupsEnable
        {
            get { return isSyncCustomerGroupsEnable; }
            set
            {
                isSyncCustomerGroupsEnable = value;
                RaisePropertyChanged(nameof(IsSyncCustomerGroupsEnable));
            }
        }




        /// <summary>
        /// Initializes a new instance of the CampaignMonitorIntegrationViewModel class.
        /// </summary>
        [ImportingConstructor]
        public CampaignMonitorIntegrationViewModel()
        {
            // Commands are created in the constructor so bindings find them at once; MEF property
            // imports are only set after construction.
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.SyncCustomersCommand = new DelegateCommand(OnSyncCustomers);
            this.SyncListsCommand = new DelegateCommand(OnSyncLists);
        }
        #region Functions

        /// <summary>
        /// Method to be called when the view has been loaded.
        /// </summary>
        private void ViewLoaded()
        {
            this.IsBusy = true;

            // Needs SelectedCourse and its Club to be non-null, or the club id lookup throws
            // before any request is sent.
            POSDataAccess.GetCampaignMonitorIntegration(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
			{
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						// Status 1 means a record was found; any other status, or a null result,
						// leaves APIKey, ClientId and the list id at their previous values and
						// only clears IsBusy.
						var response = JsonConvert.DeserializeObject<CampaignResponse>(xx.Content);
						if (response != null && response.Status == 1)
						{
							// When Status is 1, the Record and its campaignIntegration are
							// expected to be present; all three values are copied from that one
							// object.
							APIKey = response.Record.campaignIntegration.APIKey;
							ClientId = response.Record.campaignIntegration.ClientId;
							DefaultCampaignMonitorListId = response.Record.campaignIntegration.DefaultCampaignMonitorListId;
						}
						// On this path IsBusy is cleared inside the dispatched action after
						// the fields are set.
						this.IsBusy = false;
					}));
				}
				else
				{
					// On a non-OK status code nothing is parsed and the fields stay unchanged.
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						this.IsBusy = false;
					}));
				}
			});
        }

        /// <summary>
        /// Checks run in order (API key, then client id, then list id), and the first empty or null
        /// value shows its message and returns before IsBusy is set, so no request is made.
        /// </summary>
        public void SaveCampaignMonitor(long clubId, string apiKey, string clientId)
        {
            if (string.IsNullOrEmpty(apiKey))
            {
                MessageBox.Show("API Key is required");
                return;
            }
            if (string.IsNullOrEmpty(clientId))
            {
                MessageBox.Show("clientId is required");
                return;
            }
            if (string.IsNullOrEmpty(defaultCampaignMonitorListId))
            {
                MessageBox.Show("Default CampaignMonitor List Id is required");
                return;
            }
            this.IsBusy = true;
            // The anonymous object's member names are taken from the variable names: clubId,
            // apiKey, clientId and defaultCampaignMonitorListId.
            POSDataAccess.SaveCampaignMonitorIntegration(new { clubId, apiKey, clientId, defaultCampaignMonitorListId }, xx =>
            {
                // Busy is cleared at the start of the callback, whatever the outcome.
                this.IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Status 1 queues a success alert and Status 0 shows the server's Message; any
                    // other status shows nothing.
                    var res = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                    if (res.Status == 1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert("Campaign Monitor Integration Saved Successfully");
                        }));
                    }
                    if (res.Status == 0)
					{
                        AlertManager.ShowAlert(res.Message);
                    }
                    return;
                }
                else
                {
                    // A non-OK HTTP status gets a generic RadWindow alert instead of the server's
                    // text.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Something went wrong");
                    }));
                }
                return;
            });
        }

        /// <summary>
        /// Both flags start true, so both sync actions are available when the view opens.
        /// </summary>
        private bool isSyncCustomersEnable = true;
        private bool isSyncCustomerGroupsEnable = true;
        private void OnSyncCustomers()
        {
            // The button is disabled before the request. On an OK reply it is re-enabled only
            // inside the dispatched action, after the alert, so a second click cannot start until
            // the message is shown.
            IsSyncCustomersEnable = false;
            this.IsBusy = true;
            // With no selected course the method returns here, before any request is sent.
            var rec = ApplicationData.Instance.SelectedCourse; if (rec == null) return;
            POSDataAccess.SyncCustomersCampaignMonitor(rec.Club.ClubId, xx =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Expects a top-level "Message" token in the JSON body; for example,
                        // {"Message":"Done"} shows "Done".
                        JObject o = JObject.Parse(xx.Content);
                        AlertManager.ShowAlert(o.SelectToken("Message").Value<JValue>().ToString());
                        IsSyncCustomersEnable = true;
                    }));
                    return;
                }
                // Non-OK replies re-enable the button at once and show no alert.
                IsSyncCustomersEnable = true;
                return;
            });
        }
        /// <summary>
        /// Mirrors OnSyncCustomers but calls SyncListCampaignMonitor and gates on
        /// IsSyncCustomerGroupsEnable, so the two syncs can run at the same time.
        /// </summary>
        private void OnSyncLists()
        {
            IsSyncCustomerGroupsEnable = false;
            this.IsBusy = true;
            var rec = ApplicationData.Instance.SelectedCourse; if (rec == null) return;
            POSDataAccess.SyncListCampaignMonitor(rec.Club.ClubId, xx =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Parses the same top-level "Message" token as the customer sync, then
                        // re-enables the button after the alert.
                        JObject o = JObject.Parse(xx.Content);
                        AlertManager.ShowAlert(o.SelectToken("Message").Value<JValue>().ToString());
                        IsSyncCustomerGroupsEnable = true;
                    }));
                    return;
                }
                IsSyncCustomerGroupsEnable = true;
                return;
            });
        }



        #endregion Functions

        #region IPartImportsSatisfiedNotification Members
        /// <summary>
        /// Method to be called when MEF has completed its imports.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
        #endregion IPartImportsSatisfiedNotification Members
    }
}

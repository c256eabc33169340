
/*
 * Drives the event settings tab: on view load it fetches the club's inventory departments, puts a
 * placeholder first and preselects the department stored in the local settings. When the user
 * picks a real department, it posts that choice to the server and, after an OK reply, writes it
 * back to the local settings. A second value, the date-specific event ledger adjustment flag, is
 * read from the local settings when the view model is built and is posted whenever its command
 * runs. Server calls report through callbacks, and most updates to bound properties are marshalled
 * onto the UI dispatcher before they are applied.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views.Settings;

using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF so the view can get it from the container. The imported Prism services are
    /// property imports, so they are only set after the constructor has run.
    /// </summary>
    [Export(typeof(EventSettingsTabViewModel))]
    public class EventSettingsTabViewModel : ViewModelBase
    {
        #region Fields 
        private bool isBusy;
        private InventoryDepartment selectedDepartment;
        private ObservableCollection<InventoryDepartment> departments;
        private bool allowDateSpecificEventLedgerAdjustments;
        #endregion
        #region Imports
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion
        #region Commands
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SelectionChangedCommand { get; set; }
        public ICommand AllowDateSpecificEventLedgerAdjustmentsCommand { get; set; }
        #endregion
        #region Properties
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        public InventoryDepartment SelectedDepartment
        {
            get
            {
                return selectedDepartment;

            }
            set
            {
                selectedDepartment = value;
                RaisePropertyChanged("SelectedDepartment");
            }
        }
        public ObservableCollection<InventoryDepartment> Departments
        {
            get
            {
                return departments;
            }
            set
            {
                departments = value;
                RaisePropertyChanged("Departments");
            }
        }
        public bool AllowDateSpecificEventLedgerAdjustments
        {
            get
            {
                return allowDateSpecificEventLedgerAdjustments;
            }
            set
            {
                allowDateSpecificEventLedgerAdjustments = value;
                RaisePropertyChanged("AllowDateSpecificEventLedgerAdjustments");
            }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Commands are wired and the stored flag is read here, before any view binds, so the
        /// control shows the stored value on first display.
        /// </summary>
        public EventSettingsTabViewModel()
        {
            InitCommand();
        }

        #endregion

        #region Command Initialization
        public void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            SelectionChangedCommand = new DelegateCommand(this.SaveOnSelection);
            AllowDateSpecificEventLedgerAdjustmentsCommand = new DelegateCommand(OnAllowDateSpecificEventLedgerAdjustments);
            // Convert.ToBoolean turns a null setting into false, so the flag starts off when
            // nothing has been stored.
            AllowDateSpecificEventLedgerAdjustments = Convert.ToBoolean(ApplicationData.Instance.Settings.AllowDateSpecificEventLedgerAdjustments);
        }

        /// <summary>
        /// Sends the property's current value, so the bound control must have updated
        /// AllowDateSpecificEventLedgerAdjustments before the command fires; bool.ToString gives
        /// "True" or "False" as the mode. The reply is read as raw JSON through its Status and
        /// Message tokens. A non-OK reply produces no alert and changes nothing.
        /// </summary>
        private void OnAllowDateSpecificEventLedgerAdjustments(object obj)
        {
            POSDataAccess.SaveAppSettings(new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                userId = DataAccess.GetLoggedInUser().Id,
                mode = AllowDateSpecificEventLedgerAdjustments.ToString()
            }, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The request callback may run off the UI thread, so the alert and the bound
                    // property are updated through the dispatcher.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        var resp = JObject.Parse(xx.Content);
                        long status = long.Parse(resp.SelectToken("Status").Value<JValue>().ToString());
                        var message = resp.SelectToken("Message").Value<JValue>();
                        AlertManager.ShowAlert(message.ToString(), null, 2000);

                        if (status == 0)
                        {
                            AllowDateSpecificEventLedgerAdjustments = resp.HasValues;
                        }
                        // This writes AllowDateSpecificEventLedgerAdjustments, the setting the
                        // constructor reads. The write runs whatever the status.
                        ApplicationData.Instance.Settings.AllowDateSpecificEventLedgerAdjustments = AllowDateSpecificEventLedgerAdjustments;
                    });
                }
            });
        }

        #endregion
        #region Event OnViewLoaded
        /// <summary>
        /// Runs every time the view's loaded command fires, so the department list and its
        /// selection are fetched again on each load.
        /// </summary>
        private void OnViewLoaded(object obj)
        {
            LoadData();
        }


        #endregion
        #region Event SaveOnSelection
        /// <summary>
        /// Only a real department with an Id above 0 is saved; the placeholder row that LoadData
        /// inserts has Id 0, so choosing it sends nothing. Example: picking department 12 posts
        /// mode "12", and after an OK reply the local DefaultDepartmentForEventMenu becomes "12".
        /// </summary>
        public void SaveOnSelection(object obj)
        {
            if (SelectedDepartment != null)
            {
                if (SelectedDepartment.Id > 0)
                {
                    var model = new
                    {
                        clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        userId = DataAccess.GetLoggedInUser().Id,
                        mode = SelectedDepartment.Id.ToString()
                    };
                    // IsBusy is cleared on every path except a 401, after which it stays true.
                    this.IsBusy = true;

                    POSDataAccess.SaveAppSettings(model, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }

                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                            {
                                var result = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                                AlertManager.ShowAlert(result.Message, null, 2000);
                                // Stored only after the server accepts it, so the next LoadData
                                // preselects this department.
                                ApplicationData.Instance.Settings.DefaultDepartmentForEventMenu = SelectedDepartment.Id.ToString();
                                IsBusy = false;
                            });
                        }
                        else
                        {
                            // A reply that is neither OK nor 401 just clears the busy flag: no
                            // alert is shown and the local setting keeps its old value.
                            this.IsBusy = false;
                        }
                    });
                }
            }

        }
        #endregion
        #region Load Data
        /// <summary>
        /// The stored default is read before the request so that the callback can match it against
        /// the fetched list. Convert.ToInt64 turns a null setting into 0, which matches the
        /// placeholder row.
        /// </summary>
        public void LoadData()
        {
            this.IsBusy = true;
            long departmentId = Convert.ToInt64(ApplicationData.Instance.Settings.DefaultDepartmentForEventMenu);
            POSDataAccess.GetDapartmentListForDropDown(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        var result = JsonConvert.DeserializeObject<InventoryManagementResponseBody>(xx.Content);
                        if (result.Record != null)
                        {
                            // A new collection replaces the old one, so each load rebuilds the
                            // list instead of adding to it.
                            this.Departments = new ObservableCollection<InventoryDepartment>(result.Record.Departments);
                            // The placeholder sits at index 0 with Id 0, which SaveOnSelection
                            // skips.
                            this.Departments.Insert(0, new InventoryDepartment { Id = 0, Name = "-- Select Department --" });
                            // Example: with a stored "7" and a department with Id 7 in the reply,
                            // that department is selected. If no department has Id 7, the fallback
                            // picks the placeholder at index 0.
                            this.SelectedDepartment = this.Departments.FirstOrDefault(x => x.Id == departmentId);
                            if (this.SelectedDepartment == null)
                                this.SelectedDepartment = this.Departments.FirstOrDefault();
                            this.IsBusy = false;
                        }
                        this.IsBusy = false;
                    });
                }
                else
                {
                    // Any status other than OK or 401 goes to the shared error handler, and the
                    // list keeps whatever it held before.
                    HandleUnprocessableResponseErrorMessage();
                    this.IsBusy = false;
                }
            });
        }
        #endregion
    }
}

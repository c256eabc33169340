/*
 * Drives a settings screen that turns Synergy accounting sync on or off for the current club,
 * chooses the Synergy company and subledger it uses, and sets two journal-entry flags. Loading the
 * view fetches the club's companies from the server. It then restores each toggle and selection
 * from the cached string values in ApplicationData.Instance.Settings, fetching the stored
 * company's subledgers before the stored subledger code can be matched. Each command saves one
 * setting through POSDataAccess.SaveAppSettings along with the club id and the logged-in user's
 * id. The callback logs out on 401, shows the server's message on 200, and, when Status is 1,
 * copies the returned value back into that cache.
 */
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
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

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Synergy Integration Settings
    /// </summary>
    [Export(typeof(SynergyIntegrationSettingsViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class SynergyIntegrationSettingsViewModel : ViewModelBase
    {
        #region Data members

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(Views.Settings.SynergyIntegrationSettingsView));

        #endregion Data members

        #region Properties

        /// <summary>
        /// This property represents object of IRegionManager to be used in the ViewModel
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// This property represents reference of IServiceLocator 
        /// </summary>
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// This property represents subsection load command
        /// </summary>
        public ICommand OnViewLoadCommand { get; set; }

        /// <summary>
        /// This property represents save command
        /// </summary>
        public ICommand ActivateSynergySyncCommand { get; set; }

        /// <summary>
        /// This property represents save command
        /// </summary>
        public ICommand JournalEntryByLocationCommand { get; set; }
        /// <summary>
        /// This property represents save command
        /// </summary>
        public ICommand EnableCOGSJournalEntryCommand { get; set; }

        /// <summary>
        /// This property represents save command
        /// </summary>
        public ICommand SynergyCompanySelectedCommand { get; set; }

        /// <summary>
        /// This property represents save command
        /// </summary>
        public ICommand SynergySubledgerSelectedCommand { get; set; }

        /// <summary>
        /// This property represents the flag for toggle Progress control visibility
        /// </summary>
        private bool isBusy;

        /// <summary>
        /// To get or set the busy for next button
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                // Every setter in this class stores the value and raises PropertyChanged with a
                // literal name, even when the value is unchanged; the literal must match the
                // property name exactly or bound controls will not refresh.
                isBusy = value;
                // Busy is set to true only by the five save handlers; the two load methods only
                // ever clear it, and they do so on every branch they take.
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// This property represents the flag for to get or set flag EnableSynergyAccounting
        /// </summary>
        private bool activateSynergySync;

        /// <summary>
        /// To get or set the flag EnableSynergyAccounting
        /// </summary>
        public bool ActivateSynergySync
        {
            get
            {
                return activateSynergySync;
            }
            set
            {
                // The setter itself sends nothing to the server; saving happens in
                // OnSaveSynergyIntegration, which reads this value when ActivateSynergySyncCommand
                // executes.
                activateSynergySync = value;
                RaisePropertyChanged("ActivateSynergySync");
            }
        }

        /// <summary>
        /// This property represents the flag for to get or set flagEnableSeparateJournalEntrySetupbyTerminalLocation
        /// </summary>
        private bool journalEntryByLocation;

        /// <summary>
        /// To get or set the flagEnableSeparateJournalEntrySetupbyTerminalLocation
        /// </summary>
        public bool JournalEntryByLocation
        {
            get
            {
                return journalEntryByLocation;
            }
            set
            {
                journalEntryByLocation = value;
                RaisePropertyChanged("JournalEntryByLocation");
            }
        }
        /// <summary>
        /// This property represents the flag for to get or set flag EnableCOGSJournalEntry
        /// </summary>
        private bool enableCOGSJournalEntry;

        /// <summary>
        /// To get or set the flag EnableCOGSJournalEntry
        /// </summary>
        public bool EnableCOGSJournalEntry
        {
            get
            {
                return enableCOGSJournalEntry;
            }
            set
            {
                enableCOGSJournalEntry = value;
                RaisePropertyChanged("EnableCOGSJournalEntry");
            }
        }
        /// <summary>
        /// This property represents the flag for to get or set flag IsCompanySelected
        /// </summary>
        private bool isCompanySelected;

        /// <summary>
        /// To get or set the flag IsCompanySelected
        /// </summary>
        public bool IsCompanySelected
        {
            get
            {
                return isCompanySelected;
            }
            set
            {
                // Becomes true only when OnSaveSynergyCompanySelected runs with sync active, and
                // is reset to false by both save handlers when sync is off; OnViewLoad never sets
                // it, so after a load it stays false even when a stored company is restored.
                isCompanySelected = value;
                RaisePropertyChanged("IsCompanySelected");
            }
        }

        /// <summary>
        /// Holds the company restored by OnViewLoad or chosen by the user; OnSaveSynergyIntegration
        /// clears it to null when sync is switched off, and OnSaveSynergyCompanySelected does
        /// nothing while it is null.
        /// </summary>
        SynergyCompany _selectedCompany;
        /// <summary>
        /// To get or set the SynergyCompany SelectedCompany
        /// </summary>
        public SynergyCompany SelectedCompany
        {
            get
            {
                return _selectedCompany;
            }
            set
            {
                _selectedCompany = value;
                RaisePropertyChanged("SelectedCompany");
            }
        }

        /// <summary>
        /// Set from the stored subledger code in OnViewLoad or by the user;
        /// OnSaveSynergySubledgerSelected skips saving while it is null, and loading another
        /// company's subledgers replaces the list without clearing this field.
        /// </summary>
        SynergySubledger _selectedSubledger;
        /// <summary>
        /// To get or set the SynergySubledger SelectedSubledger
        /// </summary>
        public SynergySubledger SelectedSubledger
        {
            get
            {
                return _selectedSubledger;
            }
            set
            {
                _selectedSubledger = value;
                RaisePropertyChanged("SelectedSubledger");
            }
        }

        /// <summary>
        /// Replaced as a whole collection by LoadSynergyCompanies rather than filled item by item,
        /// so the setter's change notification is what makes bound lists show new data; it stays
        /// null if the company request never succeeds, which OnViewLoad tolerates through its
        /// null-conditional lookup.
        /// </summary>
        ObservableCollection<SynergyCompany> companies;
        /// <summary>
        /// To get or set the Synergy companies
        /// </summary>
        public ObservableCollection<SynergyCompany> SynergyCompanies
        {
            get
            {
                return companies;
            }
            set
            {
                companies = value;
                RaisePropertyChanged("SynergyCompanies");
            }
        }

        /// <summary>
        /// Null until the first successful subledger fetch in this instance; OnViewLoad relies on
        /// that to skip restoring a subledger when no company was restored.
        /// </summary>
        ObservableCollection<SynergySubledger> subledgers;
        /// <summary>
        /// To get or set the Synergy subledgers
        /// </summary>
        public ObservableCollection<SynergySubledger> SynergySubledgers
        {
            get
            {
                return subledgers;
            }
            set
            {
                subledgers = value;
                RaisePropertyChanged("SynergySubledgers");
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SynergyIntegrationSettingsViewModel" /> class.
        /// </summary>
        public SynergyIntegrationSettingsViewModel()
        {
            // Each DelegateCommand is built without a can-execute delegate, so all six commands
            // are always enabled; the checks for a missing selection sit inside the handlers
            // instead.
            this.OnViewLoadCommand = new DelegateCommand(OnViewLoad);
            this.ActivateSynergySyncCommand = new DelegateCommand(OnSaveSynergyIntegration);
            this.JournalEntryByLocationCommand = new DelegateCommand(OnSaveJournalEntryByLocation);
            this.EnableCOGSJournalEntryCommand = new DelegateCommand(OnSaveEnableCOGSJournalEntry);
            this.SynergyCompanySelectedCommand = new DelegateCommand(OnSaveSynergyCompanySelected);
            this.SynergySubledgerSelectedCommand = new DelegateCommand(OnSaveSynergySubledgerSelected);
        }

        #endregion Constructor

        #region Private methods

        /// <summary>
        /// On Load method
        /// </summary>
        private async void OnViewLoad()
        {
            // Awaited first so SynergyCompanies is filled before the stored company code is
            // matched against it; the returned flag is discarded, so the rest of this method still
            // runs after a 401 logout or a failed fetch.
            await LoadSynergyCompanies();
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.EnableSynergyAccounting))
            {
                // Convert.ToBoolean on a string accepts "true" or "false" in any letter case and
                // throws FormatException for other text; calling ToString on the string returns
                // the same string.
                ActivateSynergySync = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableSynergyAccounting.ToString());
            }
            // The block is entered when a company name is stored, but the match itself uses the
            // stored company code; for example, a stored code "01" selects the list entry whose
            // CompanyCode is "01", and nothing is selected if no entry has that code.
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergyCompanyName))
            {
                if (SynergyCompanies?.FirstOrDefault(x => x.CompanyCode == ApplicationData.Instance.Settings.SynergyCompanyCode) != null)
                {
                    SelectedCompany = SynergyCompanies.FirstOrDefault(x => x.CompanyCode == ApplicationData.Instance.Settings.SynergyCompanyCode);
                    // Subledgers are fetched here, before the stored subledger code is checked
                    // below, because this call is what fills SynergySubledgers during the load; if
                    // no company matched, the subledger block finds a null list and selects
                    // nothing.
                    await LoadSynergyCompanySubledgers(SelectedCompany.CompanyCode);
                }
            }
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.SynergySubledgerCode))
            {
                // The null-conditional operator turns a missing list into a null result, so the
                // comparison with null skips the selection instead of throwing; the same lookup
                // then runs a second time to assign the match.
                if (SynergySubledgers?.FirstOrDefault(x => x.SubledgerCode == ApplicationData.Instance.Settings.SynergySubledgerCode) != null)
                {
                    SelectedSubledger = SynergySubledgers.FirstOrDefault(x => x.SubledgerCode == ApplicationData.Instance.Settings.SynergySubledgerCode);
                }
            }
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.EnableSeparateJournalEntrySetupbyTerminalLocation))
            {
                // Same string-to-bool conversion as above; a null or empty stored value leaves the
                // flag at its default of false.
                JournalEntryByLocation = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableSeparateJournalEntrySetupbyTerminalLocation.ToString());
            }
            if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.EnableCOGSJournalEntry))
            {
                EnableCOGSJournalEntry = Convert.ToBoolean(ApplicationData.Instance.Settings.EnableCOGSJournalEntry.ToString());
            }
        }
        /// <summary>
        /// This method will fetch the subledgers of the given company from the server
        /// </summary>
        /// <returns>Task</returns>
        private async Task<bool> LoadSynergyCompanySubledgers(string companyCode)
        {
            // The request carries the current club's id and the given company code. Its response
            // is handled by status code: 401 logs out and returns false, 200 fills the list, and
            // any other status shows the generic error but still returns true.
            IRestResponse result = await POSApp.Data.Repository.POSDataAccess.GetSynergySubledgers(ApplicationData.Instance.SelectedCourse.Club.ClubId, companyCode);
            if (result.StatusCode.Equals(HttpStatusCode.Unauthorized))
            {
                this.LogoutonUnAuthorizedAccess();
                IsBusy = false;
                return false;
            }
            if (result.StatusCode.Equals(HttpStatusCode.OK))
            {
                // Awaiting the DispatcherOperation makes this method finish only after the
                // collection has been replaced on the UI thread, so the subledger match that
                // follows in OnViewLoad sees the new list.
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var responseBody = JsonConvert.DeserializeObject<SynergySubledgerResponseBody>(result.Content);
                    if (responseBody != null && responseBody.Record != null)
                    {
                        // Add the subledgers to the list
                        if (responseBody.Record.SynergySubledger != null)
                        {
                            // A body whose Record exists but whose subledger list is null leaves
                            // the previous collection in place, which may still hold another
                            // company's subledgers.
                            SynergySubledgers = new ObservableCollection<SynergySubledger>(responseBody.Record.SynergySubledger);
                        }
                    }
                    else
                    {
                        // A null body or null Record substitutes a one-item list whose code and
                        // name are both "N/A", so the picker is not empty in that case; picking
                        // that item would save "N/A" as the subledger code through
                        // OnSaveSynergySubledgerSelected.
                        SynergySubledgers = new ObservableCollection<SynergySubledger>(new List<SynergySubledger>() { new SynergySubledger() { SubledgerCode = "N/A", SubledgerName = "N/A" } });
                    }
                    IsBusy = false;
                }));
            }
            else
            {
                // Statuses other than 200 and 401 reach this branch, and the list keeps whatever
                // it held before.
                HandleUnprocessableResponseErrorMessage(true, null);
                IsBusy = false;
            }
            // Also returned after the error branch, so a caller can tell only the 401 case apart
            // from the rest.
            return true;
        }

        /// <summary>
        /// This method will fetch all the Companies from the server
        /// </summary>
        /// <returns>Task</returns>
        private async Task<bool> LoadSynergyCompanies()
        {
            // Same status handling as LoadSynergyCompanySubledgers; this request is keyed only by
            // the current club's id.
            IRestResponse response = await POSApp.Data.Repository.POSDataAccess.GetSynergyCompanies(ApplicationData.Instance.SelectedCourse.Club.ClubId);
            if (response.StatusCode.Equals(HttpStatusCode.Unauthorized))
            {
                this.LogoutonUnAuthorizedAccess();
                IsBusy = false;
                return false;
            }
            if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
            {
                // Awaited for the same reason as in the subledger load: OnViewLoad matches the
                // stored company code as soon as this method returns.
                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Deserialize the json string into the response object.
                    var responseBody = JsonConvert.DeserializeObject<SynergyCompanyListResponseBody>(response.Content);
                    // All three levels must be non-null before the list is replaced; there is no
                    // "N/A" placeholder here, so a missing list shows the error and leaves
                    // SynergyCompanies unchanged, which is null on a first load.
                    if (responseBody != null && responseBody.Record != null && responseBody.Record.SynergyCompany != null)
                    {
                        // Add the companies to the list
                        SynergyCompanies = new ObservableCollection<SynergyCompany>(responseBody.Record.SynergyCompany);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                    }
                    IsBusy = false;
                }));
            }
            else
            {
                HandleUnprocessableResponseErrorMessage(true, null);
                IsBusy = false;
            }
            return true;
        }

        /// <summary>
        /// Save system settings
        /// </summary>
        /// <returns></returns>
        private void OnSaveSynergyIntegration()
        {
            // Busy is raised before the request and cleared on each branch of the response
            // callback.
            IsBusy = true;
            long settingUserId = (long)Convert.ToDouble(POSApp.Data.Repository.DataAccess.GetLoggedInUser().Id);
            // The payload carries only the club id, this one setting and the modifying user, so
            // each command sends a single setting rather than the whole settings record.
            POSApp.Data.Repository.POSDataAccess.SaveAppSettings(new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                enableSynergyAccounting = ActivateSynergySync,
                lastModifiedBy = settingUserId
            }, (xx) =>
            {
                // The 401 path logs out and clears busy on the callback's own thread, while the
                // other paths marshal to the UI thread through the dispatcher before touching
                // bound state.
                if (xx.StatusCode.Equals(HttpStatusCode.Unauthorized))
                {
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Deserialized inside the dispatched action; the server's message is shown
                        // for every 200 reply, whether or not Status is 1.
                        var results = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                        AlertManager.ShowAlert(results.Message, null, 2000);
                        IsBusy = false;
                        // Only a Status of 1 copies the server's returned value into the cached
                        // settings that OnViewLoad reads; any other status leaves the cache
                        // unchanged while the checkbox keeps the user's new value, so the two can
                        // differ until the view loads again.
                        if (results.Status == 1)
                        {
                            ApplicationData.Instance.Settings.EnableSynergyAccounting = results.Record.EnableSynergyAccounting;
                        }
                    }));
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                        IsBusy = false;
                    }));
                }
            });
            // These lines do not wait on or check the callback's outcome, so switching sync off
            // clears the company selection locally even when the server rejects the change.
            if (!ActivateSynergySync)
            {
                IsCompanySelected = false;
                // Clearing SelectedCompany leaves SelectedSubledger and both stored company values
                // in ApplicationData as they were.
                SelectedCompany = null;
            }
        }

        /// <summary>
        /// Save system settings
        /// </summary>
        /// <returns></returns>
        private void OnSaveJournalEntryByLocation()
        {
            // Same request and response pattern as OnSaveSynergyIntegration, here sending
            // JournalEntryByLocation as enableSeparateJournalEntrySetupbyTerminalLocation.
            IsBusy = true;
            long settingUserId = (long)Convert.ToDouble(POSApp.Data.Repository.DataAccess.GetLoggedInUser().Id);
            POSApp.Data.Repository.POSDataAccess.SaveAppSettings(new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                enableSeparateJournalEntrySetupbyTerminalLocation = JournalEntryByLocation,
                lastModifiedBy = settingUserId
            }, (xx) =>
            {
                if (xx.StatusCode.Equals(HttpStatusCode.Unauthorized))
                {
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var results = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                        AlertManager.ShowAlert(results.Message, null, 2000);
                        IsBusy = false;
                        if (results.Status == 1)
                        {
                            // The cache is updated from the server's Record, not from the local
                            // property, so it holds whatever value the server reports having
                            // saved.
                            ApplicationData.Instance.Settings.EnableSeparateJournalEntrySetupbyTerminalLocation = results.Record.EnableSeparateJournalEntrySetupbyTerminalLocation;
                        }
                    }));
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                        IsBusy = false;
                    }));
                }
            });
        }

        /// <summary>
        /// Save system settings
        /// </summary>
        /// <returns></returns>
        private void OnSaveEnableCOGSJournalEntry()
        {
            // Same pattern again, sending EnableCOGSJournalEntry as enableCOGSJournalEntry.
            IsBusy = true;
            long settingUserId = (long)Convert.ToDouble(POSApp.Data.Repository.DataAccess.GetLoggedInUser().Id);
            POSApp.Data.Repository.POSDataAccess.SaveAppSettings(new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                enableCOGSJournalEntry = EnableCOGSJournalEntry,
                lastModifiedBy = settingUserId
            }, (xx) =>
            {
                if (xx.StatusCode.Equals(HttpStatusCode.Unauthorized))
                {
                    this.LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var results = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                        AlertManager.ShowAlert(results.Message, null, 2000);
                        IsBusy = false;
                        if (results.Status == 1)
                        {
                            // On Status 1 the cached flag takes the server's value, which the next
                            // OnViewLoad converts back to a bool.
                            ApplicationData.Instance.Settings.EnableCOGSJournalEntry = results.Record.EnableCOGSJournalEntry;
                        }
                    }));
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        HandleUnprocessableResponseErrorMessage(true, null);
                        IsBusy = false;
                    }));
                }
            });
        }

        /// <summary>
        /// Save system settings
        /// </summary>
        /// <returns></returns>
        private async void OnSaveSynergyCompanySelected()
        {
            // A null selection, such as after OnSaveSynergyIntegration has cleared it, makes this
            // command do nothing at all.
            if (SelectedCompany != null)
            {
                IsBusy = true;
                long settingUserId = (long)Convert.ToDouble(POSApp.Data.Repository.DataAccess.GetLoggedInUser().Id);
                // Both the company name and the code are sent because OnViewLoad tests the stored
                // name but matches by the stored code; on Status 1 both cached values are
                // refreshed together.
                POSApp.Data.Repository.POSDataAccess.SaveAppSettings(new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    synergyCompanyName = SelectedCompany.CompanyName,
                    synergyCompanyCode = SelectedCompany.CompanyCode,
                    lastModifiedBy = settingUserId
                }, (xx) =>
                {
                    if (xx.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        this.LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var results = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                            AlertManager.ShowAlert(results.Message, null, 2000);
                            IsBusy = false;
                            if (results.Status == 1)
                            {
                                ApplicationData.Instance.Settings.SynergyCompanyName = results.Record.SynergyCompanyName;
                                ApplicationData.Instance.Settings.SynergyCompanyCode = results.Record.SynergyCompanyCode;
                            }
                        }));
                    }
                    else
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            HandleUnprocessableResponseErrorMessage(true, null);
                            IsBusy = false;
                        }));
                    }
                });
                // Follows the current sync toggle, not the server's reply; with sync off the
                // company is still sent, but IsCompanySelected stays false and no subledgers are
                // fetched.
                if (!ActivateSynergySync)
                {
                    IsCompanySelected = false;
                }
                else
                {
                    IsCompanySelected = true;
                    // Fetches the newly chosen company's subledgers; SelectedSubledger is not
                    // reset here, so it can still refer to an item from the previous company until
                    // another subledger is picked.
                    await LoadSynergyCompanySubledgers(SelectedCompany.CompanyCode);
                }
            }
        }

        /// <summary>
        /// Save system settings
        /// </summary>
        /// <returns></returns>
        private void OnSaveSynergySubledgerSelected()
        {
            // A null SelectedSubledger skips the save, so clearing the picker sends nothing to the
            // server.
            if (SelectedSubledger != null)
            {
                IsBusy = true;
                long settingUserId = (long)Convert.ToDouble(POSApp.Data.Repository.DataAccess.GetLoggedInUser().Id);
                // Only the subledger code is sent and cached, and OnViewLoad restores the
                // selection by that code alone.
                POSApp.Data.Repository.POSDataAccess.SaveAppSettings(new
                {
                    clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    synergySubledgerCode = SelectedSubledger.SubledgerCode,
                    lastModifiedBy = settingUserId
                }, (xx) =>
                {
                    if (xx.StatusCode.Equals(HttpStatusCode.Unauthorized))
                    {
                        this.LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var results = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                            AlertManager.ShowAlert(results.Message, null, 2000);
                            IsBusy = false;
                            if (results.Status == 1)
                            {
                                // On Status 1 the cache takes the code the server returned, which
                                // OnViewLoad matches against the list fetched for the stored
                                // company.
                                ApplicationData.Instance.Settings.SynergySubledgerCode = results.Record.SynergySubledgerCode;
                            }
                        }));
                    }
                    else
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            HandleUnprocessableResponseErrorMessage(true, null);
                            IsBusy = false;
                        }));
                    }
                });
            }
        }
        #endregion Private methods
    }
}

/*
 * Backs a settings tab that loads, enables and disables a range integration for the current club
 * through POSDataAccess calls. Each network method sets IsBusy, passes an anonymous request object
 * and a callback, and in that callback uses the application dispatcher to read the JSON reply,
 * update bound properties and show alerts. ViewLoaded fills the credentials, integration type and
 * URLs from the server. The two SaveErangeSettings overloads either send those values back to
 * enable the service or send only the club id to disable it, and both set the shared
 * ApplicationData.Instance.IsErangeAvailable flag from the reply. CreateLsOrder asks the server
 * for an order and opens a page for the returned order id.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using MvvmValidation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views;
using RestSharp;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using System.Net;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so each tab holds its own fields
    /// and busy flag.
    /// </summary>
    [Export(typeof(ErangeTabViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class ErangeTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Private Fields

        /// <summary>
        /// Starts as an empty collection from the constructor, and nothing else in this class fills
        /// it.
        /// </summary>
        private ObservableCollection<SubCategory> snackItems;
        /// <summary>
        /// Hold the three range-item strings as the view sets them; no method here parses them or
        /// puts them in a request.
        /// </summary>
        private string erangeItemMin;
        private string erangeItemMedium;
        private string erangeItemMax;

        #endregion Private Fields

        #region Commands

        public ICommand SaveErangeCommand { get; set; }
        /// <summary>
        /// The constructor binds this to ViewLoaded, which fetches the saved settings from the
        /// server.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CreateLsOrderCommand { get; set; }

        #endregion Commands

        #region Properties

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// MEF sets these property imports after the constructor has run, so they are not available
        /// inside it.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private string userName;
        /// <summary>
        /// Filled by ViewLoaded from the server record; the save methods take credentials as
        /// parameters rather than reading this property.
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged(nameof(UserName));
            }
        }

        private string _password;
        /// <summary>
        /// Filled by ViewLoaded together with UserName; like UserName, no save method reads it.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }

        public string ErangeItemMin
        {
            get { return erangeItemMin; }
            set
            {
                erangeItemMin = value;
                RaisePropertyChanged(nameof(ErangeItemMin));
            }
        }

        public string ErangeItemMedium
        {
            get { return erangeItemMedium; }
            set
            {
                erangeItemMedium = value;
                RaisePropertyChanged(nameof(ErangeItemMedium));
            }
        }

        public string ErangeItemMax
        {
            get { return erangeItemMax; }
            set
            {
                erangeItemMax = value;
                RaisePropertyChanged(nameof(ErangeItemMax));
            }
        }

        private bool isAddRange;
        public bool IsAddRange
        {
            get { return isAddRange; }
            set
            {
                isAddRange = value;
                RaisePropertyChanged(nameof(IsAddRange));
            }
        }

        private bool isBusy;
        /// <summary>
        /// Set true before each request and set false in that request's callback, for OK and non-OK
        /// status codes alike.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        protected ValidationHelper Validator { get; private set; }

        private string pwdTag;
        public string PwdTag
        {
            get { return pwdTag; }
            set
            {
                pwdTag = value;
                if (value != null)
                {
                    Validator.Validate(() => PwdTag);
                }
                RaisePropertyChanged(nameof(PwdTag));
            }
        }

        public ObservableCollection<SubCategory> SnackItems
        {
            get
            {
                return snackItems;
            }
            set
            {
                snackItems = value;
                RaisePropertyChanged(nameof(SnackItems));
            }
        }

        private ObservableCollection<IntegrationType> integrationTypes;
        public ObservableCollection<IntegrationType> IntegrationTypes
        {
            get
            {
                return integrationTypes;
            }
            set
            {
                integrationTypes = value;
                RaisePropertyChanged(nameof(IntegrationTypes));
            }
        }

        private IntegrationType selectedIntegrationType;
        /// <summary>
        /// Holds one of the two entries built in the constructor, or null when ViewLoaded finds no
        /// matching name.
        /// </summary>
        public IntegrationType SelectedIntegrationType
        {
            get
            {
                return selectedIntegrationType;
            }
            set
            {
                selectedIntegrationType = value;
                // Choosing DLL clears both URLs, so the next enable request sends null Url and
                // BackupUrl unless they are typed again. The null-conditional lets a null
                // selection through without clearing anything.
                if (value?.Name == "DLL")
                {
                    Url = null;
                    BackupUrl = null;
                }
                RaisePropertyChanged(nameof(SelectedIntegrationType));
            }
        }

        private string url;
        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                RaisePropertyChanged(nameof(Url));
            }
        }

        private string backupUrl;
        public string BackupUrl
        {
            get { return backupUrl; }
            set
            {
                backupUrl = value;
                RaisePropertyChanged(nameof(BackupUrl));
            }
        }
        #endregion Properties

        #region Constructor

        [ImportingConstructor]
        public ErangeTabViewModel()
        {
             // Builds only local state, because imports are not set yet: the two fixed integration
             // choices, an empty SnackItems and the load command.
             IntegrationTypes = new ObservableCollection<IntegrationType>();
            IntegrationTypes.Add(new IntegrationType() { Name = "DLL" });
            IntegrationTypes.Add(new IntegrationType() { Name = "URL" });
            SnackItems = new ObservableCollection<SubCategory>();
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }
        #endregion Constructor

        #region Methods
        public void OnImportsSatisfied()
        {

        }

        /// <summary>
        /// Enables the integration. It checks the credentials locally, then sends the club id,
        /// credentials, the selected type name and both URLs, and the server's Status decides
        /// IsErangeAvailable.
        /// </summary>
        public void SaveErangeSettings(string userName, string password, long clubid)
        {
            // Sent as an empty string when no integration type is selected.
            string integrationType = "";

            // Only null or empty values stop the request here, and whitespace passes. In that case
            // the method returns before IsBusy is set, so no busy state appears.
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                MessageBox.Show("Please enter correct username or password");
                return;
            }

            if (SelectedIntegrationType != null)
            {
                integrationType = SelectedIntegrationType.Name;
            }

            IsBusy = true;
            // The anonymous object's property names become the request fields. Url and BackupUrl
            // are read at call time, so they may be null after DLL was chosen.
            POSDataAccess.ErangeEnableSetting(new { clubId = clubid, Email = userName, Password = password,IntegrationType = integrationType,Url= Url ,BackupUrl=BackupUrl }, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The callback can run away from the UI thread, so deserializing, changing the
                    // shared flag and showing the alert all go through the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var responce = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                        if (responce != null )
                        {
                            // Any Status other than 1 marks the integration unavailable. For
                            // example, Status 0 sets the flag false and still shows the server's
                            // message below.
                            if (responce.Status == 1)
                            {
                                ApplicationData.Instance.IsErangeAvailable = true;
                            }
                            else
                            {
                                ApplicationData.Instance.IsErangeAvailable = false;
                            }
                            AlertManager.ShowAlert(responce.Message, "Fenvoria", 2000);
                        }
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AlertManager.ShowAlert("Settings could not be saved.", "Fenvoria", 2000);
                    }));
                }
            });

        }

        /// <summary>
        /// Asks the server for an order of the given bucket size for the current club. If the reply
        /// holds a Record, it opens a page for that record's orderID through Process.Start.
        /// </summary>
        public void CreateLsOrder(string bucketsize)
        {
            var bucketsizeval = bucketsize;
            IsBusy = true;
            // The chain SelectedCourse.Club.ClubId is dereferenced without null checks, so a
            // course with a club must already be selected.
            POSDataAccess.ERangeGenerateLsOrder(new { clubId = (long?)ApplicationData.Instance.SelectedCourse.Club.ClubId, bucketplaySize = bucketsizeval }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Deserialized as dynamic, so Record, orderID and Message are resolved by
                        // name at run time rather than checked against a model type.
                        var responce = JsonConvert.DeserializeObject<dynamic>(xx.Content);
                        if (responce != null)
                        {
                            if (responce.Record != null)
                            {
                                // Assigning to a string converts the JSON value. The id is then
                                // appended to the page address as the transaction_id query value.
                                string orderId = responce.Record.orderID;
                                Process.Start("https://us.lightspeedapp.com/register.php?form_name=load_transaction&transaction_id=" + orderId);
                            }
                            else
                            {
                                // Reached when the reply has no Record. The server's message is
                                // shown with no duration argument, unlike the alerts in the save
                                // methods.
                                AlertManager.ShowAlert(responce.Message.ToString(), "Fenvoria");
                            }
                        }
                        // IsBusy is reset once the OK response has been handled.
                        IsBusy = false;
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        AlertManager.ShowAlert("Order could not be created.", "Fenvoria");
                    }));
                }
            });
        }

        /// <summary>
        /// This overload, taking only clubid, disables the service. On Status 1 it clears
        /// ApplicationData.Instance.IsErangeAvailable and shows the success text; otherwise it
        /// shows the server's message.
        /// </summary>
        public void SaveErangeSettings(long clubid)
        {
            IsBusy = true;
            // Sends only the club id. As in the enable overload, IsBusy is reset at the start of
            // the callback, before the dispatcher hop.
            POSDataAccess.ErangeDisableSetting(new { clubId = clubid }, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var responce = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                        if (responce != null)
                        {
                            if (responce.Status == 1)
                            {
                                ApplicationData.Instance.IsErangeAvailable = false;
                                AlertManager.ShowAlert("Disabled Successfully..!!", "Fenvoria", 2000);
                            }
                            else
                            {
                                AlertManager.ShowAlert(responce.Message, "Fenvoria", 2000);
                            }
                        }
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AlertManager.ShowAlert("Settings could not be saved.", "Fenvoria", 2000);
                    }));
                }
            });

        }

        /// <summary>
        /// Loads the saved settings for the current club. Only a reply with Status 1 copies its
        /// record into the bound fields, so any other reply leaves the form as it was.
        /// </summary>
        private void ViewLoaded()
        {
            IsBusy = true;
            // Like CreateLsOrder, this needs SelectedCourse and its Club to be set, because the id
            // is read without null checks.
            POSDataAccess.GetErangeSetting(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var responce = JsonConvert.DeserializeObject<ErangeResponceBody>(xx.Content);
                        if (responce != null && responce.Status == 1)
                        {
                            UserName = responce.Record.UserName;
                            Password = responce.Record.Password;
                            // Matches the stored name against the two fixed entries, and an
                            // unknown or missing name selects nothing. This runs before the URL
                            // assignments: a stored DLL type first clears both URLs, and the next
                            // two lines then write the stored values back.
                            SelectedIntegrationType = IntegrationTypes?.Where(x => x.Name == responce.Record.IntegrationType).FirstOrDefault();
                            Url = responce.Record.Url;
                            BackupUrl = responce.Record.BackupUrl;
                        }
                        // IsBusy is cleared here for an OK response, and in the else branch
                        // below for any other status.
                        IsBusy = false;
                    }));
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                    }));
                }
            });

        }
        #endregion Methods
    }
}

/*
 * Backs the dialog that adds or edits one club communications email. The constructor copies an
 * existing record's name, email and membership flag into bindable properties, then builds a fixed
 * list of three email types and preselects the one matching the record. Saving checks the email
 * and the chosen type, builds a fresh record and sends it through POSDataAccess. The callback logs
 * out on Unauthorized. On OK it parses the reply on the UI dispatcher, then either closes the
 * dialog or shows the server's message.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditClubEmailViewModel))]
    public class AddEditClubEmailViewModel : ViewModelBase
    {

        /// <summary>
        /// The dialog window this model drives; it is closed only after a save whose reply has
        /// status 1 and a non-null record.
        /// </summary>
        AddClubEmail AddClubEmailView;

        /// <summary>
        /// Only this record's Id is sent back on save; a record created new in the constructor
        /// carries its default Id.
        /// </summary>
        CommunicationsEmail courseCommunicationsEmail;
        ObservableCollection<ActionStatus> _EmailsTypeList;
        ActionStatus selectedEmailsType;
        string _ScreenTitle;
        bool _useInCCMembershipEmails;
        string _CustomerName;
        string _Email;

        /// <summary>
        /// Set to true just before the dialog closes after a successful save.
        /// </summary>
        bool isAllDataLoaded;


        #region Properties

        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SaveClubEmailCommand { get; set; }

        public CommunicationsEmail CourseCommunicationsEmail
        {
            get { return courseCommunicationsEmail; }
            set
            {
                courseCommunicationsEmail = value;
                this.RaisePropertyChanged("CourseCommunicationsEmail");
            }
        }

        public ObservableCollection<ActionStatus> EmailsTypeList
        {
            get
            {
                return _EmailsTypeList;
            }
            set
            {
                _EmailsTypeList = value;
                RaisePropertyChanged("EmailsTypeList");
            }
        }

        public ActionStatus SelectedEmailsType
        {
            get
            {
                return selectedEmailsType;
            }
            set
            {
                selectedEmailsType = value;
                RaisePropertyChanged("SelectedEmailsType");
            }
        }

        public string ScreenTitle
        {
            get { return _ScreenTitle; }
            set
            {
                _ScreenTitle = value;
                RaisePropertyChanged("ScreenTitle");
            }
        }

        public bool UseInCCMembershipEmails
        {
            get
            {
                return _useInCCMembershipEmails;
            }
            set
            {
                _useInCCMembershipEmails = value;
                RaisePropertyChanged("UseInCCMembershipEmails");
            }
        }

        public string CustomerName
        {
            get
            {
                return _CustomerName;
            }
            set
            {
                _CustomerName = value;
                RaisePropertyChanged("CustomerName");
            }
        }

        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                _Email = value;
                RaisePropertyChanged("Email");
            }
        }

        public bool IsAllDataLoaded
        {
            get
            {
                return isAllDataLoaded;
            }
            set
            {
                isAllDataLoaded = value;
                RaisePropertyChanged("IsAllDataLoaded");
            }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// MEF supplies the view, the record to edit (null when adding) and the event aggregator.
        /// </summary>
        [ImportingConstructor]
        public AddEditClubEmailViewModel(AddClubEmail addClubEmail, CommunicationsEmail communicationsEmail, IEventAggregator eventAggregator)
        {
            // Because a record is always assigned here, the save and type-matching code can read
            // CourseCommunicationsEmail without a null check; when adding, the name, email and
            // flag properties keep their defaults.
            CourseCommunicationsEmail = new CommunicationsEmail();
            if (communicationsEmail != null)
            {
                CourseCommunicationsEmail = communicationsEmail;
                CustomerName = CourseCommunicationsEmail.Name;
                Email = CourseCommunicationsEmail.Email;
                UseInCCMembershipEmails = CourseCommunicationsEmail.UseInCCMembershipEmails;
            }

            AddClubEmailView = addClubEmail;
            // Replaces any imported EventAggregator with the one passed to the constructor.
            EventAggregator = eventAggregator;
            // Must run after CourseCommunicationsEmail is set, because the preselected type is
            // matched against that record's EmailType.
            LoadEmailTypes();
            InitCommand();
        }

        #endregion

        #region Methods

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveClubEmailCommand = new DelegateCommand(OnSaveClubEmail);
        }

        public void OnViewLoaded()
        {
        }

        private void OnSaveClubEmail()
        {
            // Checks run in order: empty or whitespace email, then format, then type. The first
            // failure shows an alert and stops the save.
            if (!string.IsNullOrWhiteSpace(this.Email))
            {
                Regex emailRegex = new Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,10}$");
                if (!emailRegex.IsMatch(this.Email))
                {
                    AlertManager.ShowAlert("Please enter valid Email.", null, 2000);
                    return;
                }

            }
            else
            {
                AlertManager.ShowAlert("Please enter Email.", null, 2000);
                return;
            }
            // Can be null when the record's stored type matches none of the three listed Action
            // strings, because the lookup uses FirstOrDefault.
            if (this.SelectedEmailsType == null)
            {
                AlertManager.ShowAlert("EmailType not selected, Please select atleast one Email Type", null, 2000);
                return;
            }

            // ClubId comes from the selected course's club, not from the edited record. Name is sent as
            // entered, even when empty.
            var comEmail = new CommunicationsEmail()
            {
                Id = CourseCommunicationsEmail.Id,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Name = CustomerName,
                Email = Email,
                EmailType = SelectedEmailsType.Action,
                UseInCCMembershipEmails = UseInCCMembershipEmails
            };

            // Responses with a status other than Unauthorized or OK are ignored, with no alert. UI
            // work inside the callback is marshalled through Dispatcher.BeginInvoke.
            POSDataAccess.EditCommunicationsEmailRequestObject(comEmail, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // On Unauthorized the user is logged out and the dialog is left as it is.
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        CommunicationsEmailResponse serverResponse = JsonConvert.DeserializeObject<CommunicationsEmailResponse>(xx.Content);
                        // A status of 1 with a null Record neither closes the dialog nor shows a
                        // message.
                        if (serverResponse.Status == 1)
                        {
                            if (serverResponse.Record != null)
                            {
                                IsAllDataLoaded = true;
                                AddClubEmailView.Close();
                            }
                        }
                        else
                        {
                            MessageBox.Show(serverResponse.Message);
                        }
                    }));
                }
            });
        }

        /// <summary>
        /// Rebuilds the list on every call. The type is stored and matched by its Action text, not
        /// by its Id.
        /// </summary>
        public void LoadEmailTypes()
        {
            this.EmailsTypeList = new ObservableCollection<ActionStatus>();

            this.EmailsTypeList.Add(new ActionStatus() { Id = 1, Action = "Default", });
            this.EmailsTypeList.Add(new ActionStatus() { Id = 2, Action = "Membership Sale", });
            this.EmailsTypeList.Add(new ActionStatus() { Id = 3, Action = "Great Plains", });

            // A record typed "Great Plains" selects the third entry, and a null EmailType selects
            // "Default". A type of "Other" selects nothing, and saving is then blocked by the type
            // check.
            this.SelectedEmailsType = CourseCommunicationsEmail?.EmailType != null ? EmailsTypeList.FirstOrDefault(s => s.Action == CourseCommunicationsEmail.EmailType) : EmailsTypeList.FirstOrDefault();
        }
        #endregion


    }
}

/*
 * A view model for a dialog that adds or edits a club webhook, made of a URL and an action type.
 * The constructor copies an existing webhook's URL and type, builds the fixed type list, selects
 * the matching entry and then wires the commands. Saving checks the input, builds a new webhook
 * object that carries the existing Id and the current course's club id, and sends it. The reply
 * callback calls LogoutonUnAuthorizedAccess on an unauthorized status; on OK it returns to the UI
 * thread to close the dialog and show the server's message.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels.Members;
using POSApp.ViewModels.Settings;
using POSApp.Views;
using Telerik.Windows.Controls;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditClubWebhookViewModel))]
    public class AddEditClubWebhookViewModel : ViewModelBase
    {
        #region Private fields
        AddClubWebhook AddClubWebhookView;
        /// <summary>
        /// The webhook being edited, or an empty one when adding; its Id and Type are read later by
        /// saving and by LoadTypes.
        /// </summary>
        CommunicationsWebhook courseWebhook;
        private ObservableCollection<ActionStatus> _WebhookTypeList;
        private ActionStatus selectedType;
        private string _ScreenTitle;
        private string _URL;
        private string _Type;
        /// <summary>
        /// Set to true only after a save that returns a record.
        /// </summary>
        bool isAllDataLoaded;

        #endregion

        #region Properties
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveClubWebhookCommand { get; set; }
        public CommunicationsWebhook CourseWebhook
        {
            get { return courseWebhook; }
            set
            {
                courseWebhook = value;
                RaisePropertyChanged("CourseWebhook");
            }
        }
        public ObservableCollection<ActionStatus> WebhookTypeList
        {
            get
            {
                return _WebhookTypeList;
            }
            set
            {
                _WebhookTypeList = value;
                RaisePropertyChanged("WebhookTypeList");
            }
        }
        public ActionStatus SelectedType
        {
            get
            {
                return selectedType;
            }
            set
            {
                selectedType = value;
                RaisePropertyChanged("SelectedType");
            }
        }
        public string ScreenTitle
        {
            get
            {
                return _ScreenTitle;
            }
            set
            {
                _ScreenTitle = value;
                RaisePropertyChanged("ScreenTitle");
            }
        }
        public string URL
        {
            get
            {
                return _URL;
            }
            set
            {
                _URL = value;
                RaisePropertyChanged("URL");
            }
        }
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
                RaisePropertyChanged("Type");
            }
        }
        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set { isAllDataLoaded = value; RaisePropertyChanged("IsAllDataLoaded"); }
        }
        #endregion

        #region Constructor
        [ImportingConstructor]
        public AddEditClubWebhookViewModel(AddClubWebhook AddClubWebhook, CommunicationsWebhook Webhook, IEventAggregator eventAggregator)
        {
            // Starting with an empty webhook keeps CourseWebhook non-null, so OnSaveClubWebhook
            // can read its Id even when nothing was passed in.
            CourseWebhook = new CommunicationsWebhook();
            if (Webhook != null)
            {
                CourseWebhook = Webhook;
                URL = CourseWebhook.URL;
                Type = CourseWebhook.Type;
            }
            // Kept so the save callback can close this dialog after a successful save.
            AddClubWebhookView = AddClubWebhook;
            EventAggregator = eventAggregator;
            // LoadTypes must run after CourseWebhook is assigned, because it chooses SelectedType
            // from CourseWebhook.Type.
            LoadTypes();
            InitCommand();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// This function would initialize the command(s).
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveClubWebhookCommand = new DelegateCommand(OnSaveClubWebhook);
        }

        /// <summary>
        /// This function will get called when view is loaded.
        /// </summary>
        public void OnViewLoaded()
        {
        }
        /// <summary>
        /// Saves only when Validation passes, and sends the request without waiting; all later work
        /// happens in the callback.
        /// </summary>
        private void OnSaveClubWebhook()
        {
            if (!Validation())
            {
                return;
            }
            // The saved values come from the URL property and SelectedType.Action, not from the
            // Type property. Id comes from CourseWebhook, so a new webhook keeps the default Id of
            // the empty object made in the constructor.
            CommunicationsWebhook model = new CommunicationsWebhook
            {
                Id = CourseWebhook.Id,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                URL = URL,
                Type = SelectedType.Action,
            };

            // Only Unauthorized and OK status codes are acted on; the unauthorized check comes
            // first and ends the callback.
            POSDataAccess.EditCommunicationsWebhookRequestObject(model, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The callback may not run on the UI thread, and this block changes bound
                    // properties, closes a window and shows alerts, so it goes through the
                    // dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        var response = Newtonsoft.Json.JsonConvert.DeserializeObject<CommunicationsWebhookResponse>(xx.Content);
                        // A Status of 1 counts as success. If Record is null in that case, nothing
                        // happens and the dialog stays open.
                        if (response.Status == 1)
                        {
                            if (response.Record != null)
                            {
                                var Record = response.Record;
                                IsAllDataLoaded = true;
                                AddClubWebhookView.Close();
                                AlertManager.ShowAlert(response.Message, duration: 2000);
                            }

                        }
                        else
                        {
                            // Any other status shows the server's message and leaves the dialog
                            // open for another attempt.
                            MessageBox.Show(response.Message);
                        }
                    }), null);
                }
            });
        }
        public bool Validation()
        {
            if (URL == "" || URL == null)
            {
                MessageBox.Show("Please enter URL, URL can not be blank !");
                return false;
            }
            Uri uriResult = null;
            if (!Uri.TryCreate(URL, UriKind.Absolute, out uriResult) || null == uriResult)
            {
                MessageBox.Show("Please enter valid URL");
                return false;
            }

            if (selectedType == null)
            {
                MessageBox.Show("Please select type");
                return false;
            }
            // The placeholder text and an empty action are also rejected, even though LoadTypes
            // does not add them.
            if (selectedType.Action == "" || selectedType.Action == "-- Select --")
            {
                MessageBox.Show("Please select type");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds the two fixed types and picks the initial selection. Both entries share Id 1, but
        /// only Action is compared when matching or saving.
        /// </summary>
        public void LoadTypes()
        {
            WebhookTypeList = new ObservableCollection<ActionStatus>();
            WebhookTypeList.Add(new ActionStatus
            {
                Id = 1,
                Action = "BGMCustomerAdd",
            });
            WebhookTypeList.Add(new ActionStatus
            {
                Id = 1,
                Action = "BGMMemberAdd",
            });
            // With a stored Type, the entry whose Action equals it is chosen; if none matches,
            // SelectedType is null and saving is blocked until a type is picked. With no stored
            // Type, the first entry is the default.
            SelectedType = CourseWebhook?.Type!=null ?  WebhookTypeList.FirstOrDefault(s=>s.Action == CourseWebhook.Type):  WebhookTypeList.FirstOrDefault();
        }
        #endregion
    }
}

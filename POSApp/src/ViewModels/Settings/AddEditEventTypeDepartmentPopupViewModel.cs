/*
 * Backs a popup that adds or edits an event type instruction set: a title, one of five fixed event
 * type names, a display sequence and default instructions. The constructor fills the event type
 * list. For an existing record it copies that record's values in; for a new one it selects the
 * first type and enables the inputs. Save validates the title and type, builds a new
 * EventTypeDepartment carrying the club id and the edited record's Id, and posts it. On Status 1
 * it raises AfterUpdate, shows the server message and closes the view. Any other status only shows
 * the message, and a reply that is not OK only clears IsBusy.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using PusherClient;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives each import its own instance, so every popup starts with fresh state.
    /// </summary>
    [Export(typeof(AddEditEventTypeDepartmentPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditEventTypeDepartmentPopupViewModel : ViewModelBase
    {
        #region Properties

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Gets or sets Event Aggregator.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Raised with null sender and args after a save returns Status 1, before the alert and the
        /// close.
        /// </summary>
        public event EventHandler AfterUpdate;

        /// <summary>
        /// The record being edited, or a new one when adding. Save reads only its Id from here.
        /// </summary>
        public EventTypeDepartment EventTypeDepartment
        {
            get { return GetPropertyValue<EventTypeDepartment>(); }
            set { SetPropertyValue(value); }
        }

        private string _ScreenTitle;

        public string ScreenTitle
        {
            get { return _ScreenTitle; }
            set { _ScreenTitle = value; RaisePropertyChanged("ScreenTitle"); }
        }

        /// <summary>
        /// Set to true only on the add path; the edit path leaves it false.
        /// </summary>
        private bool isEnabled;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; RaisePropertyChanged("IsEnabled"); }
        }


        public bool IsEditModeOn
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Holds one of the strings in DepartmentList and is sent as EventType. Null blocks saving.
        /// </summary>
        private string selectedDepartmentType;
        public string SelectedDepartmentType
        {
            get { return selectedDepartmentType; }
            set { selectedDepartmentType = value; RaisePropertyChanged("SelectedDepartmentType"); }
        }

        /// <summary>
        /// Set to true after a successful save.
        /// </summary>
        private bool isReadOnlyModeRow;
        public bool IsReadOnlyModeRow
        {
            get { return isReadOnlyModeRow; }
            set { isReadOnlyModeRow = value; RaisePropertyChanged("IsReadOnlyModeRow"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; RaisePropertyChanged("Title"); }
        }

        private ObservableCollection<string> departmentList;

        public ObservableCollection<string> DepartmentList
        {
            get { return departmentList; }
            set { departmentList = value; RaisePropertyChanged("DepartmentList"); }
        }

        private string defaultInstructions;

        public string DefaultInstructions
        {
            get { return defaultInstructions; }
            set { defaultInstructions = value; RaisePropertyChanged("DefaultInstructions"); }
        }

        #endregion Properties

        /// <summary>
        /// The view hosting this popup, closed after a successful save.
        /// </summary>
        AddEditEventTypeDepartmentPopupView AddEditEventTypeDepartmentPopupView;

        private int displaySequence;

        public int DisplaySequence
        {
            get { return displaySequence; }
            set { displaySequence = value;
                RaisePropertyChanged("DisplaySequence"); }
        }

        #region Constructor

        /// <summary>
        /// Commands are created first. ListTypes must run before either branch reads
        /// DepartmentList.
        /// </summary>
        [ImportingConstructor]
        public AddEditEventTypeDepartmentPopupViewModel(AddEditEventTypeDepartmentPopupView addEditEventTypeDepartmentPopupView, EventTypeDepartment eventTypeDepartment, IEventAggregator eventAggregator)
        {
            this.InitCommand();
            this.AddEditEventTypeDepartmentPopupView = addEditEventTypeDepartmentPopupView;
            if (eventTypeDepartment != null)
            {
                ListTypes();
                SelectedDepartmentType = null;
                // Exact, case-sensitive string matching. Example: "GolfLeague" selects that entry,
                // while "golfleague" matches nothing and leaves the selection null, so Save asks
                // for a department until one is picked.
                foreach (var item in DepartmentList)
                {
                    if (item == eventTypeDepartment.EventType)
                    {
                        SelectedDepartmentType = item;
                    }
                }
                this.ScreenTitle = "EDIT EVENT TYPE INSTRUCTION SET";
                this.Title = eventTypeDepartment.Title;
                this.DisplaySequence = eventTypeDepartment.DisplaySequence;
                this.DefaultInstructions = eventTypeDepartment.DefaultInstructions;
                this.EventTypeDepartment = eventTypeDepartment;
            }
            else
            {
                this.ScreenTitle = "ADD EVENT TYPE INSTRUCTION SET";
                ListTypes();
                // A new record defaults to the first type, "Banquet".
                SelectedDepartmentType = DepartmentList.FirstOrDefault();
                this.EventTypeDepartment = new EventTypeDepartment();
                this.IsEnabled = true;
            }
        }

      

        #endregion Constructor

        #region Private Helper methods

        private void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            this.SaveCommand = new DelegateCommand(OnSaveCommand);
        }

        /// <summary>
        /// Replaces DepartmentList with a new collection. SelectedDepartmentType keeps its string
        /// value, which still equals an entry in the new list.
        /// </summary>
        private void OnViewLoaded()
        {
            ListTypes();
        }

        private void ListTypes()
        {
            // The fixed set of event type names offered for selection and sent as EventType.
            DepartmentList = new ObservableCollection<string>() {"Banquet","GolfOuting", "GolfLeague", "ActivityOuting",
                "ActivityLeague"};
        }

        #endregion Private Helper methods

        #region Private Command Methods
        /// <summary>
        /// Validates the title and type, then posts the record. The busy flag covers only the
        /// period while the request is pending.
        /// </summary>
        public void OnSaveCommand()
        {
            if (string.IsNullOrWhiteSpace(Title))
            {
                AlertManager.ShowAlert("Please enter Title.");
                return;
            }
            if (SelectedDepartmentType == null)
            {
                AlertManager.ShowAlert("Please Select Department.");
                return;
            }
            // A new object is sent instead of the bound record. Taking Id from the bound record
            // makes an edit target the existing entry, while an add sends the new record's default
            // Id.
            EventTypeDepartment eventTypeDepartment = new EventTypeDepartment()
            {
                ClubId = (int)ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Title = this.Title,
                EventType = this.SelectedDepartmentType,
                Id = EventTypeDepartment.Id,
                DisplaySequence=DisplaySequence,
                DefaultInstructions = this.DefaultInstructions
            };
            this.IsBusy = true;
            POSDataAccess.AddUpdateEventTypeDepartment(eventTypeDepartment, (response) =>
            {
                // Cleared for every reply, before the status is checked and before any UI work is
                // dispatched.
                IsBusy = false;

                // Replies other than OK get no message. The popup simply stays open.
                if (response.StatusCode == HttpStatusCode.OK)
                {

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var responseRecord = JsonConvert.DeserializeObject<UpdateEventTypeDepartmentResponse>(response.Content);
                        // A non-1 status shows the server message and keeps the popup open for
                        // another attempt.
                        if (responseRecord.Status != 1)
                        {
                            AlertManager.ShowAlert(responseRecord.Message);
                        }
                        else
                        {
                            if (AfterUpdate != null)
                            {
                                AfterUpdate(null, null);
                            }

                            this.IsReadOnlyModeRow = true;
                            eventTypeDepartment.Id = responseRecord.Record.Id;
                           
                            AlertManager.ShowAlert(responseRecord.Message);
                            // Closing comes last, after AfterUpdate and the alert.
                            AddEditEventTypeDepartmentPopupView.Close();
                        }
                    }));
                }
            });
        }
        #endregion Private Command Methods
    }
}

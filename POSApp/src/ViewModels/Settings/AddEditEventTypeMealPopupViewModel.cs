/*
 * Backs the popup that adds or edits a service type record, a title plus one of three fixed
 * event-type strings, and saves it through POSDataAccess. The constructor picks the mode. Given an
 * existing EventTypeMeal, it preselects the matching event type, copies the title and takes a
 * backup for edit mode. Given null, it defaults to the first event type and a blank record.
 * OnSaveCommand checks the inputs and posts a new record that carries the bound record's Id. On a
 * successful reply it raises AfterUpdate and closes the view that was passed to the constructor.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Views.Settings;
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
    [Export(typeof(AddEditEventTypeMealPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditEventTypeMealPopupViewModel : ViewModelBase
    {
        #region Properties

        #region Import

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// Raised with a null sender and null args, and only after the server reports Status 1 for
        /// a save.
        /// </summary>
        public event EventHandler AfterUpdate;
        /// <summary>
        /// Holds the record passed to the constructor in edit mode, or a fresh instance in add
        /// mode; save reads only its Id from here.
        /// </summary>
        public Data.DataModels.Settings.EventTypeMeal EventTypeMeal
        {
            get => GetPropertyValue<Data.DataModels.Settings.EventTypeMeal>();
            set => SetPropertyValue(value);
        }

        private string _ScreenTitle;
        public string ScreenTitle
        {
            get => _ScreenTitle;
            set
            {
                _ScreenTitle = value;
                RaisePropertyChanged(nameof(ScreenTitle));
            }
        }

        private bool isEnabled;
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Set to true only by OnEdit, so it stays false for the whole life of an add-mode popup.
        /// </summary>
        public bool IsEditModeOn
        {
            get => GetPropertyValue<bool>();
            set => SetPropertyValue(value);
        }
        private string selectedEventType;

        public string SelectedEventType
        {
            get { return selectedEventType; }
            set
            {
                selectedEventType = value;
                RaisePropertyChanged(nameof(SelectedEventType));
            }
        }

        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// Becomes true after a successful save; nothing in this class sets it back to false.
        /// </summary>
        private bool isReadOnlyModeRow;
        public bool IsReadOnlyModeRow
        {
            get => isReadOnlyModeRow;
            set
            {
                isReadOnlyModeRow = value;
                RaisePropertyChanged(nameof(IsReadOnlyModeRow));
            }
        }

        /// <summary>
        /// True from the moment a save request is sent until any response arrives, whatever its
        /// status code.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }
        private ObservableCollection<string> listEventTypes;

        public ObservableCollection<string> ListEventTypes
        {
            get { return listEventTypes; }
            set
            {
                listEventTypes = value;
                RaisePropertyChanged(nameof(ListEventTypes));
            }
        }


        #endregion

        #region Contructors

        AddEditEventTypeMealPopupView AddEditEventTypeMealPopupView;
        /// <summary>
        /// The ListTypes call must come before the event type is selected, because the selection
        /// reads from ListEventTypes. Example: an EventType of "GolfOuting" is selected, while a
        /// value not in the fixed list leaves SelectedEventType null, so Save will alert until the
        /// user picks one. IsEnabled is set only in add mode and keeps its default in edit mode.
        /// </summary>
        [ImportingConstructor]
        public AddEditEventTypeMealPopupViewModel(AddEditEventTypeMealPopupView addEditEventTypeMealPopupView, Data.DataModels.Settings.EventTypeMeal eventTypeMeal, IEventAggregator eventAggregator)
        {
            InitCommand();
            AddEditEventTypeMealPopupView = addEditEventTypeMealPopupView;
            if (eventTypeMeal != null)
            {
                ListTypes();
                SelectedEventType = null;
                foreach (var item in ListEventTypes)
                {
                    if (item == eventTypeMeal.EventType)
                    {
                        SelectedEventType = item;
                    }
                }
                
                ScreenTitle = "EDIT SERVICE TYPE";
                Title = eventTypeMeal.Title;
                EventTypeMeal = eventTypeMeal;
                OnEdit();
            }
            else
            {
                ScreenTitle = "ADD SERVICE TYPE";
                ListTypes();
                // Add mode starts on the first entry, "Banquet".
                SelectedEventType = ListEventTypes.FirstOrDefault();
                EventTypeMeal = new Data.DataModels.Settings.EventTypeMeal();
                IsEnabled = true;
            }
        }
        #endregion

        #region Methods
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveCommand = new DelegateCommand(OnSaveCommand);
        }
        /// <summary>
        /// This replaces the collection but keeps SelectedEventType, which is a plain string and
        /// still equals an entry in the new list.
        /// </summary>
        private void OnViewLoaded()
        {
            ListTypes();
        }
        /// <summary>
        /// The list is hard-coded, and its strings are what gets sent as EventType on save.
        /// </summary>
        private void ListTypes()
        {
            ListEventTypes = new ObservableCollection<string>
            {
                "Banquet", "GolfOuting", "ActivityOuting"
            };
        }
        /// <summary>
        /// A blank or whitespace Title is checked before the event type, so at most one alert is
        /// shown per click.
        /// </summary>
        public void OnSaveCommand()
        {
            if (string.IsNullOrWhiteSpace(Title))
            {
                AlertManager.ShowAlert("Please enter Title.");
                return;
            }
            else if (SelectedEventType == null)
            {
                AlertManager.ShowAlert("Please Select EventType.");
                return;
            }

            // A fresh object is sent rather than the bound EventTypeMeal. Only Id comes from the
            // bound record, so an edit updates that record, and ClubId comes from the currently
            // selected course.
            var eventTypeMeal = new Data.DataModels.Settings.EventTypeMeal
            {
                ClubId = (int)ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Title = Title,
                EventType = SelectedEventType,
                IsReadOnlyModeRow = false,               
                Id = EventTypeMeal.Id
            };
            IsBusy = true;

            // Any status other than OK only clears IsBusy; the user sees no message and the popup
            // stays open.
            POSDataAccess.AddUpdateEventTypeMeal(eventTypeMeal, (xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Parsing, alerts and closing the view are marshalled onto the WPF dispatcher,
                    // because they touch UI objects.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<Data.DataModels.Settings.UpdateEventTypeMealResponse>(xx.Content);
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                        }
                        else
                        {
                            // Subscribers are notified before the popup closes. The returned Id is
                            // written to the request object, not to the bound EventTypeMeal.
                            AfterUpdate?.Invoke(null, null);                            
                            IsReadOnlyModeRow = true;
                            eventTypeMeal.Id = response.Record.Id;
                            AlertManager.ShowAlert(response.Message);
							AddEditEventTypeMealPopupView.Close();
                        }
                    }));
                }
            }));
        }

        /// <summary>
        /// The Backup call takes a snapshot of the record as it was before any edits made in the
        /// popup.
        /// </summary>
        private void OnEdit()
        {
            IsEditModeOn = true;
            EventTypeMeal.Backup();
        }
        #endregion
    }
}

/*
 * Runs the event venue grid and its add/edit popup for the club of the selected course.
 * ExecuteDataLoad fetches venues into the grid's DataSource and, when that succeeds, calls OnLoad
 * to refresh the venue types offered in the popup. The popup edits copies held in EventVenueTitle,
 * DefaultSetupMinutes, DefaultTearDownMinutes and SelectedVenueTypeCollection. OnSaveEventVenue
 * builds a new EventVenue from those copies, so grid rows change only when the data is reloaded.
 * Save and delete publish VenueTypeAndVenueRefresh after an OK response, and each VenueTypeRefresh
 * event starts a new venue load.
 */
using POSApp.Data.DataModels;
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.Collections.ObjectModel;
using System.Windows;
using RestSharp;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.Report;
using System.Collections.Generic;

using System.Linq;
using POSApp.Common;
using Newtonsoft.Json;
using System.Net;
using POSApp.Data.Repository;
using POSApp.Data.DataModels.Settings;
using POSApp.Events;
using ResponseStatus = RestSharp.ResponseStatus;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives each MEF import its own instance, so IsViewLoaded and the popup state belong
    /// to one view.
    /// </summary>
    [Export(typeof(EventVenueViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EventVenueViewModel : DataGridViewModelBase, IPartImportsSatisfiedNotification
    {
       
        public ICommand OpenAddEventVenuePopUpCommand { get; set; }
        public ICommand OpenEditEventVenuePopUpCommand { get; set; }
        public ICommand CloseEventVenuePopUpCommand { get; set; }
        public ICommand SaveEventVenueCommand { get; set; }
        public ICommand DeleteEventVenueCommand { get; set; }
        public ICommand SectionChangedCommand { get; set; }
        /// <summary>
        /// Set to true by the edit popup and to false by the add popup; OnSaveEventVenue uses it to
        /// look the venue up again by title when the selection was lost.
        /// </summary>
        private bool isClickedOnEdit = false;
        public ICommand OnLoadCommand { get; set; }
        public ICommand AddEventVenueTypeCommand { get; set; }
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        #region Properties
        private bool isAddEventVenuePopUp;
        public bool IsAddEventVenuePopUp
        {
            get { return isAddEventVenuePopUp; }
            set
            {
                isAddEventVenuePopUp = value;
                RaisePropertyChanged("IsAddEventVenuePopUp");
            }
        }

        private string errorMessage;
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// The venue being edited or deleted; on save its Id becomes the Id sent to the server, and
        /// a null value sends 0.
        /// </summary>
        private EventVenue selectedEventVenue;
        public EventVenue SelectedEventVenue
        {
            get { return selectedEventVenue; }
            set
            {
                selectedEventVenue = value;
                RaisePropertyChanged("SelectedEventVenue");
            }
        }

        private string eventVenueTitle;
        public string EventVenueTitle
        {
            get { return eventVenueTitle; }
            set
            {
                eventVenueTitle = value;
                RaisePropertyChanged("EventVenueTitle");
            }
        }

        /// <summary>
        /// Null means no value was entered; the value is sent as it is, with no range check in this
        /// class.
        /// </summary>
        private int? _defaultSetupMinutes;
        public int? DefaultSetupMinutes
        {
            get { return _defaultSetupMinutes; }
            set
            {

                _defaultSetupMinutes = value;
                RaisePropertyChanged("DefaultSetupMinutes");

            }
        }
        private int? _defaultTearDownMinutes;
        public int? DefaultTearDownMinutes
        {
            get { return _defaultTearDownMinutes; }
            set
            {

                _defaultTearDownMinutes = value;
                RaisePropertyChanged("DefaultTearDownMinutes");

            }
        }

        private ObservableCollection<EventVenue> eventVenues;
        public ObservableCollection<EventVenue> EventVenues
        {
            get { return eventVenues; }
            set
            {
                eventVenues = value;
                RaisePropertyChanged("EventVenues");
            }
        }

        /// <summary>
        /// Guards OnViewLoaded so that navigation and the first data load happen once per instance.
        /// </summary>
        private bool IsViewLoaded { get; set; }

        public ObservableCollection<EventVenueType> EventVenueTypeCollection { get => GetPropertyValue<ObservableCollection<EventVenueType>>(nameof(EventVenueTypeCollection)); set => SetPropertyValue(value, nameof(EventVenueTypeCollection)); }

        /// <summary>
        /// Holds the single venue type picked in the popup; save requires it to be non-null with an
        /// ID above zero.
        /// </summary>
        private EventVenueType selectedVenueTypeCollection;
        public EventVenueType SelectedVenueTypeCollection
        {
            get { return selectedVenueTypeCollection; }
            set
            {
                selectedVenueTypeCollection = value;
                RaisePropertyChanged("SelectedVenueTypeCollection");
            }
        }
        #endregion


        #region Constructor
        /// <summary>
        /// Imports are not set yet when MEF runs this constructor, so the event subscription is
        /// made in OnImportsSatisfied instead.
        /// </summary>
        [ImportingConstructor]
        public EventVenueViewModel()
        {

            
            InitCommand();

        }
        #endregion



        private void InitCommand()
        {
            // ViewLoadedCommand and ViewEditCommand are inherited; ViewEditCommand and
            // OpenEditEventVenuePopUpCommand run the same handler.
            ViewLoadedCommand = new DelegateCommand<object>(OnViewLoaded);
            OpenAddEventVenuePopUpCommand = new DelegateCommand(OnOpenAddEventVenuePopUp);
            ViewEditCommand = new DelegateCommand<object>(OnEditEventVenuePopUp);
            OpenEditEventVenuePopUpCommand = new DelegateCommand<object>(OnEditEventVenuePopUp);
            CloseEventVenuePopUpCommand = new DelegateCommand(OnCloseEventVenuePopUp);
            SaveEventVenueCommand = new DelegateCommand(OnSaveEventVenue);
            DeleteEventVenueCommand = new DelegateCommand<object>(OnDeleteEventVenue);
            SectionChangedCommand = new DelegateCommand<object>(SectionChangeHandler);
            OnLoadCommand = new DelegateCommand<object>(OnLoadEventType);
            EventVenueTypeCollection = new ObservableCollection<EventVenueType>();

            AddEventVenueTypeCommand = new DelegateCommand((() => Add()));
            
           

        }

        /// <summary>
        /// prm is turned into a view name with ToString and shown in the VenueCenter region; only
        /// the first call per instance navigates and loads data.
        /// </summary>
        private void OnViewLoaded(object prm)
        {
            if (IsViewLoaded == false)
            {               
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.VenueCenter.ToString());
                
                IsViewLoaded = true;
                ExecuteDataLoad();

                
            }


        }

        /// <summary>
        /// On a 401 the callback logs out. On OK it deserializes on the callback's thread and posts
        /// the grid update to the dispatcher. An aborted request only restores the view, and any
        /// other failure hides the spinner and shows a generic message.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;
               
                CurrentDataLoadRequestHandle = POSDataAccess.GetEventVenueList(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        EventVenueResponseBody result = JsonConvert.DeserializeObject<EventVenueResponseBody>(xx.Content);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            if (result.Status == 1)
                            {
                                var data = new ObservableCollection<object>((from q in result.Record.EventVenues select q).ToList());
                                // An existing DataSource is cleared and refilled rather than
                                // replaced, so anything bound to it keeps the same instance; only
                                // the first load creates it.
                                if (DataSource == null)
                                {
                                    DataSource = new ObservableCollection<object>();
                                }
                                else
                                {
                                    DataSource.Clear();
                                }
                                DataSource.AddRange(data);
                                // EventVenues keeps a typed list that OnSaveEventVenue searches by
                                // title, separate from the object-typed DataSource.
                                EventVenues = new ObservableCollection<EventVenue>(result.Record.EventVenues);
                                // Venue types are refreshed only when the venue load returns
                                // Status 1.
                                OnLoad();
                            }
                           
                            // This runs for any Status, so a failed status still hides the spinner
                            // and shows the view, but leaves the previous rows in DataSource.
                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;

                        }));                        
                    }
                    else
                    {
                        // An aborted request shows no message; the view is restored on the
                        // dispatcher.
                        if (xx.ResponseStatus == ResponseStatus.Aborted)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                ShowViewComponents();
                                SpinnerVisibility = Visibility.Collapsed;
                            }));
                            return;
                        }
                        else
                        {
                            SpinnerVisibility = Visibility.Collapsed;
                            MessageBox.Show("Something went wrong");
                        }
                    }
                });


            }
            catch (Exception ex)
            {
                // This catch sees only exceptions thrown while the request is being started; if
                // the callback runs later, exceptions raised inside it are outside this try.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Hand);
               
            }
        }

        #region Methods
        /// <summary>
        /// Resets every popup field so that values from a previous edit do not carry into the add.
        /// The new EventVenueType keeps the type's default ID, and save rejects any ID of zero or
        /// below.
        /// </summary>
        private void OnOpenAddEventVenuePopUp()
        {
            ErrorMessage = string.Empty;
            IsAddEventVenuePopUp = true;
            EventVenueTitle = string.Empty;
            SelectedEventVenue = null;
            DefaultSetupMinutes = null;
            DefaultTearDownMinutes = null;
            SelectedVenueTypeCollection = new EventVenueType();
            isClickedOnEdit = false;
        }

        /// <summary>
        /// Precondition: obj must be an EventVenue. Its values are copied into the popup fields, so
        /// the grid row is not changed while editing. The type is found by matching VenueTypeId
        /// against the loaded EventVenueTypeCollection; with no match the selection is null, and
        /// save then asks for a type.
        /// </summary>
        private void OnEditEventVenuePopUp(object obj)
        {
            ErrorMessage = string.Empty;
            SelectedEventVenue = obj as EventVenue;
            EventVenueTitle = SelectedEventVenue.Title;
            DefaultSetupMinutes = SelectedEventVenue.DefaultSetupMinutes;
            DefaultTearDownMinutes = SelectedEventVenue.DefaultTearDownMinutes;
            SelectedVenueTypeCollection = EventVenueTypeCollection.Where(x => x.ID == SelectedEventVenue.VenueTypeId).FirstOrDefault();

            IsAddEventVenuePopUp = true;
            isClickedOnEdit = true;
        }

        /// <summary>
        /// Only hides the popup; the fields keep their values until the next open resets them.
        /// </summary>
        private void OnCloseEventVenuePopUp()
        {
            IsAddEventVenuePopUp = false;
        }

        /// <summary>
        /// The checks run in order, title first and then venue type, and each failed check stops
        /// with an alert before any request is sent.
        /// </summary>
        private void OnSaveEventVenue()
        {
            if (String.IsNullOrWhiteSpace(EventVenueTitle))
            {
                AlertManager.ShowAlert("Please Enter Event Venue Title...!");

                return;
            }
            if (SelectedVenueTypeCollection == null || SelectedVenueTypeCollection.ID <= 0)
            {
                AlertManager.ShowAlert("Please Select At Leats One Event Venue Type");

                return;
            }

            // If an edit lost its selection, the venue is looked up again by title.
            if (isClickedOnEdit && SelectedEventVenue == null)
            {
                SelectedEventVenue = EventVenues.FirstOrDefault(x => x.Title == EventVenueTitle);
            }

            // Example: editing venue Id 7 with type 3 selected sends Id 7, VenueTypeId 3 and the
            // popup's minute values; in the add flow SelectedEventVenue is null and the Id sent is
            // 0. ClubId comes from the selected course, not from DataAccess.GetClub.
            EventVenue eventVenue = new EventVenue();
            eventVenue.Id = SelectedEventVenue != null ? SelectedEventVenue.Id : 0;
            eventVenue.Title = EventVenueTitle;
            eventVenue.VenueTypeId = SelectedVenueTypeCollection.ID;
            eventVenue.DefaultSetupMinutes = DefaultSetupMinutes;
            eventVenue.DefaultTearDownMinutes = DefaultTearDownMinutes;
            eventVenue.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            IsBusy = true;
            POSDataAccess.AddEventVenue(eventVenue, (xx) =>
            {
                // IsBusy is set to false before the status is checked, so it is also reset on a
                // 401 or any other failure; statuses other than 401 and OK show no message.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The body is read as AddRoleResponseBody, and only its Status and Message
                        // are used.
                        AddRoleResponseBody addroleResponse = JsonConvert.DeserializeObject<AddRoleResponseBody>(xx.Content);

                        // Status 0 keeps the popup open and shows the server's message in
                        // ErrorMessage; any other Status closes the popup and reloads the page.
                        if (addroleResponse.Status == 0)
                        {
                            ErrorMessage = addroleResponse.Message;
                        }
                        else
                        {
                            IsAddEventVenuePopUp = false;
                            EventVenueTitle = string.Empty;

                            // The alert and the page reload are queued as a separate dispatcher
                            // item, so they run after the current item finishes, including the
                            // publish below.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {                               
                                AlertManager.ShowAlert(addroleResponse.Message);

                                LoadFirstPageWithCurrentParams();
                            }));
                        }

                        // Published after every OK response, whether or not the save was accepted.
                        EventAggregator.GetEvent<VenueTypeAndVenueRefresh>().Publish(true);
                    }));
                }
            });
        }

        private void OnDeleteEventVenue(object obj)
        {

            // SelectedEventVenue is replaced by the clicked row even if the user then cancels the
            // confirmation.
            SelectedEventVenue = obj as EventVenue;

            if (MessageBox.Show("Are you sure you want to delete?", System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                IsBusy = true;
                // obj must be an EventVenue; its Id is the only value sent.
                POSDataAccess.DeleteEventVenue(SelectedEventVenue.Id, (xx) =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            EventVenueResponseBody addroleResponse = JsonConvert.DeserializeObject<EventVenueResponseBody>(xx.Content);

                            // A null body skips both the alert and the reload, but the refresh
                            // event below is still published.
                            if (addroleResponse != null)
                            {
                                if (!string.IsNullOrWhiteSpace(addroleResponse.Message))
                                {
                                    AlertManager.ShowAlert(addroleResponse.Message);
                                }

                                // Only Status 1 reloads the grid, and it reloads through
                                // ExecuteDataLoad instead of the LoadFirstPageWithCurrentParams
                                // call used after a save.
                                if (addroleResponse.Status == 1)
                                {
                                    ExecuteDataLoad();
                                }
                            }

                            EventAggregator.GetEvent<VenueTypeAndVenueRefresh>().Publish(true);
                        }));


                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }
        }

        /// <summary>
        /// Shows the view named by prm in the VenueCenter region without reloading any data.
        /// </summary>
        private void SectionChangeHandler(object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.VenueCenter.ToString());
        }

        private void OnLoadEventType(object obj)
        {

        }


        /// <summary>
        /// MEF calls this once imports are set, so EventAggregator can be used here. Each
        /// VenueTypeRefresh publication starts a full venue reload, and that reload also refreshes
        /// venue types when it returns Status 1.
        /// </summary>
        public void OnImportsSatisfied()
        {
            EventAggregator.GetEvent<VenueTypeRefresh>().Subscribe(x =>
            {

               
                    ExecuteDataLoad();

               
            });
        }
        #endregion

        /// <summary>
        /// Inserts an unsaved row at the top of EventVenueTypeCollection in edit mode, tied to the
        /// current club and stamped with the UTC time.
        /// </summary>
        private void Add()
        {
            EventVenueType eventVenueType = new EventVenueType
            {
                ClubId = DataAccess.GetClub().ClubId,
                CreatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false



            };
            EventVenueTypeCollection.Insert(0, eventVenueType);


        }


        /// <summary>
        /// Rebuilds EventVenueTypeCollection from the server as a new instance, so its items are
        /// new objects after each reload; OnEditEventVenuePopUp finds the type by ID, which still
        /// works across reloads.
        /// </summary>
        private void OnLoad()
        {
            IsBusy = true;
            // ClubId is cast to long? to match the GetEventVenueType overload.
            POSDataAccess.GetEventVenueType((long?)DataAccess.GetClub().ClubId, async xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var data = JsonConvert.DeserializeObject<EventVenueTypeResponse>(xx.Content);

                    // A status other than 1 leaves the previous types in place and only sets
                    // IsBusy back to false.
                    if (data.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }


                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        EventVenueTypeCollection = new ObservableCollection<EventVenueType>();

                        foreach (var eventVenueType in data.Record.EventVenueTypes)
                        {


                            EventVenueTypeCollection.Add(eventVenueType);

                        }


                        IsBusy = false;

                    }));





                }
                else
                {
                    IsBusy = false;
                }
            });

        }

    }

}

/*
 * Lists the current club's event venue types and lets rows be added, edited in place, cancelled,
 * saved and deleted. OnLoad fetches the types through POSDataAccess and adds them to
 * EventVenueTypeCollection on the UI dispatcher. Save and Delete call the server, and on a Status
 * of 1 they reload the list and publish VenueTypeRefresh and VenueTypeAndVenueRefresh so other
 * subscribers can refresh. Edit snapshots a row into CloneEventVenueType, and Cancel either
 * restores the row from that snapshot or drops a row that was never saved. Each row's
 * IsReadOnlyModeRow switches it between view and edit mode.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Events;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// MEF sets the [Import] properties after construction, so they cannot be used inside the
    /// constructor; nothing there touches them.
    /// </summary>
    [Export(typeof(EventVenueTypesListViewModel))]
    public class EventVenueTypesListViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public bool IsBusy { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }
        /// <summary>
        /// Load, save and delete replace this collection with a new instance instead of clearing
        /// it, so views must rebind to the new object.
        /// </summary>
        public ObservableCollection<EventVenueType> EventVenueTypeCollection { get { return GetPropertyValue<ObservableCollection<EventVenueType>>(); } set { SetPropertyValue(value); } }
        public ObservableCollection<EventVenue> EventVenuesCollection { get { return GetPropertyValue<ObservableCollection<EventVenue>>(); } set { SetPropertyValue(value); } }

        /// <summary>
        /// Nothing in the constructor fetches data, so the list stays empty until this command
        /// runs.
        /// </summary>
        public ICommand OnLoadCommand { get; set; }
        public ICommand ManageVenueCommand { get; set; }
        public ICommand AddEventVenueTypeCommand { get; set; }
        /// <summary>
        /// The generic commands receive the row they act on as their command parameter.
        /// </summary>
        public ICommand SaveEventVenueTypeCommand { get; set; }
        public ICommand EditEventVenueTypeCommand { get; set; }
        public ICommand CancelEventVenueTypeCommand { get; set; }
        public ICommand DeleteEventVenueTypeCommand { get; set; }

        [ImportingConstructor]
        public EventVenueTypesListViewModel()
        {
            EventVenueTypeCollection = new ObservableCollection<EventVenueType>();
            InitCommand();
        }
        /// <summary>
        /// Creates every command; the collection is assigned here again, replacing the one set in
        /// the constructor.
        /// </summary>
        public void InitCommand()
        {
            OnLoadCommand = new DelegateCommand(OnLoad);
            this.EventVenueTypeCollection = new ObservableCollection<EventVenueType>();
            this.AddEventVenueTypeCommand = new DelegateCommand(Add);
            this.SaveEventVenueTypeCommand = new DelegateCommand<EventVenueType>(SaveEventVenueType);
            this.EditEventVenueTypeCommand = new DelegateCommand<EventVenueType>(Edit);
            this.CancelEventVenueTypeCommand = new DelegateCommand<EventVenueType>(Cancel);
            this.EventVenueTypeCollection = new ObservableCollection<EventVenueType>();
            this.DeleteEventVenueTypeCommand = new DelegateCommand<EventVenueType>(Delete);
        }


        /// <summary>
        /// Adds an editable blank row at the top of the list. ID is not assigned here, and Cancel
        /// treats ID &lt;= 0 as an unsaved row that it removes.
        /// </summary>
        private void Add()
        {
            var eventVenueType = new EventVenueType();
            // The new row belongs to the club returned by DataAccess.GetClub(), the same club that
            // OnLoad queries.
            eventVenueType.ClubId = DataAccess.GetClub().ClubId;
            eventVenueType.CreatedAt = DateTime.UtcNow;
            eventVenueType.IsReadOnlyModeRow = false;
            EventVenueTypeCollection.Insert(0, eventVenueType);
        }

        /// <summary>
        /// Replaces the collection before checking Status, so a Status other than 1 leaves an empty
        /// list.
        /// </summary>
        private void OnLoad()
        {

            // Stays true until the callback clears it on whichever path the response takes.
            IsBusy = true;
            POSDataAccess.GetEventVenueType(DataAccess.GetClub().ClubId,
                (xx) =>
                {
                    // A non-OK response leaves the current collection untouched and only clears
                    // the busy flag.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var data = JsonConvert.DeserializeObject<EventVenueTypeResponse>(xx.Content);
                        EventVenueTypeCollection = new ObservableCollection<EventVenueType>();
                        if (data.Status != 1)
                        {
                            IsBusy = false;
                            return;
                        }

                        // Rows are appended on the UI thread. IsBusy clears inside the same queued
                        // action, so it turns false only after every row has been added.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            foreach (var item in data.Record.EventVenueTypes)
                            {
                                EventVenueTypeCollection.Add(item);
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

        /// <summary>
        /// A null row is ignored. A row with a blank or whitespace Title raises an alert and sends
        /// no request.
        /// </summary>
        private void SaveEventVenueType(EventVenueType eventVenueType)
        {
            if (eventVenueType == null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(eventVenueType.Title))
            {
                AlertManager.ShowAlert("Event Venue Type is invalid");
                return;
            }
            POSDataAccess.SaveEventVenueType(eventVenueType,
                (xx) =>
                {
                    try
                    {
                        // Cleared first, so the flag is off whatever the response turns out to be,
                        // including when parsing throws.
                        IsBusy = false;
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var data = JsonConvert.DeserializeObject<EventVenueTypeResponse>(xx.Content);
                            // A Status of 1 means success: the row returns to read-only, the list
                            // reloads from the server and both refresh events fire with true.
                            if (data.Status == 1)
                            {
                                EventVenueTypeCollection = new ObservableCollection<EventVenueType>();
                                eventVenueType.IsReadOnlyModeRow = true;
                                AlertManager.ShowAlert(data.Message);
                                OnLoad();
                                EventAggregator.GetEvent<VenueTypeRefresh>().Publish(true);
                                EventAggregator.GetEvent<VenueTypeAndVenueRefresh>().Publish(true);
                            }
                            AlertManager.ShowAlert(data.Message);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors thrown inside the callback, such as malformed JSON, are reported
                        // in a Windows Forms message box rather than propagated.
                        System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        IsBusy = false;
                    }
                });
        }

        /// <summary>
        /// Copies the editable fields into CloneEventVenueType so Cancel can restore them. ID is
        /// not copied, because Cancel never changes it.
        /// </summary>
        private void Edit(EventVenueType eventVenueType)
        {
            eventVenueType.CloneEventVenueType = new EventVenueType()
            {
                SelectEventVenueType = eventVenueType.SelectEventVenueType,
                ClubId = eventVenueType.ClubId,
                Title = eventVenueType.Title,
                CreatedAt = eventVenueType.CreatedAt,
                UpdatedAt = eventVenueType.UpdatedAt,
            };
            eventVenueType.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// Cancel handles two cases. A row from Add (ID &lt;= 0) is removed from the list. A saved
        /// row, say ID 7 with Title changed from "Hall" to "Barn", gets "Hall" back from the
        /// snapshot, so Edit must have run on that row first.
        /// </summary>
        private void Cancel(EventVenueType eventVenueType)
        {
            if (eventVenueType.ID <= 0)
            {
                EventVenueTypeCollection.Remove(eventVenueType);
            }
            else
            {
                eventVenueType.SelectEventVenueType = eventVenueType.CloneEventVenueType.SelectEventVenueType;
                eventVenueType.Title = eventVenueType.CloneEventVenueType.Title;
                eventVenueType.UpdatedAt = eventVenueType.CloneEventVenueType.UpdatedAt;
                eventVenueType.CreatedAt = eventVenueType.CloneEventVenueType.CreatedAt;
            }
            // Also runs for a removed row; that object is no longer in the list, so this has no
            // visible effect.
            eventVenueType.IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Sends the row's ID to the server with no confirmation prompt.
        /// </summary>
        private void Delete(EventVenueType eventVenueType)
        {
            IsBusy = true;
            long clubId = DataAccess.GetClub().ClubId;
            POSDataAccess.DeleteEventVenueTyp(eventVenueType.ID,
              (xx) =>
              {
                  // Cleared as soon as any response arrives, before the status is checked.
                  IsBusy = false;
                  if (xx.StatusCode == HttpStatusCode.OK)
                  {
                      var data = JsonConvert.DeserializeObject<EventVenueTypeResponse>(xx.Content);

                      if (data.Status == 1)
                      {
                          // The collection is empty until OnLoad's callback assigns a new one, so
                          // bindings briefly see no rows.
                          this.EventVenueTypeCollection = new ObservableCollection<EventVenueType>();
                          IsBusy = false;
                          this.OnLoad();

                          AlertManager.ShowAlert(data.Message);

                          EventAggregator.GetEvent<VenueTypeRefresh>().Publish(true);
                          EventAggregator.GetEvent<VenueTypeAndVenueRefresh>().Publish(true);

                      }
                      AlertManager.ShowAlert(data.Message);
                  }
                  else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                  {
                      LogoutonUnAuthorizedAccess();
                  }
                  else
                  {
                      // Any other status is passed to the base class's generic error handler, with
                      // alertUser set to true.
                      HandleUnprocessableResponseErrorMessage(true);
                  }
              });
        }
    }
}

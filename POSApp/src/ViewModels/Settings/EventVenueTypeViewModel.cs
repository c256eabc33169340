/*
 * Keeps an editable list of event venue types for the current club in EventVenueTypeCollection,
 * which OnLoad refreshes from the server. Rows are added locally at the top of the list and
 * switched between read-only and edit mode through IsReadOnlyModeRow. Rows are saved or deleted
 * through POSDataAccess, and the whole list is then reloaded. Edit stores a copy of a row's values
 * on the row itself, so Cancel can restore them, or can drop the row if it was never stored.
 * Response callbacks reset IsBusy, and list replacement and row removal are posted to the WPF
 * dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Views;
using RestSharp;

using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Views;
using POSApp.Views.Settings;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json;
using RestSharp;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Report;
using System.Windows.Forms;
using System.Collections.Generic;
using POSApp.Common;
using System.Net;
using POSApp.Data.DataModels;
using System.Net.Http;
using EventVenueType = POSApp.Data.DataModels.Settings.EventVenueType;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(EventVenueTypeViewModel))]
    public class EventVenueTypeViewModel : ViewModelBase
    {

        /// <summary>
        /// MEF fills property imports only after the constructor returns, so these imports cannot
        /// be used inside the constructor or InitCommand.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }


        public ICommand OnLoadCommand { get; set; }
        public ICommand ManageVenueCommand { get; set; }

        public ICommand AddEventVenueTypeCommand { get; set; }

        public ICommand SaveEventVenueTypeCommand { get; set; }

        public ICommand EditEventVenueCommand { get; set; }

        public ICommand CancelEventVenueCommand { get; set; }

        public ICommand DeleteEventVenueCommand { get; set; }

        /// <summary>
        /// OnLoad assigns a new instance instead of clearing this one, so views get the reloaded
        /// list only through this property's setter.
        /// </summary>
        public ObservableCollection<EventVenueType> EventVenueTypeCollection { get => GetPropertyValue<ObservableCollection<EventVenueType>>(nameof(EventVenueTypeCollection)); set => SetPropertyValue(value, nameof(EventVenueTypeCollection)); }

        [JsonIgnore]
        public EventVenueType CloneEventVenueType { get; set; }

        /// <summary>
        /// Stored by name in the base class property store; requests set it to true and their
        /// response callbacks set it back to false.
        /// </summary>
        public bool IsBusy { get => this.GetPropertyValue<bool>("IsBusy"); set => this.SetPropertyValue(value, "IsBusy"); }

        /// <summary>
        /// MEF builds the part through this parameterless constructor; the collection exists before
        /// the commands are bound, so Add has a list to insert into.
        /// </summary>
        [ImportingConstructor]
        public EventVenueTypeViewModel()
        {

            EventVenueTypeCollection = new ObservableCollection<EventVenueType>();

            InitCommand();

        }

        private void InitCommand()
        {
            OnLoadCommand = new DelegateCommand(OnLoad);
            EventVenueTypeCollection = new ObservableCollection<EventVenueType>();

            AddEventVenueTypeCommand = new DelegateCommand((() => Add()));
            // Save, Edit, Cancel and Delete take the row as their command parameter; of the four
            // handlers, only SaveEventVenueType checks that parameter for null.
            SaveEventVenueTypeCommand = new DelegateCommand<EventVenueType>((eventVenueType => SaveEventVenueType(eventVenueType)));
            EditEventVenueCommand = new DelegateCommand<EventVenueType>((eventVenueType => Edit(eventVenueType)));
            CancelEventVenueCommand = new DelegateCommand<EventVenueType>((eventVenueType => Cancel(eventVenueType)));

            // This assignment replaces the collections created earlier, so this is the instance in
            // place after construction.
            EventVenueTypeCollection = new ObservableCollection<EventVenueType>();
            DeleteEventVenueCommand = new DelegateCommand<EventVenueType>(eventVenueType => Delete(eventVenueType));
        }

        /// <summary>
        /// Inserts an unsaved row at index 0 in edit mode, tied to the current club and stamped
        /// with the UTC time; no ID is set here, and Cancel removes a row whose ID is zero or below
        /// instead of restoring it.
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
        /// A null row is ignored, and a blank or whitespace-only title stops with an alert before
        /// any request is sent.
        /// </summary>
        private void SaveEventVenueType(EventVenueType eventVenueType)
        {
            if (eventVenueType == null) return;
            if (string.IsNullOrWhiteSpace(eventVenueType.Title))
            {
                AlertManager.ShowAlert("Event Venue Type is invalid");
                return;
            }
            // The callback first sets IsBusy to false and then handles only an OK status; any
            // other status ends with no message.
            POSDataAccess.SaveEventVenueType(eventVenueType, (xx =>
            {
                try
                {

                    IsBusy = false;
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<EventVenueTypeResponse>(xx.Content);
                        // On Status 1 the row goes back to read-only and the list is reloaded;
                        // once that reload succeeds, the collection holds the server's copies and
                        // no longer holds this row object.
                        if (result.Status == 1)
                        {
                            eventVenueType.IsReadOnlyModeRow = true;
                            AlertManager.ShowAlert(result.Message);

                            OnLoad();

                        }

                        // This alert runs for every deserialized response, whatever its Status.
                        AlertManager.ShowAlert(result.Message);
                    }


                }

                catch (Exception exception)
                {
                    // Exceptions raised inside the callback, such as a body that fails to
                    // deserialize, are shown in a Windows Forms error box, and IsBusy is set back
                    // to false.
                    System.Windows.Forms.MessageBox.Show(exception.Message, "Fenvoria",
                                           MessageBoxButtons.OK,
                                           MessageBoxIcon.Error);
                    IsBusy = false;
                }
            }));
        }

        /// <summary>
        /// This reloads every venue type for the current club. IsBusy is cleared on an OK
        /// response with Status 1, on a non-1 status, and on any other HTTP status.
        /// </summary>
        private void OnLoad()
        {
            IsBusy = true;
            // The response is deserialized on the callback's thread; only the rebuild of the bound
            // collection is posted to the dispatcher.
            POSDataAccess.GetEventVenueType(DataAccess.GetClub().ClubId, async xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var data = JsonConvert.DeserializeObject<EventVenueTypeResponse>(xx.Content);

                    if (data.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }


                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        EventVenueTypeCollection = new ObservableCollection<EventVenueType>();
                        // Items are added in the order the server returns them.
                        foreach (var eventVenue in data.Record.EventVenueTypes)
                        {


                            EventVenueTypeCollection.Add(eventVenue);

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
        /// The copy is stored on the row itself, so several rows can be in edit mode at once, each
        /// with its own restore point; calling Edit again overwrites the copy with the row's
        /// current, possibly edited, values.
        /// </summary>
        private void Edit(EventVenueType eventVenueType)
        {
            eventVenueType.CloneEventVenueType = new EventVenueType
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
        /// Precondition: a row with ID above zero must have gone through Edit, because its
        /// CloneEventVenueType is read without a check. Example: a new row from Add with ID 0 is
        /// removed from the list; a stored row with ID 5 gets its Title, SelectEventVenueType,
        /// CreatedAt and UpdatedAt back from the copy, but not ClubId, even though Edit also copied
        /// it.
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
            // Both branches end with the row in read-only mode; for a removed row this only
            // changes the detached object.
            eventVenueType.IsReadOnlyModeRow = true;
        }


        /// <summary>
        /// The item is deleted by ID. The local clubId is not used in the request. On success the
        /// deleted row is removed from the collection before OnLoad replaces it.
        /// </summary>
        private void Delete(EventVenueType eventVenueType)
        {
            IsBusy = true;
            var clubId = DataAccess.GetClub().ClubId;



            // Unlike Save, this callback sends a 401 to logout and every other non-OK status to
            // the shared error handler.
            POSDataAccess.DeleteEventVenueTyp(eventVenueType.ID, (xx =>
            {

                IsBusy = false;
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<EventVenueTypeResponse>(xx.Content);
                    if (result.Status == 1)
                    {
                        // The removal goes through the dispatcher so that the bound collection
                        // changes on the UI thread.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => EventVenueTypeCollection.Remove(eventVenueType)));
                        IsBusy = false;
                        OnLoad();
                        AlertManager.ShowAlert(result.Message);


                    }

                    AlertManager.ShowAlert(result.Message);
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                }



            }));
        }



    }

}

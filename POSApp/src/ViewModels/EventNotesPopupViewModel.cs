/*
 * Backs the event-notes popup: it either adds a new note to an event or updates an existing one,
 * depending on the isEdit flag passed to the constructor with the EventNotesList record.
 * OnAddNotes validates the note and then sends the matching request through POSDataAccess. The
 * response is parsed on the UI dispatcher and its message is shown. After_UpdateNotes is raised
 * only when the server reports success. The record from the constructor is kept in a field and
 * supplies the event id and, for edits, the note id.
 */
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Net;
using System.Windows.Controls;
using POSApp.Data;

namespace POSApp.ViewModels
{ 
    [Export(typeof(EventNotesPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EventNotesPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// The record the popup was opened for; its Id identifies the note on update, and its
        /// EventId is copied into EventId.
        /// </summary>
        private POSApp.Data.DataModels.EventNotesList eventNotesList;
        /// <summary>
        /// True selects the update request in OnAddNotes; false selects the add request.
        /// </summary>
        bool isEdit;
        private String note;
        private long eventId;
        private bool isSaveEnable;

        /// <summary>
        /// Raised with a null sender and null arguments after a successful add or update, once the
        /// server message has been shown.
        /// </summary>
        public event EventHandler After_UpdateNotes;

        /// <summary>
        /// These imports are filled in by MEF after construction, not by the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand AddCustomerEmailCommand { get; set; }
        [ImportingConstructor]
        public EventNotesPopupViewModel(DialogWindows.EventNotesPopup eventNotesPopup, POSApp.Data.DataModels.EventNotesList obj, bool isEdit, IEventAggregator eventAggregator)
        {
            eventNotesList = obj;
            this.isEdit = isEdit;
            EventId = eventNotesList.EventId;
            // Only an edit starts with the existing text; a new note starts with Note null, which
            // OnAddNotes rejects until the user types something.
            if (isEdit)
            {
                Note = eventNotesList.Note;
            }
            IsSaveEnable = true;
        }

        public string Note
        {
            get => note;
            set
            {
                note = value;
                RaisePropertyChanged(nameof(Note));
            }
        }
        public long EventId
        {
            get => eventId;
            set
            {
                eventId = value;
                RaisePropertyChanged(nameof(EventId));
            }
        }
        public bool IsSaveEnable
        {
            get => isSaveEnable;
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged(nameof(IsSaveEnable));
            }
        }
        public void OnAddNotes()
        {
            // Null, empty or whitespace-only notes stop here with an alert, and no request is
            // sent.
            if (string.IsNullOrWhiteSpace(Note))
            {
                AlertManager.ShowAlert("Note cannot be empty");
                return;
            }
            if (isEdit)
            {
                // The update sends only the note id and the text as typed, without trimming.
                var poststring = new
                {
                    Id = eventNotesList.Id,
                    Note=Note,
                };
                // The try catches exceptions raised while issuing the request and passes their
                // message to HandleResponseMessage.
                try
                {
                    POSDataAccess.UpdateNewEventNotes(poststring,
                             delegate (IRestResponse xx)
                             {
                                 // Only a 200 is handled here; this branch has no separate 401
                                 // check, and other statuses show nothing.
                                 if (xx.StatusCode == HttpStatusCode.OK)
                                 {
                                     Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                     {
                                     var res = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventNotesResponseBody>(xx.Content);
                                     // A 200 can still carry Status false; the server message is
                                     // then shown and the event is not raised.
                                     if (!res.Status)
                                     {
                                         AlertManager.ShowAlert(res.Message);
                                         return;
                                     }
                                     AlertManager.ShowAlert(res.Message);
                                     After_UpdateNotes?.Invoke(null, null);
                                     }));
                                 }

                             }
                       );
                }catch(Exception ex)
                {
                    HandleResponseMessage(ex.Message);
                }
            }
            else
            {
                // Adding sends the selected club's id, the trimmed text and the event id, so '
                // Late start  ' is stored as 'Late start'.
                var poststring = new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    Note = Note.Trim(),
                    EventId = EventId
                };
                try
                {
                    POSDataAccess.AddNewEventNotes(poststring,
                                 delegate (IRestResponse xx)
                                 {
                                     // A 401 logs the user out and skips parsing.
                                     if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                     {
                                         this.LogoutonUnAuthorizedAccess();
                                         return;
                                     }
                                     if (xx.StatusCode == HttpStatusCode.OK)
                                     {
                                         Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                         {
                                             var res = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventNotesResponseBody>(xx.Content);
                                             // Both outcomes show the server's message; only
                                             // success raises After_UpdateNotes.
                                             if (res.Status)
                                             {
                                                 AlertManager.ShowAlert(res.Message);
                                                 After_UpdateNotes?.Invoke(null, null);
                                             }
                                             else
                                             {
                                                 AlertManager.ShowAlert(res.Message);
                                             }
                                         }));
                                     }
                                 }
                           );
                }catch(Exception ex)
                {
                    HandleResponseMessage(ex.Message);
                }
            }
        }
    }
}

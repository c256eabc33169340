/*
 * Backs the popup that adds or edits a starter sheet note. When the constructor gets a note it
 * shows "EDIT NOTE" and copies the note's id, dates and text; without one it binds a new, empty
 * StarterSheetNote under "ADD NOTE". SaveNoteCommand calls AddEditNote, which checks the bound
 * note's text, start and end dates and their order, and then sends the note with the selected
 * course's club and course ids and its seven weekday flags. On a status-1 reply it copies the
 * stored values back, closes the popup through the dispatcher and raises the caller's handler,
 * while IsBusy stays set until a reply or a failed check.
 */
using Newtonsoft.Json;
using POSApp.Data.Repository;
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.DialogWindows.Settings;
using POSApp.Data.DataModels.Settings;
using System.Net;
using System.ComponentModel.Composition;
using POSApp.Common;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddStarterSheetNotesPopupViewModel))]
    public class AddStarterSheetNotesPopupViewModel : ViewModelBase
    {
        #region "Public Property"
        #region Commands
        public ICommand SaveNoteCommand { get; set; }
        /// <summary>
        /// Optional callback from the caller; it is checked for null and invoked with null sender
        /// and arguments after a successful save only.
        /// </summary>
        EventHandler eventHandler { get; set; }
        #endregion
        private DateTime? _noteStartDate;
        public DateTime? NoteStartDate
        {
            get { return _noteStartDate; }
            set
            {
                _noteStartDate = value;
                RaisePropertyChanged(nameof(NoteStartDate));
            }
        }
        private DateTime? _noteEndDate;
        public DateTime? NoteEndDate
        {
            get { return _noteEndDate; }
            set
            {
                _noteEndDate = value;
                RaisePropertyChanged(nameof(NoteEndDate));
            }
        }

        private string _note;
        public string Note
        {
            get { return _note; }
            set
            {
                _note = value;
                RaisePropertyChanged(nameof(Note));
            }
        }
        private long _id;
        public long Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }
        private bool isBusy;
        /// <summary>
        /// Turned on at the start of AddEditNote and turned off by every early return and by every
        /// branch of the reply.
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
        /// <summary>
        /// These day flags are held through GetPropertyValue and SetPropertyValue keyed by their
        /// property names, so a getter and its setter must share the same string.
        /// </summary>
        public bool SearchMonday
        {
            get { return this.GetPropertyValue<bool>("SearchMonday"); }
            set { this.SetPropertyValue<bool>(value, "SearchMonday"); }
        }
        public bool SearchTuesday
        {
            get { return this.GetPropertyValue<bool>("SearchTuesday"); }
            set { this.SetPropertyValue<bool>(value, "SearchTuesday"); }
        }
        public bool SearchWednesday
        {
            get { return this.GetPropertyValue<bool>("SearchWednesday"); }
            set { this.SetPropertyValue<bool>(value, "SearchWednesday"); }
        }

        public bool SearchThursday
        {
            get { return this.GetPropertyValue<bool>("SearchThursday"); }
            set { this.SetPropertyValue<bool>(value, "SearchThursday"); }
        }
        public bool SearchFriday
        {
            get { return this.GetPropertyValue<bool>("SearchFriday"); }
            set { this.SetPropertyValue<bool>(value, "SearchFriday"); }
        }
        public bool SearchSaturday
        {
            get { return this.GetPropertyValue<bool>("SearchSaturday"); }
            set { this.SetPropertyValue<bool>(value, "SearchSaturday"); }
        }
        public bool SearchSunday
        {
            get { return this.GetPropertyValue<bool>("SearchSunday"); }
            set { this.SetPropertyValue<bool>(value, "SearchSunday"); }
        }

        /// <summary>
        /// In edit mode this is the caller's own instance, not a copy, so changes to its properties
        /// reach the caller even when the save fails.
        /// </summary>
        public StarterSheetNote StarterSheetNote
        {
            get { return this.GetPropertyValue<StarterSheetNote>("StarterSheetNote"); }
            set { this.SetPropertyValue<StarterSheetNote>(value, "StarterSheetNote"); }
        }

        public string NotePopupTitle
        {
            get { return this.GetPropertyValue<string>("NotePopupTitle"); }
            set { this.SetPropertyValue<string>(value, "NotePopupTitle"); }
        }

        private AddStarterSheetNotesPopup addStarterSheetNotesPopup { get; set; }

        #endregion

        /// <summary>
        /// Id is assigned only in edit mode; an added note is sent with Id 0 until the server's
        /// reply sets it.
        /// </summary>
        public AddStarterSheetNotesPopupViewModel(AddStarterSheetNotesPopup addStarterSheetNotesPopup, StarterSheetNote noteObj, EventHandler eventHandler)
        {
            this.eventHandler = eventHandler;
            this.addStarterSheetNotesPopup = addStarterSheetNotesPopup;
            if (noteObj != null)
            {
                NotePopupTitle = "EDIT NOTE";
                this.Id = noteObj.Id;
                this.NoteEndDate = noteObj.NoteEndDate;
                this.NoteStartDate = noteObj.NoteStartDate;
                this.Note = noteObj.Note;
                this.StarterSheetNote = noteObj;

            }
            else
            {
                NotePopupTitle = "ADD NOTE";
                this.StarterSheetNote = new StarterSheetNote();
            }
            SaveNoteCommand = new DelegateCommand(AddEditNote);
        }

        /// <summary>
        /// The checks read StarterSheetNote while the request takes Id from this.Id; they run text
        /// first, then start date, end date and date order, and stop at the first failure.
        /// </summary>
        private void AddEditNote()
        {
            IsBusy = true;
            // Only null or "" is rejected, so text made of spaces is accepted; this check uses a
            // modal MessageBox that blocks until dismissed.
            if (StarterSheetNote.Note == null || StarterSheetNote.Note == "")
            {
                MessageBox.Show("Note is Empty,Must be required", "StarterSheetNote");
                IsBusy = false;
                return;
            }
            if (StarterSheetNote.NoteStartDate == null)
            {
                AlertManager.ShowAlert("Please select Start Date", null, 2000);
                IsBusy = false;
                return;
            }
            if (StarterSheetNote.NoteEndDate == null)
            {
                AlertManager.ShowAlert("Please select End Date", null, 2000);
                IsBusy = false;
                return;
            }
            // Both dates are non-null here. Equal dates are accepted; only an end earlier than the
            // start, for example one day before it, is refused.
            if (StarterSheetNote.NoteEndDate < StarterSheetNote.NoteStartDate)
            {
                AlertManager.ShowAlert("Start Date can't be greater than End date", null, 2000);
                IsBusy = false;
                return;
            }
            // The day values sent are the note's Monday to Sunday fields, and the club and course
            // ids come from ApplicationData's selected course.
            POSDataAccess.UpdateStarterNotes(new { Id = this.Id, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CourseId = ApplicationData.Instance.SelectedCourse.ID, NoteEndDate = this.StarterSheetNote.NoteEndDate, NoteStartDate = this.StarterSheetNote.NoteStartDate, Note = this.StarterSheetNote.Note, Monday = this.StarterSheetNote.Monday, Tuesday = this.StarterSheetNote.Tuesday, Wednesday = this.StarterSheetNote.Wednesday, Thursday = this.StarterSheetNote.Thursday, Friday = this.StarterSheetNote.Friday, Saturday = this.StarterSheetNote.Saturday, Sunday = this.StarterSheetNote.Sunday }, xx =>
            {
                // IsBusy is cleared for every reply; any status other than unauthorized or OK
                // shows an alert.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<AddEditStarterSheetNoteData>(xx.Content);
                    // A status of 1 means success; anything else shows the server's message and
                    // keeps the popup open.
                    if (response.Status == 1)
                    {
                        // The values the server stored, including its Id, replace the local ones
                        // before the popup closes.
                        this.Id = response.Record.StarterSheetNote.Id;
                        this.NoteEndDate = response.Record.StarterSheetNote.NoteEndDate;
                        this.NoteStartDate = response.Record.StarterSheetNote.NoteStartDate;
                        this.Note = response.Record.StarterSheetNote.Note;
                        // Because Invoke is synchronous, closing the popup and showing the alert
                        // finish before eventHandler is called from the callback.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            addStarterSheetNotesPopup.Close();

                            AlertManager.ShowAlert(response.Message, null, 2000);
                        }));
                        if (eventHandler != null)
                        {
                            eventHandler.Invoke(null, null);
                        }
                    }
                    else
                    {
                        AlertManager.ShowAlert(response.Message, null, 2000);
                    }
                    IsBusy = false;
                }
                else
                {
                    // Any status other than unauthorized or OK gets a fixed retry message rather
                    // than the server's text.
                    AlertManager.ShowAlert("Unable to save note, please try again", null, 2000);
                    IsBusy = false;
                }
            });
        }
    }
}

/*
 * Backs the popup that adds or edits a register note. A non-null note passed to the constructor
 * puts it in edit mode with an "EDIT NOTE" title and copies its id, dates and text; otherwise a
 * new, empty RegisterNote is bound under "ADD NOTE". SaveNoteCommand runs AddEditNote, which
 * checks the bound RegisterNote's text, both dates and their order. It then posts the note with
 * the selected course's club and course ids and seven weekday flags. A reply with status 1 copies
 * the saved values back, closes the popup on the dispatcher and raises the caller's event handler,
 * and IsBusy is held true for the whole operation.
 */
using Newtonsoft.Json;
using POSApp.Models;
using POSApp.Data.Repository;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.DialogWindows.Settings;

using System.Net;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddRegisterNotesPopupViewModel))]
    public class AddRegisterNotesPopupViewModel : ViewModelBase
    {
        #region "Public Property"
        #region Commands
        public ICommand SaveNoteCommand { get; set; }
        /// <summary>
        /// Callback supplied by the caller; it may be null and is raised with null sender and
        /// arguments only after a successful save.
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
        /// Set on entry to AddEditNote and cleared on every validation failure and on every reply
        /// branch.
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
        /// The seven Search* flags are stored through GetPropertyValue and SetPropertyValue under
        /// their own names, so each getter and setter must use the same key string.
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
        /// Edit mode holds the caller's object itself rather than a copy, so any change to its
        /// properties is visible to the caller.
        /// </summary>
        public RegisterNote RegisterNote
        {
            get { return this.GetPropertyValue<RegisterNote>("RegisterNote"); }
            set { this.SetPropertyValue<RegisterNote>(value, "RegisterNote"); }
        }

        public string NotePopupTitle
        {
            get { return this.GetPropertyValue<string>("NotePopupTitle"); }
            set { this.SetPropertyValue<string>(value, "NotePopupTitle"); }
        }

        private AddRegisterNotesPopup addRegisterNotesPopup { get; set; }

        #endregion

        /// <summary>
        /// In add mode Id is never assigned here and stays 0, so the first save request carries Id
        /// 0; edit mode copies the note's Id.
        /// </summary>
        public AddRegisterNotesPopupViewModel( AddRegisterNotesPopup addRegisterNotesPopup, RegisterNote noteObj, EventHandler eventHandler)
        {
            this.eventHandler = eventHandler;
            this.addRegisterNotesPopup = addRegisterNotesPopup;
            if (noteObj != null)
            {
                NotePopupTitle = "EDIT NOTE";
                this.Id = noteObj.Id;
                this.NoteEndDate = noteObj.NoteEndDate;
                this.NoteStartDate = noteObj.NoteStartDate;
                this.Note = noteObj.Note;
                this.RegisterNote = noteObj;

            }
            else
            {
                NotePopupTitle = "ADD NOTE";
                this.RegisterNote = new RegisterNote();
            }
            SaveNoteCommand = new DelegateCommand(AddEditNote);
        }

        /// <summary>
        /// Validation reads the bound RegisterNote, while the request's Id comes from this.Id. The
        /// checks run in order (text, start date, end date, date order), and each stops at the
        /// first failure.
        /// </summary>
        private void AddEditNote()
        {
            IsBusy = true;
            // Only null or empty text fails, so a note of spaces passes; this check shows a
            // blocking MessageBox, while the others use a timed alert.
            if (RegisterNote.Note == null || RegisterNote.Note == "")
            {
                MessageBox.Show("Note is Empty,Must be required", "RegisterNote");
                IsBusy = false;
                return;
            }
            if (RegisterNote.NoteStartDate == null)
            {
                AlertManager.ShowAlert("Please select Start Date", null, 2000);
                IsBusy = false;
                return;
            }
            if (RegisterNote.NoteEndDate == null)
            {
                AlertManager.ShowAlert("Please select End Date", null, 2000);
                IsBusy = false;
                return;
            }
            // Both dates are known to be set here. A start and end on the same day pass, while an
            // end one day before the start is rejected.
            if (RegisterNote.NoteEndDate < RegisterNote.NoteStartDate)
            {
                AlertManager.ShowAlert("Start Date can't be greater than End date", null, 2000);
                IsBusy = false;
                return;
            }
            // The weekday values come from RegisterNote's Monday to Sunday fields, not from the
            // Search* properties.
            POSDataAccess.UpdateRegisterNotes(new { Id = this.Id, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CourseId = ApplicationData.Instance.SelectedCourse.ID, NoteEndDate = this.RegisterNote.NoteEndDate, NoteStartDate = this.RegisterNote.NoteStartDate, Note = this.RegisterNote.Note, Monday = this.RegisterNote.Monday, Tuesday = this.RegisterNote.Tuesday, Wednesday = this.RegisterNote.Wednesday, Thursday = this.RegisterNote.Thursday, Friday = this.RegisterNote.Friday, Saturday = this.RegisterNote.Saturday, Sunday = this.RegisterNote.Sunday }, xx =>
            {
                // IsBusy is cleared on every reply; a status other than unauthorized or OK shows
                // an error alert.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<AddEditRegisterNoteData>(xx.Content);
                    // Status 1 counts as success; any other value shows the server's message and
                    // leaves the popup open for another attempt.
                    if (response.Status == 1)
                    {
                        // The saved values, including the Id the server assigned, are copied back
                        // into this view model before closing.
                        this.Id = response.Record.RegisterNote.Id;
                        this.NoteEndDate = response.Record.RegisterNote.NoteEndDate;
                        this.NoteStartDate = response.Record.RegisterNote.NoteStartDate;
                        this.Note = response.Record.RegisterNote.Note;
                        // Invoke waits for the dispatcher, so the popup is closed and the alert
                        // shown before eventHandler runs on the callback's thread.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            addRegisterNotesPopup.Close();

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
                    // Statuses other than unauthorized and OK get a fixed retry message instead of
                    // a server message.
                    AlertManager.ShowAlert("Unable to save note, please try again", null, 2000);
                    IsBusy = false;
                }
            });
        }
    }
}

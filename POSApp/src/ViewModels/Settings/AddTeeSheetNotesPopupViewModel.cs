/*
 * Reuses the starter sheet note popup's fields and busy state for a tee sheet note. For an
 * existing note, the constructor copies it into the inherited Id, Note and date properties and
 * keeps it as TeeSheetNote; otherwise it starts a blank TeeSheetNote. AddEditNote validates
 * TeeSheetNote, sends it with the inherited Id and copies the saved values back. It then closes
 * the popup and calls the caller's handler.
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
    /// <summary>
    /// View model for the add/edit tee sheet note popup: the starter sheet note popup's fields,
    /// saved as a tee sheet note; a null note means add mode with a new empty TeeSheetNote.
    /// </summary>
    [Export(typeof(AddTeeSheetNotesPopupViewModel))]
    public class AddTeeSheetNotesPopupViewModel : AddStarterSheetNotesPopupViewModel
    {
        /// <summary>
        /// The caller's callback, invoked with a null sender and null arguments once a save
        /// succeeds.
        /// </summary>
        EventHandler eventHandler { get; set; }

        public TeeSheetNote TeeSheetNote
        {
            // Stored under the explicit name "TeeSheetNote" in the base class's property store.
            get { return this.GetPropertyValue<TeeSheetNote>("TeeSheetNote"); }
            set { this.SetPropertyValue<TeeSheetNote>(value, "TeeSheetNote"); }
        }

        private AddTeeSheetNotesPopup addTeeSheetNotesPopup { get; set; }

        public AddTeeSheetNotesPopupViewModel(AddTeeSheetNotesPopup addTeeSheetNotesPopup, TeeSheetNote noteObj, EventHandler eventHandler)
            : base(null, null, null)
        {
            this.eventHandler = eventHandler;
            this.addTeeSheetNotesPopup = addTeeSheetNotesPopup;
            // In edit mode TeeSheetNote is the caller's own note, so changes made in the popup
            // write straight into it; add mode keeps whatever title and Id the base sets.
            if (noteObj != null)
            {
                NotePopupTitle = "EDIT NOTE";
                this.Id = noteObj.Id;
                this.NoteEndDate = noteObj.NoteEndDate;
                this.NoteStartDate = noteObj.NoteStartDate;
                this.Note = noteObj.Note;
                this.TeeSheetNote = noteObj;
            }
            else
            {
                this.TeeSheetNote = new TeeSheetNote();
            }
            // Replaces the base class's save command with AddEditNote.
            SaveNoteCommand = new DelegateCommand(AddEditNote);
        }

        /// <summary>
        /// Validation reads TeeSheetNote, not the Note and date properties above, because the
        /// popup fields are bound to that object.
        /// </summary>
        private void AddEditNote()
        {
            // IsBusy is set before validation, so each failed check below clears it before
            // returning.
            IsBusy = true;
            // An empty note is reported in a MessageBox, while the other checks use the timed
            // alert.
            if (TeeSheetNote.Note == null || TeeSheetNote.Note == "")
            {
                MessageBox.Show("Note is Empty,Must be required", "TeeSheetNote");
                IsBusy = false;
                return;
            }
            if (TeeSheetNote.NoteStartDate == null)
            {
                AlertManager.ShowAlert("Please select Start Date", null, 2000);
                IsBusy = false;
                return;
            }
            if (TeeSheetNote.NoteEndDate == null)
            {
                AlertManager.ShowAlert("Please select End Date", null, 2000);
                IsBusy = false;
                return;
            }
            // Both dates are present by this point; equal dates pass and only an end before the
            // start is rejected.
            if (TeeSheetNote.NoteEndDate < TeeSheetNote.NoteStartDate)
            {
                AlertManager.ShowAlert("Start Date can't be greater than End date", null, 2000);
                IsBusy = false;
                return;
            }
            // The inherited Id, copied from the note in edit mode, is sent with the note, its
            // dates and the seven weekday flags of TeeSheetNote.
            POSDataAccess.TeeSheetNotes(new { Id = this.Id, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CourseId = ApplicationData.Instance.SelectedCourse.ID, NoteEndDate = this.TeeSheetNote.NoteEndDate, NoteStartDate = this.TeeSheetNote.NoteStartDate, Note = this.TeeSheetNote.Note, Monday = this.TeeSheetNote.Monday, Tuesday = this.TeeSheetNote.Tuesday, Wednesday = this.TeeSheetNote.Wednesday, Thursday = this.TeeSheetNote.Thursday, Friday = this.TeeSheetNote.Friday, Saturday = this.TeeSheetNote.Saturday, Sunday = this.TeeSheetNote.Sunday }, xx =>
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
                    var response = JsonConvert.DeserializeObject<TeeSheetNotesResponseBody>(xx.Content);
                    if (response.Status == 1)
                    {
                        // On Status 1 the returned record overwrites the inherited Id, dates and
                        // note.
                        this.Id = response.Record.TeeSheetNote.Id;
                        this.NoteEndDate = response.Record.TeeSheetNote.NoteEndDate;
                        this.NoteStartDate = response.Record.TeeSheetNote.NoteStartDate;
                        this.Note = response.Record.TeeSheetNote.Note;
                        // Invoke waits for the dispatcher, so the popup is closed and the alert
                        // shown before the handler below runs.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            addTeeSheetNotesPopup.Close();

                            AlertManager.ShowAlert(response.Message, null, 2000);
                        }));
                        if (eventHandler != null)
                        {
                            eventHandler.Invoke(null, null);
                        }
                    }
                    else
                    {
                        // A reply with another Status shows the server's message and leaves the
                        // popup open.
                        AlertManager.ShowAlert(response.Message, null, 2000);
                    }
                    IsBusy = false;
                }
                else
                {
                    AlertManager.ShowAlert("Unable to save note, please try again", null, 2000);
                    IsBusy = false;
                }
            });
        }
    }
}

/*
 * Shows the selected club's register notes in a paged, searchable grid built on
 * DataGridViewModelBase. ExecuteDataLoad sends the club id, APISearchText, pageToLoad and pageSize
 * to RegisterNotes. On success it appends that page to DataSource and updates CurrentPage and
 * TotalPages on the UI thread. Add and edit open AddRegisterNotesPopup with RefreshEvent, which
 * the constructor wires to Refresh so that the first page reloads. Delete confirms, calls
 * DeleteRegisterNotes, shows the server's message and reloads the first page.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Data.Repository;
using POSApp.ViewModels.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using RestSharp;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(RegisterNotesViewModel))]
    public class RegisterNotesViewModel : DataGridViewModelBase
    {
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// Handed to each popup; the constructor subscribes Refresh before any popup exists, so
        /// raising it reloads the first page.
        /// </summary>
        public event EventHandler RefreshEvent;

        public ICommand AddNoteCommand { get; set; }


        [ImportingConstructor]
        public RegisterNotesViewModel()
        {
            // The constructor starts the first load itself, through InitCommand, before MEF has
            // set any imports.
            isPaged = true;
            InitCommand();
            RefreshEvent += Refresh;
        }

        private void InitCommand()
        {
            isPaged = true;
            // The request starts before the commands below are assigned; they are set
            // synchronously right after.
            ExecuteDataLoad();
            AddNoteCommand = new DelegateCommand(AddNote);
            EditCommand = new DelegateCommand<object>(EditNote);
            DeleteCommand = new DelegateCommand<object>(DeleteNote);

        }

        public override void ExecuteDataLoad()
        {
            // Item order is club id, search text, page, page size. The tuple is built outside the
            // try, so a missing selected course throws to the caller.
            Tuple<long, string, int, int> obj = new Tuple<long, string, int, int>(ApplicationData.Instance.SelectedCourse.Club.ClubId, this.APISearchText, pageToLoad, pageSize);
            try
            {
                SpinnerVisibility = Visibility.Visible;
                // The handle is kept on the base class; an aborted request ends in the Aborted
                // branch, which restores the view without touching the data.
                this.CurrentDataLoadRequestHandle = POSDataAccess.RegisterNotes(obj, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                       LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        RegisterNotesResponseBody registerNotesResponseBody = Newtonsoft.Json.JsonConvert.DeserializeObject<RegisterNotesResponseBody>(xx.Content);
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Only Status 1 adds rows; any other status still restores the view
                            // and hides the spinner.
                            if (registerNotesResponseBody.Status == 1)
                            {
                                ObservableCollection<object> notes = new ObservableCollection<object>(
                                    registerNotesResponseBody.Record.RegisterNotes.ToList());

                                // Initialize DataSource if it's null
                                if (DataSource == null)
                                {
                                    DataSource = new ObservableCollection<object>();
                                }

                                // AddRange appends, so pages accumulate: two pages of 20 leave 40
                                // rows in DataSource.
                                DataSource.AddRange(notes);
                                CurrentPage = registerNotesResponseBody.Page;
                                TotalPages = registerNotesResponseBody.TotalPages;
                            }

                            ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.ShowViewComponents();
                            SpinnerVisibility = System.Windows.Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        // This branch runs on the callback's thread, not through the dispatcher.
                        SpinnerVisibility = System.Windows.Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while starting the request reach this handler; the
                // callback runs later, outside the try.
                MessageBox.Show(ex.Message, System.Configuration.ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void AddNote()
        {
            // A null note opens the popup for a new note; ShowDialog blocks until it closes, then
            // Close runs.
            AddRegisterNotesPopup AddRegisterNotes = new AddRegisterNotesPopup(null, RefreshEvent)
            { Owner = Application.Current.MainWindow };
            AddRegisterNotes.ShowDialog();
            AddRegisterNotes.Close();
        }

        /// <summary>
        /// The grid's selected note; Select opens it for editing.
        /// </summary>
        public RegisterNote SelectedNote { get; set; }

        public void Select()
        {
            // A null SelectedNote reaches the popup as null, the same argument AddNote passes.
            EditNote(SelectedNote);
        }

        private void EditNote(object noteObj)
        {
            // The as cast turns any non-RegisterNote parameter into null.
            AddRegisterNotesPopup AddRegisterNotes = new AddRegisterNotesPopup((noteObj as RegisterNote), RefreshEvent)
            { Owner = Application.Current.MainWindow };
            AddRegisterNotes.ShowDialog();
            AddRegisterNotes.Close();
        }

        private void DeleteNote(object noteObj)
        {
            // The Id is read before the confirmation dialog appears.
            long noteID = (noteObj as RegisterNote).Id;
            if (System.Windows.MessageBox.Show("Are you sure you want to delete Note?", 
                "Confirm Delete", 
                MessageBoxButton.YesNo, 
                MessageBoxImage.Question, 
                MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteRegisterNotes(noteID, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Only Message is shown to the user; the grid reloads whatever status the
                        // server returned.
                        JObject parsedData = JObject.Parse(xx.Content);
                        var jsonStatus = long.Parse(((Newtonsoft.Json.Linq.JValue)((JContainer)parsedData).SelectToken("Status")).ToString());
                        var jsonMessage = ((Newtonsoft.Json.Linq.JValue)((JContainer)parsedData).SelectToken("Message")).ToString();

                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Shows a message onto the UI thread
                            AlertManager.ShowAlert(jsonMessage, null, 2000);

                            // Reloads from the first page so that the deleted note drops out of
                            // the accumulated rows.
                            LoadFirstPageWithCurrentParams();
                        }));

                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                });
            }

        }

        /// <summary>
        /// Reloads the first page with the current search text.
        /// </summary>
        public void Refresh()
        {
            LoadFirstPageWithCurrentParams();
        }

        public void Search(string searchText)
        {
            // Sets the base SearchText and then calls PopulateRecords from the base class.
            SearchText = searchText;
            PopulateRecords();
        }

        /// <summary>
        /// Has the EventHandler signature so that it can be subscribed to RefreshEvent in the
        /// constructor.
        /// </summary>
        public void Refresh(object sender, EventArgs e)
        {
            LoadFirstPageWithCurrentParams();
        }
    }
}

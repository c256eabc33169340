/*
 * Lists tee sheet notes in a paged grid and opens popups to add, edit or delete them.
 * ExecuteDataLoad requests one page of notes for the selected club and course, using the grid's
 * search text, page number and page size, and appends the records to DataSource on the UI
 * dispatcher. Add and edit both open AddTeeSheetNotesPopup and hand it RefreshEvent. The
 * constructor wires that event to Refresh, so when the popup raises it the grid reloads from the
 * first page. A delete asks for confirmation, shows the server's message and reloads the first
 * page the same way.
 */
using System;
using System.Windows.Input;
using POSApp.Data.DataModels;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Report;
using System.Net;
using RestSharp;
using Newtonsoft.Json;
using System.Windows;
using System.Linq;
using System.Collections.ObjectModel;
using System.Configuration;
using Microsoft.Practices.Prism;
using Newtonsoft.Json.Linq;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(TeeSheetNotesViewModel))]
    public class TeeSheetNotesViewModel : DataGridViewModelBase
    {
        #region Properties
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand AddNoteCommand { get; set; }

        #endregion

        #region Events
        /// <summary>
        /// Handed to each popup so it can raise it; the only handler attached here is Refresh.
        /// </summary>
        public event EventHandler RefreshEvent;
        #endregion

        #region Constructors
        [ImportingConstructor]
        public TeeSheetNotesViewModel()
        {
            isPaged = true;
            this.InitCommand();
            RefreshEvent += Refresh;
        }

        #endregion


        #region Methods
        private void InitCommand()
        {
            isPaged = true;
            // Loading on view start goes through the base class's PopulateRecords rather than
            // calling ExecuteDataLoad directly.
            this.ViewLoadedCommand = new DelegateCommand(this.PopulateRecords);
            AddNoteCommand = new DelegateCommand(AddNote);
            EditCommand = new DelegateCommand<object>(this.EditNote);
            DeleteCommand = new DelegateCommand<object>(this.DeleteNote);
        }
        public override void ExecuteDataLoad()
        {
            // The generic arguments fix the order of the values: club id, course id, search text,
            // page to load, page size.
            var request = new ApiRequest<long, int, string, int, int>(ApplicationData.Instance.SelectedCourse.Club.ClubId, ApplicationData.Instance.SelectedCourse.ID, APISearchText, this.pageToLoad, this.pageSize);
            var filters = request;
            try
            {
                this.SpinnerVisibility = System.Windows.Visibility.Visible;
                // The spinner stays visible until one of the callback's paths hides it; the
                // returned handle is stored as the current load request.
                this.CurrentDataLoadRequestHandle = POSDataAccess.TeeSheetNotes(
                       filters,
                       xx =>
                       {
                           if (xx.StatusCode == HttpStatusCode.Unauthorized)
                           {
                               this.LogoutonUnAuthorizedAccess();
                               return;
                           }

                           if (xx.StatusCode == HttpStatusCode.OK)
                           {
                               TeeSheetNotesResponseBody result = JsonConvert.DeserializeObject<TeeSheetNotesResponseBody>(xx.Content);


                               Application.Current.Dispatcher.BeginInvoke(
                                  new Action(() =>
                                  {
                                      // With a Status other than 1, no rows are added, but the
                                      // view components are still shown and the spinner is hidden.
                                      if (result.Status == 1)
                                      {
                                          ObservableCollection<object> redeemRules = new ObservableCollection<object>(result.Record.TeeSheetNotes.ToList<TeeSheetNote>());
                                          if (this.DataSource == null)
                                          {
                                              this.DataSource = new System.Collections.ObjectModel.ObservableCollection<object>();
                                          }
                                          // Rows are appended, not replaced, so each page that
                                          // loads adds to those already in DataSource; CurrentPage
                                          // and TotalPages are taken from the reply.
                                          this.DataSource.AddRange(redeemRules);
                                          CurrentPage = result.Page;
                                          TotalPages = result.TotalPages;
                                      }
                                      ShowViewComponents();
                                      this.SpinnerVisibility = System.Windows.Visibility.Collapsed;

                                  }),
                          new object[0]);

                               return;
                           }
                           // An aborted request hides the spinner without showing an error
                           // message.
                           if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                           {
                               Application.Current.Dispatcher.BeginInvoke(
                               new Action(() =>
                               {
                                   ShowViewComponents();
                                   this.SpinnerVisibility = System.Windows.Visibility.Collapsed;

                               }),
                       new object[0]);

                               return;
                           }

                           //Operation failed
                           this.SpinnerVisibility = System.Windows.Visibility.Collapsed;
                           // Any other outcome, such as a 500 status or a failed connection with
                           // no status, ends here with a generic message.
                           MessageBox.Show("Something went wrong");
                       });
            }
            catch (Exception ex)
            {
                // Exceptions raised while starting the request are shown with the configured
                // display name as the caption.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }


        private void AddNote()
        {
            // Passing null instead of a note is what separates this call from EditNote's;
            // RefreshEvent lets the popup trigger the reload.
            AddTeeSheetNotesPopup confirm = new AddTeeSheetNotesPopup(null, RefreshEvent);
            confirm.Owner = Application.Current.MainWindow;
            confirm.ShowDialog();
            // Close runs only after the modal dialog has returned.
            confirm.Close();
        }

        /// <summary>
        /// The grid's double-click and row button open the note for editing.
        /// </summary>
        public override void OnViewEdit(object obj)
        {
            EditNote(obj);
        }

        private void EditNote(object noteObj)
        {
            // The as cast gives null for anything that is not a TeeSheetNote, and that null
            // reaches the popup the same way as in AddNote.
            var note = (noteObj as TeeSheetNote);
            AddTeeSheetNotesPopup confirm = new AddTeeSheetNotesPopup(note, RefreshEvent);
            confirm.Owner = Application.Current.MainWindow;
            confirm.ShowDialog();
            confirm.Close();
        }

        private void DeleteNote(object noteObj)
        {
            long noteId = (noteObj as TeeSheetNote).Id;

            // No is the default button, so pressing Enter declines the delete.
            if (MessageBox.Show("Are you sure you want to delete Note?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, System.Windows.MessageBoxResult.No) == System.Windows.MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteNotes(noteId, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The Message is shown whatever the Status value is, and the first page is
                        // reloaded after it in every case.
                        JObject json = JObject.Parse(xx.Content);                   
                        long ResponseCode = long.Parse(json.SelectToken("Status").Value<JValue>().ToString());
                        String ErroMessage = json.SelectToken("Message").Value<JValue>().ToString();

                        Application.Current.Dispatcher.BeginInvoke(
                                new Action(() =>
                                {
                                    AlertManager.ShowAlert(ErroMessage, null, 2000);
                                    LoadFirstPageWithCurrentParams();
                                }),
                        new object[0]);

                        return;
                    }
                    //Operation failed
                    MessageBox.Show("Something went wrong");

                });
            }
        }

        public void Refresh(object sender, EventArgs e)
        {
            // Runs whenever RefreshEvent is raised; it reloads from the first page with the
            // current search parameters.
            this.LoadFirstPageWithCurrentParams();
        }
        #endregion

    }

}

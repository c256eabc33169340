/*
 * Golf outing list screen built on the shared event list base. This class supplies the outing add
 * and edit windows and the outing delete call, and adds a bulk import. The import reads a chosen
 * file and checks its size. It then uploads the bytes for the selected club and course. On the UI
 * thread it fills the success and failure lists, opens the result window and reloads the first
 * page. Add and edit windows report back through the inherited ViewModel_AfterEdit handler, which
 * the base uses to refresh the list.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Golf outing list, loaded a page at a time; opens, adds, copies, deletes and imports outings.
    /// </summary>
    [Export(typeof(GolfOutingManagerViewModel))]
    public class GolfOutingManagerViewModel : EventListManagerViewModelBase
    {
        /// <summary>
        /// MEF creates this view model through the parameterless importing constructor. The base
        /// gets the fixed type string and flag, and only the bulk import command is added here.
        /// </summary>
        [ImportingConstructor]
        public GolfOutingManagerViewModel()
            : base("GolfOuting", false)
        {
            BulkImportCommand = new DelegateCommand(OnBulkImport);
        }

        public ICommand BulkImportCommand { get; set; }
        /// <summary>
        /// Bound to the import result child window. It is set true only after an import the server
        /// reports as successful.
        /// </summary>
        public bool ImportResponseChildWindow { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        /// <summary>
        /// Replaced, not appended to, on each successful import, so it holds only the latest file's
        /// imported rows.
        /// </summary>
        public List<SuccessImportGolfOuting> ImportSuccessRecords { get => GetPropertyValue<List<SuccessImportGolfOuting>>(); set => SetPropertyValue(value); }
        public List<FailedToUploadGolfOuting> ImportFailedRecords { get => GetPropertyValue<List<FailedToUploadGolfOuting>>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Uploads the chosen tab-separated file of outings, shows the imported and failed rows
        /// and reloads the list.
        /// </summary>
        private void OnBulkImport()
        {
            // DefaultExt only sets the default extension and no filter is set, so any file can be
            // chosen.
            var dialog = new Microsoft.Win32.OpenFileDialog { DefaultExt = ".tsv" };
            // ShowDialog returns a nullable bool; comparing with true treats both Cancel (false)
            // and a closed dialog (null) as no choice.
            if (dialog.ShowDialog() != true)
                return;
            // The whole file is read into memory before the size check. A file over the limit is
            // therefore read but never uploaded.
            byte[] bytes = File.ReadAllBytes(dialog.FileName);
            decimal allowedsize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
            if (CommonFunctions.ConvertToMegaBytes(bytes.Length) > allowedsize)
            {
                MessageBox.Show("File size must " + allowedsize.ToString() + " MB or below ");
                return;
            }
            this.SpinnerVisibility = Visibility.Visible;
            POSDataAccess.GolfOutingManagerBulkImport(ApplicationData.Instance.SelectedCourse.Club.ClubId, ApplicationData.Instance.SelectedCourse.ID, bytes, xx =>
            {
                // On an unauthorized response the user is logged out and the rest of the handling,
                // including hiding the spinner, is skipped.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                // The callback's UI work is queued on the dispatcher because it sets bound
                // properties and shows dialogs.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.SpinnerVisibility = Visibility.Collapsed;
                    // The body is parsed only on 200 OK. Any other status leaves result null and
                    // shows the generic failure text; a parsed result with Status false shows the
                    // server's own Message.
                    GolfOutingManagerImport result = xx.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<GolfOutingManagerImport>(xx.Content) : null;
                    if (result == null || !result.Status)
                    {
                        MessageBox.Show(result?.Message ?? "Something went wrong \n File Upload Failed");
                        return;
                    }
                    AlertManager.ShowAlert("File uploaded successfully!");
                    // A missing Record or list falls back to an empty list, so the result window
                    // binds to empty grids instead of null.
                    ImportSuccessRecords = result.Record?.Success ?? new List<SuccessImportGolfOuting>();
                    ImportFailedRecords = result.Record?.Failure ?? new List<FailedToUploadGolfOuting>();
                    ImportResponseChildWindow = true;
                    // Reloads from page one so the newly imported outings appear.
                    this.LoadFirstPageWithCurrentParams();
                }));
            });
        }

        /// <summary>
        /// A null event means add: the add popup is returned with its AfterAdd hooked. Otherwise
        /// the edit window is built for that event with its AfterEdit hooked. Both lead to the same
        /// inherited refresh handler.
        /// </summary>
        protected override Window CreateEventWindow(BanquetEvent banquetEvent)
        {
            if (banquetEvent == null)
            {
                AddGolfOutingEventPopup addEventPopup = new AddGolfOutingEventPopup();
                addEventPopup.viewModel = new AddGolfOutingEventPopupViewModel(this.EventAggregator);
                addEventPopup.viewModel.AfterAdd += this.ViewModel_AfterEdit;
                return addEventPopup;
            }
            GolfOutingAddNewEventWindow eventWindow = new GolfOutingAddNewEventWindow(banquetEvent, this.EventAggregator);
            eventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            return eventWindow;
        }

        /// <summary>
        /// Supplies the outing delete endpoint to the base delete flow; the base's callback is
        /// passed through unchanged.
        /// </summary>
        protected override void DeleteEvent(long eventId, Action<IRestResponse> callback)
        {
            POSDataAccess.DeleteGolfOutingEvent(eventId, callback);
        }
    }
}

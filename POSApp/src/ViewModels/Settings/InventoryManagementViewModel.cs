/*
 * Reuses the archived inventory screen and adds a bulk import of items from a file. OnBulkImport
 * lets the user pick a file and sends its bytes with the club id to POSDataAccess.BulkImport. In
 * the reply on the UI dispatcher, it either shows a failure message or fills the success and
 * failure lists. On success it then opens the import result window and reloads the first page with
 * the current parameters.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The inventory management screen: the archived inventory screen's grid, filters and item
    /// dialogs, loading the items that are not archived.
    /// </summary>
    [Export(typeof(InventoryManagementViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InventoryManagementViewModel : InventoryArchivedViewModel
    {
        public InventoryManagementViewModel()
        {
            BulkImportCommand = new DelegateCommand(OnBulkImport);
        }

        public ICommand BulkImportCommand { get; set; }
        /// <summary>
        /// Bound to the import result child window; set true only once an import reports success.
        /// </summary>
        public bool ImportResponseChildWindow { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
        public List<InventoryProducts> ImportSuccessRecords { get => GetPropertyValue<List<InventoryProducts>>(); set => SetPropertyValue(value); }
        public List<FailedToUpload> ImportFailedRecords { get => GetPropertyValue<List<FailedToUpload>>(); set => SetPropertyValue(value); }

        /// <summary>
        /// Returning false makes the inherited screen work on the items that are not archived.
        /// </summary>
        protected override bool IsArchivedList
        {
            get { return false; }
        }

        /// <summary>
        /// Uploads the chosen tab-separated file of items for the club, shows the imported and
        /// failed lines and reloads the list.
        /// </summary>
        private void OnBulkImport()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { DefaultExt = ".tsv" };
            if (dialog.ShowDialog() != true)
                return;
            // The whole file is read into memory first; the spinner shows only once the read has
            // finished.
            byte[] bytes = File.ReadAllBytes(dialog.FileName);
            this.SpinnerVisibility = Visibility.Visible;
            POSDataAccess.BulkImport(ApplicationData.Instance.SelectedCourse.Club.ClubId, dialog.FileName, bytes, xx =>
            {
                // A 401 logs out and returns before the dispatcher block, so nothing further runs
                // for that reply.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.SpinnerVisibility = Visibility.Collapsed;
                    // A non-OK status is treated like a failed import: result stays null and the
                    // fallback message is shown.
                    InventoryImportResponseBody result = xx.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<InventoryImportResponseBody>(xx.Content) : null;
                    if (result == null || !result.Status)
                    {
                        MessageBox.Show(result?.Message ?? "Something went wrong \n File Upload Failed");
                        return;
                    }
                    AlertManager.ShowAlert("File uploaded successfully!");
                    // Missing lists become empty ones, so the result window always has lists to
                    // bind.
                    ImportSuccessRecords = result.Record?.Success ?? new List<InventoryProducts>();
                    ImportFailedRecords = result.Record?.Failure ?? new List<FailedToUpload>();
                    ImportResponseChildWindow = true;
                    // Reloads from the first page with the current parameters so the imported
                    // items appear.
                    this.LoadFirstPageWithCurrentParams();
                }));
            });
        }
    }
}

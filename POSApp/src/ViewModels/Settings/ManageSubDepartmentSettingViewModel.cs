/*
 * Edits the printer choices of one sub-department, keyed by its CourseMenuId. The constructor
 * lists the printer names installed on this machine and at once asks the server for the stored
 * setting, which fills SelectedPrinter and SelectedKdsPrinter when it arrives. SaveCommand sends
 * both names back under the same CourseMenuId and reports the outcome in an alert.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Picks the receipt printer and the kitchen display printer of one sub-department, from the
    /// printers installed on this terminal.
    /// </summary>
    [Export(typeof(ManageSubDepartmentSettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ManageSubDepartmentSettingViewModel : ViewModelBase
    {
        public NewDepartment Department { get; set; }

        public ObservableCollection<string> Printers { get; set; }

        private string selectedPrinter;
        public string SelectedPrinter
        {
            get { return selectedPrinter; }
            set { selectedPrinter = value; RaisePropertyChanged("SelectedPrinter"); }
        }

        private string selectedKdsPrinter;
        public string SelectedKdsPrinter
        {
            get { return selectedKdsPrinter; }
            set { selectedKdsPrinter = value; RaisePropertyChanged("SelectedKdsPrinter"); }
        }

        public ICommand SaveCommand { get; set; }

        public ManageSubDepartmentSettingViewModel(NewDepartment department)
        {
            Department = department;
            // The list is read once at construction, so a printer installed later appears only in
            // a new instance.
            Printers = new ObservableCollection<string>(PrinterSettings.InstalledPrinters.Cast<string>());
            SaveCommand = new DelegateCommand(Save);
            Load();
        }

        /// <summary>
        /// Any reply other than OK with a status of 1 and a record leaves both selections as they
        /// were, with no message. A null Department sends a null id.
        /// </summary>
        private void Load()
        {
            POSDataAccess.GetSubDepartmentSetting(Department?.CourseMenuId, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<SubDepartmentPrinterSettingResponse>(x.Content);
                if (response?.Status == 1 && response.Record != null)
                {
                    SelectedPrinter = response.Record.Printer;
                    SelectedKdsPrinter = response.Record.KdsPrinter;
                }
            });
        }

        private void Save()
        {
            var body = new SubDepartmentPrinterSetting
            {
                CourseMenuId = Department?.CourseMenuId,
                Printer = SelectedPrinter,
                KdsPrinter = SelectedKdsPrinter
            };
            POSDataAccess.SaveSubDepartmentSetting(body, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // A non-OK reply leaves response null, which selects the fallback text below.
                var response = x.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<SubDepartmentPrinterSettingResponse>(x.Content) : null;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Status 1 shows a fixed success text. Otherwise the server's message is
                    // shown, and when there is none (a non-OK reply or a null message) the
                    // fallback text is shown.
                    AlertManager.ShowAlert(response?.Status == 1 ? "Setting saved" : response?.Message ?? "Setting not saved");
                }));
            });
        }
    }
}

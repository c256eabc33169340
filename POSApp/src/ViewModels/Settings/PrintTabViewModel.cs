/*
 * Lists the selected club's printers and handles adding, editing and deleting them.
 * ViewLoadedCommand runs ViewLoad, which calls OnViewLoaded. That method builds the polling URL,
 * asks POSDataAccess for the printer data and replaces PrinterTabList with the entries that are
 * not deleted. Add and edit both open AddPrinterPopupView modally, keep it in
 * objAddPrinterPopupView and subscribe to AfterAddPrinter. That handler closes the stored popup
 * and reloads. Delete asks for confirmation, calls DeletePrinter, removes the row on the UI thread
 * and reloads. IsBusy is set while a request is pending.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using System.Collections.ObjectModel;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Config;
using Newtonsoft.Json.Linq;
using System.Windows.Controls;
using Microsoft.Practices.Prism;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(PrintTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PrintTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Each successful load assigns a new collection instead of clearing this one, and the
        /// setter's PropertyChanged rebinds the grid.
        /// </summary>
        private ObservableCollection<PrintTab> printerTabList;
        public ObservableCollection<PrintTab> PrinterTabList
        {
            get => printerTabList;
            set
            {
                printerTabList = value;
                RaisePropertyChanged("PrinterTabList");

            }
        }
        private string posUrl;
        /// <summary>
        /// Built as RestConfig.EndPoint + "printer/poll/" + club id; for club 12 this ends in
        /// "printer/poll/12".
        /// </summary>
        public string POSUrl
        {
            get => posUrl;
            set
            {
                posUrl = value;
                RaisePropertyChanged("POSUrl");

            }
        }
        public bool IsBusy
        {
            // Unlike the other properties, this value is stored through the base class's
            // GetPropertyValue/SetPropertyValue rather than a field.
            get { return GetPropertyValue<bool>("IsBusy"); }
            set { SetPropertyValue(value, "IsBusy"); }
        }

        /// <summary>
        /// Gets or sets Command for adding printer
        /// </summary>
        public ICommand AddPrinterCommand { get; set; }


        /// <summary>
        /// Gets or sets Command for view load functionality
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Gets or sets Command for edit functionality
        /// </summary>
        public ICommand ViewEditCommand { get; set; }
        /// <summary>
        /// Gets or sets Command for delete functionality
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// Gets or sets property for isSaveEnabled property
        /// </summary>
        private bool isSaveEnabled;

        /// <summary>
        /// Gets or sets a value indicating whether IsSaveEnabled
        /// </summary>
        public bool IsSaveEnabled
        {
            get => isSaveEnabled;

            set
            {
                isSaveEnabled = value;

                RaisePropertyChanged("IsSaveEnabled");
            }
        }
        /// <summary>
        /// Holds the most recently opened popup; each add or edit overwrites it, and
        /// ViewModel_AfterAddPrinter closes whichever popup is stored here.
        /// </summary>
        public AddPrinterPopupView objAddPrinterPopupView;


        public ICommand CopyUrlCommand { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// MEF sets EventAggregator only after construction; the popups read it when a command
        /// runs.
        /// </summary>
        public PrintTabViewModel()
        {
            this.AddPrinterCommand = new DelegateCommand(this.OnAddPrinter);
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoad);
            this.ViewEditCommand = new DelegateCommand<object>(this.OnViewEdit);
            this.DeleteCommand = new DelegateCommand<PrintTab>(this.OnDelete);
            this.CopyUrlCommand = new DelegateCommand<object>(CopyUrl);

        }

        /// <summary>
        /// Opens the popup in add mode; the handler is attached before ShowDialog, which blocks, so
        /// an AfterAddPrinter raised while the dialog is open is handled.
        /// </summary>
        private void OnAddPrinter()
        {
            try
            {
                objAddPrinterPopupView = new AddPrinterPopupView(EventAggregator);
                objAddPrinterPopupView.Owner = Application.Current.MainWindow;

                ////// Subscribe to the event and a method to invoke
                objAddPrinterPopupView.viewModel.AfterAddPrinter += this.ViewModel_AfterAddPrinter; ;
                objAddPrinterPopupView.ShowDialog();
            }
            catch (Exception ex)
            {
                this.HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Closes the stored popup and reloads the list from the server instead of inserting the
        /// new printer locally.
        /// </summary>
        private void ViewModel_AfterAddPrinter(object sender, EventArgs e)
        {
            if (objAddPrinterPopupView != null)
            {
                objAddPrinterPopupView.Close();
                ViewLoad();
            }
        }

       
        private void ViewLoad()
        {
            // ViewLoad also runs after each add or edit, so IsSaveEnabled is set true again each
            // time.
            this.IsSaveEnabled = true;
            this.OnViewLoaded();
          
        }
        /// <summary>
        /// Needs ApplicationData.Instance.SelectedCourse.Club to be set. IsBusy goes true before
        /// the request, and each branch of the callback sets it false.
        /// </summary>
        public void OnViewLoaded()
        {
            IsBusy = true;
            POSUrl = $"{RestConfig.EndPoint}printer/poll/{ApplicationData.Instance.SelectedCourse.Club.ClubId}";

            POSDataAccess.GetPrinterData(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    PrintTabResponse responseResult = JsonConvert.DeserializeObject<PrintTabResponse>(xx.Content);

                    // A status of 0 means the backend refused the request. IsBusy is cleared and
                    // the method returns here.
                    if (responseResult.Status == 0)
                    {
                        IsBusy = false;
                        AlertManager.ShowAlert(responseResult.Message, null, 2000);
                        return;
                    }
                    // A null printerTab leaves the current list unchanged.
                    if (responseResult.Record.printerTab != null)
                    {
                        // Drops entries marked IsDeleted; for example, three records with one
                        // deleted give two rows.
                        List<PrintTab> datePrices = responseResult.Record.printerTab.Where(x => x.IsDeleted == false).ToList();
                        PrinterTabList = new ObservableCollection<PrintTab>();
                        foreach (var datePrice in datePrices.ToList())
                        {
                            this.PrinterTabList.Add(datePrice);

                        }

                    }
                    IsBusy = false;


                }
                else
                {
                    // Non-OK responses also clear IsBusy.
                    IsBusy = false;
                    this.HandleUnprocessableResponseErrorMessage(true, null);
                }
            }); 
        }

        /// <summary>
        /// obj is the bound grid row of any type. Round-tripping it through JSON copies only the
        /// properties with these names into a new PrintTab, and missing ones keep PrintTab's
        /// defaults. The popup therefore edits a copy, and the list changes only on reload.
        /// </summary>
        public void OnViewEdit(object obj)
        { 
            try
            {
                JObject parsedData = JObject.Parse(JsonConvert.SerializeObject(obj));

                PrintTab parsedObject = new PrintTab();

                if (parsedData.SelectToken("Id") != null)
                {
                        parsedObject.Id = (int)parsedData.SelectToken("Id");
                }
                if (parsedData.SelectToken("ClubId") != null)
                {
                    parsedObject.ClubId = (int)parsedData.SelectToken("ClubId");
                }
                if (parsedData.SelectToken("Title") != null)
                {
                    parsedObject.Title = (string)parsedData.SelectToken("Title");
                }
                if (parsedData.SelectToken("Tag") != null)
                {
                    parsedObject.Tag = (string)parsedData.SelectToken("Tag");
                }
                if (parsedData.SelectToken("SerialNumber") != null)
                {
                    parsedObject.SerialNumber = (string)parsedData.SelectToken("SerialNumber");
                }
                if (parsedData.SelectToken("MacAddress") != null)
                {
                    parsedObject.MacAddress = (string)parsedData.SelectToken("MacAddress");
                }
                if (parsedData.SelectToken("CreatedAt") != null)
                {
                    parsedObject.CreatedAt = (DateTime)parsedData.SelectToken("CreatedAt");
                }
                if (parsedData.SelectToken("UpdatedAt") != null)
                {
                    parsedObject.UpdatedAt = (DateTime)parsedData.SelectToken("UpdatedAt");
                }
                if (parsedData.SelectToken("BuzzOnPrinting") != null)
                {
                    // Cast to a nullable bool, so a JSON null keeps BuzzOnPrinting null.
                    parsedObject.BuzzOnPrinting = (bool?)parsedData.SelectToken("BuzzOnPrinting");
                } 


                objAddPrinterPopupView = new AddPrinterPopupView(parsedObject, EventAggregator);
                objAddPrinterPopupView.Owner = Application.Current.MainWindow;

                ////// Subscribe to the event and a method to invoke
                objAddPrinterPopupView.viewModel.AfterAddPrinter += this.ViewModel_AfterAddPrinter; ;
                objAddPrinterPopupView.ShowDialog();  
            }
            catch (Exception ex)
            { 
                // Errors here go to a message box, unlike OnAddPrinter, which uses
                // HandleExceptionErrorMessage.
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnDelete(PrintTab item)
        {
            // The dialog defaults to No, so pressing Enter does not delete.
            if (MessageBox.Show("Are you sure, you want to remove the Printer? ", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeletePrinter(item.Id, item.ClubId, (xx) =>
                {
                    // IsBusy is cleared first, so each outcome below ends not busy.
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        ObjectResponseBody responseResult = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                        // Status 0 shows the server's message and leaves the list untouched.
                        if (responseResult.Status == 0)
                        {
                            AlertManager.ShowAlert(responseResult.Message, null, 2000);
                            return;
                        }
                        // The callback may run off the UI thread, so the removal is queued on the
                        // dispatcher; it is not waited on before the reload below starts.
                        this.RunOnMainThread(() => {
                             this.PrinterTabList.Remove(item);
                        });
                  
                        // The reload fetches the list again and replaces PrinterTabList, so the
                        // local removal only hides the row until the response arrives.
                        OnViewLoaded();
                        AlertManager.ShowAlert(responseResult.Message, null, 2000);

                    } 
                    else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // 401 responses log the user out; other non-OK statuses show the generic
                        // error.
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }); 
            }
        }
        private void RunOnMainThread(Action action)
        {
            // BeginInvoke queues the action and returns without waiting.
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        public void OnImportsSatisfied()
        {
        }

        private void CopyUrl(object parameter)
        {
            // Non-string parameters are ignored and the clipboard is left unchanged.
            if (parameter is string url)
            {
                System.Windows.Clipboard.SetText(url);
            }
        }

    }
}

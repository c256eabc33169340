/*
 * Edits the Azure storage key and connection string for the selected club. When the view loads,
 * the fields are filled from cached course data. Save sends them to the server, and reset asks the
 * server to delete them; both replies arrive in callbacks that show results through the UI
 * dispatcher. IsBusy is raised at the start of each action and cleared when the reply arrives or
 * when the input is rejected.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AzureTabViewModel))]
    public class AzureTabViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Backing fields; SaveAzureSettings reads these directly when it builds the request, so
        /// they hold the same values as the properties.
        /// </summary>
        private String azureStorageKey;
        private String azureStorageConnectionString;
        private bool isBusy;
        public ICommand SaveAzureCommand { get; set; }
        public ICommand ResetAzureCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        public String AzureStorageKey
        {
            get => azureStorageKey;
            set
            {
                azureStorageKey = value;
                RaisePropertyChanged("AzureStorageKey");
            }

        }
        public String AzureStorageConnectionString
        {
            get => azureStorageConnectionString;
            set
            {
                azureStorageConnectionString = value;
                RaisePropertyChanged("AzureStorageConnectionString");
            }
        }

        public void OnImportsSatisfied()
        {

        }
        public AzureTabViewModel()
        {


            // All three commands are created in the constructor, so bindings find them already set
            // when the view is composed.
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);

            SaveAzureCommand = new DelegateCommand(SaveAzureSettings);
            ResetAzureCommand = new DelegateCommand(ResetAzureSettings);
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        private void ViewLoaded()
        {
            // LoadInfo runs synchronously, so IsBusy turns true and back to false within this
            // single call.
            IsBusy = true;
            LoadInfo();
            IsBusy = false;
        }

        public void SaveAzureSettings()

        {
            IsBusy = true;
            // The request always carries both fields, even when one of them is empty.
            AzureStorage azureStorage = new AzureStorage();
            azureStorage.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            azureStorage.AzureStorageKey = azureStorageKey;
            azureStorage.AzureStorageConnectionString = azureStorageConnectionString;
            // The non-short-circuit | evaluates both checks, and the save goes ahead when at least
            // one field has text. For example, key "abc" with an empty connection string is sent,
            // while two empty fields show the prompt instead.
            if (!String.IsNullOrEmpty(AzureStorageKey) | !String.IsNullOrEmpty(AzureStorageConnectionString))
            {

                POSDataAccess.SaveAzureStorageKeySetting(azureStorage, xx =>
                 {
                     // IsBusy is cleared for every reply, before the status code is checked.
                     IsBusy = false;
                     if (xx.StatusCode == HttpStatusCode.OK)
                     {
                         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             var response = JsonConvert.DeserializeObject<AzureStorageResponse>(xx.Content);

                             // The is test also fails for null, as when the reply body
                             // deserializes to nothing; in that case no message is shown.
                             if (response is AzureStorageResponse)
                             {
                                 // Status 1 means the save succeeded; any other value shows the
                                 // server's Message in a message box.
                                 if (response.Status == 1)
                                 {
                                     AlertManager.ShowAlert("Azure Storage Key Saved Successfully");
                                 }
                                 else
                                 { 
                                 Xceed.Wpf.Toolkit.MessageBox.Show(response.Message);
                                  }
                             }
                         }), null);
                     }
                     else
                     {
                         Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                         {
                             RadWindow.Alert("Something went wrong");
                         }), null);

                     }

                 });
            }
            else
            {
                IsBusy = false;
                HandleResponseMessage("Please enter fields!", null);
            }

        }

        public void ResetAzureSettings()

        {
            IsBusy = true;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // A club id of 0 skips the request and shows the same prompt as an empty save.
            if (clubId != 0)
            {
                POSDataAccess.ResetAzureStorageKeySetting(clubId, xx =>
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var azureStorage = JsonConvert.DeserializeObject<AzureStorageResponse>(xx.Content);

                            if (azureStorage is AzureStorageResponse)
                            {
                                if (azureStorage.Status == 1)
                                {
                                    AlertManager.ShowAlert("Azure Storage Settings Deleted Successfully");
                                }
                                else
                                {
                                    AlertManager.ShowAlert(azureStorage.Message);
                                }
                            }
                            // The fields are cleared after any OK reply, even when Status is not 1
                            // or the body did not deserialize.
                            AzureStorageKey = "";
                            AzureStorageConnectionString = "";
                        }), null);
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {

                            // Every non-OK status, including server errors, is reported as no
                            // record found.
                            RadWindow.Alert("No Record Found ");
                        }), null);

                    }

                });
            }
            else
            {
                IsBusy = false;
                HandleResponseMessage("Please enter fields!", null);
            }
        }

        private void LoadInfo()
        {
            // Fills the fields from the cached course data rather than the server, so a save or
            // reset in this session is not reflected in AzureAccount. If the account is null, the
            // fields are cleared.
            AzureAccount azureAccount = ApplicationData.Instance.SelectedCourse.AzureAccount;
            if (azureAccount != null)
            {
                AzureStorageKey = azureAccount.AzureStorageKey;
                AzureStorageConnectionString = azureAccount.AzureStorageConnectionString;
            }
            else
            {
                AzureStorageKey = "";
                AzureStorageConnectionString = "";
            }
        }

    }
}

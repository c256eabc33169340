/*
 * Lists, adds, edits and deletes the email addresses tied to one communications mailer, keeping
 * them in a bound observable list. The constructor stores the mailer and wires the commands;
 * OnLoad then fetches the mailer's emails from the server and replaces the list. Add puts a blank
 * unsaved row at the top; Save validates a row, sends it, and reloads on success; Delete confirms,
 * calls the server, and reloads; Cancel only drops the row from the local list. IsBusy is set
 * before each load or save request and cleared when its callback runs.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    /// <summary>
    /// With the NonShared policy, MEF creates a separate instance for each importer, so the list
    /// and the mailer are not shared between views.
    /// </summary>
    [Export(typeof(CommunicationsEmailManagementViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CommunicationsEmailManagementViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private ObservableCollection<CommunicationsEmail> communicationsEmailList;
        public CommunicationsEmailManagement communicationsEmailManagement;

        /// <summary>
        /// The setter raises the change notification, so bindings follow when OnLoad replaces the
        /// whole collection rather than editing it.
        /// </summary>
        public ObservableCollection<CommunicationsEmail> CommunicationsEmailList
        {
            get => communicationsEmailList;
            set
            {
                communicationsEmailList = value;
                RaisePropertyChanged(nameof(CommunicationsEmailList));
            }
        }
        /// <summary>
        /// The mailer's Id decides which emails are loaded, is stamped on new rows, and limits the
        /// single-From check in OnSave.
        /// </summary>
        public CommunicationsMailer Communicationsmailer
        {
            get => GetPropertyValue<CommunicationsMailer>(nameof(Communicationsmailer));
            set => SetPropertyValue(value, nameof(Communicationsmailer));
        }
        public bool IsBusy
        {
            get => GetPropertyValue<bool>(nameof(IsBusy));
            set => SetPropertyValue(value, nameof(IsBusy));
        }
        #region Imports

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        #region Command
        public ICommand OnLoadCommand { get; set; }
        public ICommand AddEmailCommand { get; set; }
        public ICommand SaveEmailCommand{ get; set; }
        public ICommand DeleteEmailCommand { get;  set; }
        public ICommand CancelEmailCommand { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Communicationsmailer must be set here because OnLoad, OnAdd and OnSave all read its Id.
        /// </summary>
        public CommunicationsEmailManagementViewModel(CommunicationsEmailManagement communicationsEmailManagement, CommunicationsMailer communicationsMailer, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            this.communicationsEmailManagement = communicationsEmailManagement;
            Communicationsmailer = communicationsMailer;
            CommunicationsEmailList = new ObservableCollection<CommunicationsEmail>();
            InitCommand();
        }
        #endregion

        #region Init Methods
        public void InitCommand()
        {
            OnLoadCommand = new DelegateCommand(OnLoad);
            AddEmailCommand = new DelegateCommand(OnAdd);
            SaveEmailCommand = new DelegateCommand<CommunicationsEmail>(OnSave);
            DeleteEmailCommand = new DelegateCommand<CommunicationsEmail>(OnDelete);
            CancelEmailCommand = new DelegateCommand<CommunicationsEmail>(OnCancel);
        } 
        #endregion

        #region Command Methods

        /// <summary>
        /// Nothing runs in this method after the request is started; the list is only updated
        /// inside the callback.
        /// </summary>
        public void OnLoad()
        {
            IsBusy = true;
            POSDataAccess.GetCommunicationsEmailByMailerId(Communicationsmailer.Id, (xx) => 
            {
                try
                {
                    IsBusy = false;
                    // For a non-OK status the current list stays as it was and no message is
                    // shown.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CommunicationsEmailResponseBody>(xx.Content);
                        // On an OK reply the list is emptied first, so a reply whose Status is not
                        // 1 leaves an empty grid instead of old rows.
                        CommunicationsEmailList = new ObservableCollection<CommunicationsEmail>();
                        if (response != null && response.Status == 1)
                        {
                            CommunicationsEmailList = response.Record;
                        }
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    HandleExceptionErrorMessage(true, ex);
                }
            });
        }
        /// <summary>
        /// Rows with Id 0 have not been saved yet. If any row has Id 0, the method returns, so only
        /// one new row can be pending at a time.
        /// </summary>
        public void OnAdd() 
        {
            foreach (var item in CommunicationsEmailList)
            {
                if(item.Id == 0)
                    return;
            }
            CommunicationsEmail communicationsEmail = new CommunicationsEmail
            {
                ClubId = DataAccess.GetClub().ClubId,
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,
                CommunicationsMailerId = Communicationsmailer.Id
            };
            // Inserting at index 0 puts the blank row at the top of the list.
            CommunicationsEmailList.Insert(0,communicationsEmail);
        }
        public void OnSave(CommunicationsEmail communicationsEmail)
        {
            // Checks run in order and stop at the first failure: name, email presence, email
            // format, then the From/To/Cc/Bcc choice. Each failure shows a two-second alert.
            if (string.IsNullOrWhiteSpace(communicationsEmail.Name))
            {
                AlertManager.ShowAlert("Name is required", null, 2000);
                return;
            }
            if (string.IsNullOrWhiteSpace(communicationsEmail.Email))
            {
                AlertManager.ShowAlert("Email  is required", null, 2000);
                return;
            }
            if (!string.IsNullOrWhiteSpace(communicationsEmail.Email))
            {
                // The pattern needs word characters, hyphens or dots before the @, one or more
                // dotted labels after it, and a final label of 2 to 10 characters.
                Regex regex = new Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,10}$");
                if (!regex.IsMatch(communicationsEmail.Email))
                {
                    AlertManager.ShowAlert("Please enter valid Email.", null, 2000);
                    return;
                }
            }
            if (string.IsNullOrWhiteSpace(communicationsEmail.FromToCcBcc))
            {
                AlertManager.ShowAlert("From/To/Cc/Bcc is required", null, 2000);
                return;
            }

            // This scans the whole bound list, not just the row being saved. If two rows of this
            // mailer that are not deleted are set to "From", the save is refused even when the row
            // being saved is not one of them.
            var list = CommunicationsEmailList?.Where(x => x.CommunicationsMailerId == Communicationsmailer.Id && !x.IsDeleted && x.FromToCcBcc == "From")?.ToList();
            if (list.Count > 1)
            {
                AlertManager.ShowAlert("Should not be set multiple From Email..!", null, 2000);
                return;
            }
            // IsBusy is set only after validation passes, so a refused save never shows the busy
            // state.
            IsBusy = true;
            POSDataAccess.EditCommunicationsEmailRequestObject(communicationsEmail, (xx) =>
            {
                try
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<CommunicationsEmailResponse>(xx.Content);
                        if(response != null && response.Status == 1)
                        {
                            // Reloading replaces the list with server data, which gives the saved
                            // row its real Id so OnAdd allows a new row again.
                            OnLoad();
                            AlertManager.ShowAlert(response.Message, null, 2000);
                        }                    
                    }
                }
                catch (Exception ex)
                {
                    IsBusy = false;
                    HandleExceptionErrorMessage(true, ex);
                }
            });
        }
        private void OnDelete(CommunicationsEmail communicationsEmail)
        {
            // The default button is No, so pressing Enter keeps the row.
            if (MessageBox.Show("Do you want to delete ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) !=
            MessageBoxResult.Yes)
                return;

            POSDataAccess.DeleteCommunicationsEmailRecord(communicationsEmail.Id, (xx) =>
            {
                // An Unauthorized reply logs the user out. Any status other than Unauthorized or
                // OK is ignored without a message.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The reply is handled through the application dispatcher, so OnLoad and the
                    // message box start on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<CommunicationsEmailResponse>(xx.Content);

                        if (response.Status == 1)
                        {
                            OnLoad();
                        }
                        else
                        {
                            MessageBox.Show(response.Message);
                        }
                    }));
                }
            });
        }
        /// <summary>
        /// The row is removed only from the local list; no server call is made, so cancelling a
        /// saved row hides it until the next load.
        /// </summary>
        private void OnCancel(CommunicationsEmail communicationsEmail)
        {
            CommunicationsEmailList.Remove(communicationsEmail);
        }

        #endregion

        public void OnImportsSatisfied()
        {
        }
    }
}

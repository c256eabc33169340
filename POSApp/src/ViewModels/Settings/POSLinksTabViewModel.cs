/*
 * Edits the POSLinks payment terminal settings for the current club and terminal. When the view
 * loads, GetPOSLinksCredentialsByClubId requests the stored record using the club and terminal ids
 * from ApplicationData, reads the JSON reply and copies its fields into the bound properties. The
 * stored CommType text is matched against the fixed TCP/UART list to pick SelectedCommType. Saving
 * checks that a communication type is chosen, builds a POSLinkAccounts object from the properties,
 * sends it for update and reloads the record on success. IsBusy is set before each request that
 * ViewLoaded or a save starts, and each callback branch clears it.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(POSLinksTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class POSLinksTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Fields
        private string dbaName;
        private string merchantId;
        private string serialNo;
        private string terminalId;
        private string token;
        private string posId;
        private string posUsername;
        private string posPassword;
        private string ccposTerminalId;
        private long clubId;
        private bool isCheckUseSwipe;
        private DateTime? createdAt;
        private DateTime? updatedAt;
        private bool isBusy;
        #endregion

        #region Commands
        public ICommand SavePOSLinksCredentialsCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        #endregion
        #region Properties
        public string DBAName
        {
            get { return dbaName; }
            set
            {
                dbaName = value;
                RaisePropertyChanged("DBAName");
            }
        }
        public string MerchantId
        {
            get { return merchantId; }
            set
            {
                merchantId = value;
                RaisePropertyChanged("MerchantId");
            }
        }

        #region Terminal Connection
        /// <summary>
        /// PORT, DesiIP and CommType hold the terminal connection values as plain strings. CommType
        /// keeps the trimmed stored text, but saving reads SelectedCommType instead.
        /// </summary>
        private string PORT_;

        public string PORT
        {
            get { return PORT_; }
            set
            {
                PORT_ = value;
                RaisePropertyChanged(nameof(PORT));
            }
        }
        private string DesiIP_;

        public string DesiIP
        {
            get { return DesiIP_; }
            set
            {
                DesiIP_ = value;
                RaisePropertyChanged(nameof(DesiIP));
            }
        }
        private string CommType_;

        public string CommType
        {
            get { return CommType_; }
            set
            {
                CommType_ = value;
                RaisePropertyChanged(nameof(CommType));
            }
        }
        #endregion
        public string SerialNo
        {
            get { return serialNo; }
            set
            {
                serialNo = value;
                RaisePropertyChanged("SerialNo");
            }
        }
        public string TerminalId
        {
            get { return terminalId; }
            set
            {
                terminalId = value;
                RaisePropertyChanged("TerminalId");
            }
        }

        public string Token
        {
            get { return token; }
            set
            {
                token = value;
                RaisePropertyChanged("Token");
            }
        }
        public string POSId
        {
            get { return posId; }
            set
            {
                posId = value;
                RaisePropertyChanged("POSId");
            }
        }
        public string POSUsername
        {
            get { return posUsername; }
            set
            {
                posUsername = value;
                RaisePropertyChanged("POSUsername");
            }
        }
        public string POSPassword
        {
            get { return posPassword; }
            set
            {
                posPassword = value;
                RaisePropertyChanged("POSPassword");
            }
        }

        public string CCPOSTerminalId
        {
            get { return ccposTerminalId; }
            set
            {
                ccposTerminalId = value;
                RaisePropertyChanged("CCPOSTerminalId");
            }
        }

        public long ClubId
        {
            get { return clubId; }
            set
            {
                clubId = value;
                RaisePropertyChanged("ClubId");
            }
        }
        public bool IsCheckUseSwipe
        {
            get { return isCheckUseSwipe; }
            set
            {
                isCheckUseSwipe = value;
                RaisePropertyChanged("IsCheckUseSwipe");
            }
        }
        public DateTime? CreatedAt
        {
            get { return createdAt; }
            set
            {
                createdAt = value;
                RaisePropertyChanged("CreatedAt");
            }
        }
        public DateTime? UpdatedAt
        {
            get { return updatedAt; }
            set
            {
                updatedAt = value;
                RaisePropertyChanged("UpdatedAt");
            }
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
        #endregion

        #region Constructor
        public POSLinksTabViewModel()
        {
            // LoadTypes also leaves SelectedCommType null here, because CommType is still null
            // during construction. A selection appears only after a loaded record matches or the
            // user picks one.
            SelectedCommType = null;
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SavePOSLinksCredentialsCommand = new DelegateCommand(SavePOSLinksCredentials);

            // LoadTypes fills CommTypeList during construction, before any response arrives, so
            // the load callback can match CommType against it.
            LoadTypes();

        }
        #endregion

        #region Methods
        private void ViewLoaded()
        {
            // IsBusy stays true until a branch of the load callback clears it.
            IsBusy = true;
            GetPOSLinksCredentialsByClubId();
        }

        private void GetPOSLinksCredentialsByClubId()
        {
            // The ids come from the current application state and not from the properties, so the
            // load always targets the active club and terminal.
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            long terminalId = (long)ApplicationData.Instance.TerminalId;
            POSDataAccess.GetPOSLinksCredentials(clubId, terminalId, (xx) =>
            {
                // When the status is not OK, busy is cleared with no message and the properties
                // keep their previous values.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    POSLinkAccountsResponse res = JsonConvert.DeserializeObject<POSLinkAccountsResponse>(xx.Content);
                    // A Status of 1 counts as success; any other value shows the server's Message.
                    if (res.Status == 1)
                    {
                        // When Status is 1 and Record is null, nothing is copied and the form
                        // keeps its current values.
                        if (res.Record != null)
                        {
                            DBAName = res.Record.DBAName;
                            MerchantId = res.Record.MerchantId;
                            SerialNo = res.Record.SerialNo;
                            TerminalId = res.Record.TerminalId;
                            Token = res.Record.Token;
                            POSId = res.Record.POSId;
                            POSUsername = res.Record.POSUsername;
                            POSPassword = res.Record.POSPassword;
                            CCPOSTerminalId = res.Record.CCPOSTerminalId;
                            ClubId = res.Record.ClubId;
                            IsCheckUseSwipe = res.Record.UseSwipe;
                            CreatedAt = res.Record.CreatedAt;
                            UpdatedAt = res.Record.UpdatedAt;
                            DesiIP = res.Record.DesiIP;
                            PORT = res.Record.PORT;
                            // Trimming lets stored text such as "TCP " match "TCP". The match is
                            // exact and case-sensitive, so "tcp" gives a null selection.
                            CommType = res.Record.CommType?.Trim();
                            if (CommTypeList != null)
                            {
                                SelectedCommType = CommType != null ? CommTypeList.Where(s => string.Equals(s.Action, CommType))?.FirstOrDefault() : null;
                            }

                            // A null LogOnOff means false. Any other value goes through
                            // Convert.ToBoolean, which throws if it can't be read as a boolean.
                            IsLogOnOff = res.Record.LogOnOff != null && Convert.ToBoolean(res.Record.LogOnOff);
                        }
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show(res.Message);
                    }
                }
                else
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Returns false and shows a message when no type is selected, or when the selected item's
        /// Action is empty or "-- Select --".
        /// </summary>
        public bool Validation()
        {
            if (SelectedCommType == null)
            {
                MessageBox.Show("Please select communication type");
                return false;
            }
            if (SelectedCommType.Action == "" || SelectedCommType.Action == "-- Select --")
            {
                MessageBox.Show("Please select communication type");
                return false;
            }
            return true;
        }
        private void SavePOSLinksCredentials()
        {
            // Validation runs before IsBusy is set, so a failed check never leaves the busy
            // indicator on.
            if (!Validation())
                return;
            IsBusy = true;
            // The object is a snapshot of the form. CCPOSTerminalId and ClubId come from
            // ApplicationData rather than from the loaded properties, which ties the record to the
            // current terminal and club. CreatedAt and UpdatedAt both get the current UTC time on
            // every save.
            POSLinkAccounts poslinksAccount = new POSLinkAccounts()
            {
                DBAName = DBAName,
                MerchantId = MerchantId,
                SerialNo = SerialNo,
                TerminalId = TerminalId,
                Token = Token,
                POSId = POSId,
                POSUsername = POSUsername,
                POSPassword = POSPassword,
                CCPOSTerminalId = ApplicationData.Instance.TerminalId.ToString(),
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                UseSwipe = IsCheckUseSwipe,
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                DesiIP = DesiIP,
                PORT = PORT,
                CommType = SelectedCommType?.Action?.Trim(),
                LogOnOff = IsLogOnOff
            };

            // A request is sent only if at least one of MerchantId, SerialNo or TerminalId is
            // non-empty; for example, a filled SerialNo alone is enough. The non-short-circuit |
            // still evaluates all three, which has no side effects here.
            if ((!string.IsNullOrEmpty(MerchantId)) | (!string.IsNullOrEmpty(SerialNo)) | (!string.IsNullOrEmpty(TerminalId)))
            {
                POSDataAccess.UpdatePOSLinksCredentials(poslinksAccount, (xx) =>
                {
                    // Busy is cleared first whatever the result, and the reload below does not set
                    // it again.
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {

                        POSLinkAccountsResponse res = JsonConvert.DeserializeObject<POSLinkAccountsResponse>(xx.Content);
                        if (res.Status == 1)
                        {
                            // Reloading refreshes the form from the stored record, including the
                            // server's CreatedAt and UpdatedAt.
                            GetPOSLinksCredentialsByClubId();

                            //Publish Alert to the Display
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // The alert is queued on the application dispatcher, so it is
                                // shown on the UI thread whatever thread the callback runs on.
                                AlertManager.ShowAlert("POSLinks Account Saved Successfully", null);
                            }));
                        }
                        else
                            MessageBox.Show(res.Message);
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // For a status other than OK, the response content is not read and
                            // only a generic alert is shown.
                            RadWindow.Alert("Something went wrong");
                        }));

                    }
                });
            }
            else
            {
                // When none of the three identifiers is filled, no request is made and the user is
                // asked for the required fields.
                IsBusy = false;
                HandleResponseMessage("Please enter required fields!");
            }
        }
        #endregion

        #region Communication Types
        private ObservableCollection<ActionStatus> _CommTypeList;
        public ObservableCollection<ActionStatus> CommTypeList
        {
            get { return _CommTypeList; }
            set
            {
                _CommTypeList = value;
                RaisePropertyChanged("CommTypeList");
            }
        }
        public void LoadTypes()
        {
            // The list is replaced with the two fixed entries TCP (Id 1) and UART (Id 2); their
            // Action text is what gets saved as CommType.
            CommTypeList = new ObservableCollection<ActionStatus>();
            CommTypeList.Add(new ActionStatus() { Id = 1, Action = "TCP" });
            CommTypeList.Add(new ActionStatus() { Id = 2, Action = "UART" });
            // This uses the same exact, case-sensitive match as the load callback; a null CommType
            // gives a null selection.
            SelectedCommType = CommType != null ? CommTypeList.Where(s => string.Equals(s.Action, CommType))?.FirstOrDefault() : null;
        }
        private ActionStatus selectedCommType;
        private bool isLogOnOff;

        public bool IsLogOnOff
        {
            get { return isLogOnOff; }
            set
            {
                isLogOnOff = value;
                RaisePropertyChanged("IsLogOnOff");
            }
        }

        /// <summary>
        /// The selection is bound to the view; Validation checks it, and saving sends its trimmed
        /// Action as CommType.
        /// </summary>
        public ActionStatus SelectedCommType
        {
            get { return selectedCommType; }
            set
            {
                selectedCommType = value;
                RaisePropertyChanged("SelectedCommType");
            }
        }

        #endregion
        public void OnImportsSatisfied()
        {

        }
    }
}

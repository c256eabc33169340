/*
 * A popup view model that, once its view loads, fetches the active membership flags for the given
 * memberships, customers and grand total, lets the user tick flags one by one or all at once, and
 * asks the server to deactivate the ticked ones. The constructor's arguments are kept in
 * properties that OnViewLoaded hands to LoadMembershipFlags, whose response replaces
 * MembershipFlags and reveals the action button when entries arrive. Tick state lives on each
 * flag's IsSelect, while Ids is a list of IDs derived from it and rebuilt before deactivation.
 * Server callbacks post deserialization and UI updates to the dispatcher, and a successful
 * deactivation raises AfterDeactivateFlag and closes the popup window.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Member;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Members
{
    public class CustomerFlagAlertPopupViewModel : ViewModelBase
    {
        #region Members

        /// <summary>
        /// Sent as MembershipsIds in the request that loads the flags.
        /// </summary>
        private List<string> membershipsIds;
        public List<string> MembershipsIds
        {
            get
            {
                return membershipsIds;
            }
            set
            {
                membershipsIds = value;
                RaisePropertyChanged("MembershipsIds");
            }
        }

        private List<string> customerIds;
        public List<string> CustomerIds
        {
            get
            {
                return customerIds;
            }
            set
            {
                customerIds = value;
                RaisePropertyChanged("CustomerIds");
            }
        }

        private decimal grandTotal;
        public decimal GrandTotal
        {
            get
            {
                return grandTotal;
            }
            set
            {
                grandTotal = value;
                RaisePropertyChanged("GrandTotal");
            }
        }


        private ObservableCollection<ActiveMembershipFlag> membershipFlags;
        public ObservableCollection<ActiveMembershipFlag> MembershipFlags
        {
            get
            {
                return membershipFlags;
            }
            set
            {
                membershipFlags = value;
                RaisePropertyChanged("MembershipFlags");
            }
        }


        private ObservableCollection<SerializableFlag> flags;
        public ObservableCollection<SerializableFlag> Flags
        {
            get
            {
                return flags;
            }
            set
            {
                flags = value;
                RaisePropertyChanged("Flags");
            }
        }

        private ObservableCollection<SerializableFlag> tempFlags;
        public ObservableCollection<SerializableFlag> TempFlags
        {
            get
            {
                return tempFlags;
            }
            set
            {
                tempFlags = value;
                RaisePropertyChanged("TempFlags");
            }
        }

        /// <summary>
        /// IDs of ticked flags; OnSelectFlag replaces it wholesale from IsSelect, and
        /// OnUnselectFlag removes single entries.
        /// </summary>
        private ObservableCollection<long> ids;
        public ObservableCollection<long> Ids
        {
            get
            {
                return ids;
            }
            set
            {
                ids = value;
                RaisePropertyChanged("Ids");
            }
        }

        private bool isAllCheck;
        public bool IsAllCheck
        {
            get { return isAllCheck; }
            set
            {
                isAllCheck = value;
                RaisePropertyChanged("IsAllCheck");
            }
        }

        /// <summary>
        /// When true, OnUnCheckAllFlag leaves every flag as it is; OnUnselectFlag sets it just
        /// before clearing IsAllCheck, and OnCheckAllFlag resets it to false.
        /// </summary>
        private bool isUncheckFromEvent;
        public bool IsUncheckFromEvent
        {
            get { return isUncheckFromEvent; }
            set
            {
                isUncheckFromEvent = value;
                RaisePropertyChanged("IsUncheckFromEvent");
            }
        }

        /// <summary>
        /// Starts Collapsed; becomes Visible only when a load returns at least one membership flag
        /// entry, and is collapsed again when the load reports failure or no availability.
        /// </summary>
        private Visibility isVisible;
        public Visibility IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// True after the server confirms deactivation with Status 1, false when nothing was
        /// ticked; a failed status leaves it unchanged.
        /// </summary>
        private bool isDeactivateSuccess;
        public bool IsDeactivateSuccess
        {
            get { return isDeactivateSuccess; }
            set
            {
                isDeactivateSuccess = value;
                RaisePropertyChanged("IsDeactivateSuccess");
            }
        }

        public ICommand ViewLoadedCommand
        {
            get;
            set;
        }

        public ICommand CheckAllFlagsCommand
        {
            get;
            set;
        }

        public ICommand UnCheckAllFlagsCommand
        {
            get;
            set;
        }

        public ICommand SelectFlagCommand
        {
            get;
            set;
        }

        public ICommand UnSelectFlagCommand
        {
            get;
            set;
        }

        public ICommand DeactivateFlagCommand
        {
            get;
            set;
        }


        /// <summary>
        /// Raised with null sender and null args, just before the popup closes.
        /// </summary>
        public event EventHandler AfterDeactivateFlag;

        /// <summary>
        /// The window closed after a successful deactivation.
        /// </summary>
        private CustomerFlagAlertPopup CustomerFlagAlertPopup;
        #endregion Members

        #region Constructor
        public CustomerFlagAlertPopupViewModel(CustomerFlagAlertPopup customerFlagAlertPopup, List<string> membershipsIds, List<string> customerIds, decimal grandTotal)
        {
            CustomerFlagAlertPopup = customerFlagAlertPopup;
            this.MembershipsIds = membershipsIds;
            this.CustomerIds = customerIds;
            this.GrandTotal = grandTotal;
            this.IsVisible = Visibility.Collapsed;
            // Ids and MembershipFlags start empty, so the selection commands can loop over them
            // before the load completes.
            Ids = new ObservableCollection<long>();
            this.MembershipFlags = new ObservableCollection<ActiveMembershipFlag>();
            InitCommand();
        }
        #endregion Constructor

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            CheckAllFlagsCommand = new DelegateCommand(OnCheckAllFlag);
            UnCheckAllFlagsCommand = new DelegateCommand(OnUnCheckAllFlag);
            // The command parameter is ignored; OnSelectFlag rescans every flag instead.
            SelectFlagCommand = new DelegateCommand<object>(OnSelectFlag);
            UnSelectFlagCommand = new DelegateCommand<object>(OnUnselectFlag);
            DeactivateFlagCommand = new DelegateCommand(OnDeactivateFlag);
        }

        private void OnViewLoaded()
        {
            // The load is queued on the dispatcher rather than run inside the loaded handler
            // itself.
            Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
            {
                // Request to load Memberships Flags
                LoadMembershipFlags(this.MembershipsIds, this.CustomerIds, this.GrandTotal);
            });
        }

        public void OnDeactivateFlag()
        {
            // Ids is rebuilt from the ticked flags, so Select All and Clear All are counted too.
            OnSelectFlag(null);
            // Example: flags with ID 5 ticked and ID 7 unticked give Ids = [5], so the request
            // body is { Ids: [5] }; the request gets its own copy of the collection.
            if (Ids.Count > 0)
            {
                // Request to DeactivateMembershipFlags
                POSDataAccess.DeactivateMembershipFlags(new
                {
                    Ids = new ObservableCollection<long>(Ids)
                }, xx =>
                {
                    // Responses other than HTTP 200 are dropped without an alert, and the popup
                    // stays open.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                        {
                            var res = JsonConvert.DeserializeObject<FlagMemberResponse>(xx.Content);
                            // Status 1 means success: the message is shown, the success flag set,
                            // the event raised, then the window closed; any other status only
                            // shows the message and keeps the popup open for another try.
                            if (res.Status == 1)
                            {
                                AlertManager.ShowAlert(res.Message, null, 2000);
                                IsDeactivateSuccess = true;
                                AfterDeactivateFlag?.Invoke(null, null);
                                this.CustomerFlagAlertPopup.Close();
                            }
                            else
                            {
                                AlertManager.ShowAlert(res.Message, null, 2000);
                            }
                        });
                    }
                });
            }
            else
            {
                // No request is sent when no flag is ticked.
                HandleResponseMessage("Please select at least one flag to deactivate", null);
                IsDeactivateSuccess = false;
            }
        }

        private void OnSelectFlag(object obj)
        {
            // A new collection each time, so repeated calls never accumulate duplicate IDs.
            Ids = new ObservableCollection<long>();

            foreach (var membershipFlag in MembershipFlags)
            {
                foreach (var flag in membershipFlag.Flags)
                {
                    if (flag.IsSelect)
                    {
                        this.Ids.Add(flag.ID);
                    }
                }
            }
        }

        private void OnUnselectFlag(object obj)
        {
            // The parameter is expected to be the SerializableFlag being unticked.
            var currentFlag = obj as SerializableFlag;

            // Set before IsAllCheck drops to false so that OnUnCheckAllFlag does not clear the
            // other ticked flags.
            IsUncheckFromEvent = true;
            IsAllCheck = false;

            // Removes one matching ID, or nothing if it is absent; deactivation rebuilds Ids
            // anyway, so this only keeps it current in the meantime.
            this.Ids.Remove(currentFlag.ID);
        }

        /// <summary>
        /// Ticks every flag on every membership; Ids is not touched here and is rebuilt from
        /// IsSelect when deactivating.
        /// </summary>
        private void OnCheckAllFlag()
        {
            IsUncheckFromEvent = false;
            IsAllCheck = true;

            foreach (var membershipFlag in MembershipFlags)
            {
                foreach (var flag in membershipFlag.Flags)
                {
                    flag.IsSelect = true;
                }
            }
        }

        private void OnUnCheckAllFlag()
        {
            // Skipped when the uncheck came from unticking a single flag, so only an explicit
            // clear-all unticks everything.
            if (!IsUncheckFromEvent)
            {
                foreach (var membershipFlag in MembershipFlags)
                {
                    foreach (var flag in membershipFlag.Flags)
                    {
                        flag.IsSelect = false;
                    }
                }
            }
        }

        private void LoadMembershipFlags(List<string> membershipsIds, List<string> customerIds, decimal GrandTotal)
        {
            IsBusy = true;
            // The request carries the selected course's club ID along with the total and the
            // member and customer ID lists.
            POSDataAccess.GetActiveCustomerFlags(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, GrandTotal, MembershipsIds = membershipsIds, CustomerIds = customerIds }, xx =>
            {
                // Cleared on any response, including non-200 ones, which leave the flags and
                // visibility unchanged.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)delegate ()
                    {
                        var res = JsonConvert.DeserializeObject<FlagMemberResponse>(xx.Content);
                        // Both a Status of 1 and an available record are needed; otherwise the
                        // button is hidden.
                        if (res.Status == 1 && res.Record.Availabilty)
                        {
                            // A null flag list leaves the previous MembershipFlags and visibility
                            // in place.
                            if (res.Record.MembershipFlags != null)
                            {
                                MembershipFlags = res.Record.MembershipFlags;
                                IsBusy = false;
                                if (MembershipFlags.Count > 0)
                                {
                                    // Collapsed button will get visible when we found atleat one membershipFlag
                                    IsVisible = Visibility.Visible;
                                }
                                else
                                {
                                    // An empty list shows the server message and leaves the button
                                    // as it was, collapsed on a first load.
                                    AlertManager.ShowAlert(res.Message, null, 2000);
                                    IsBusy = false;
                                }
                            }
                        }
                        else
                        {
                            IsVisible = Visibility.Collapsed;
                            IsBusy = false;
                        }
                    });
                }
            });
        }
    }
}

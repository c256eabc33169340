/*
 * Drives a popup that asks the server for active flags on a set of memberships and customers at an
 * order total, lets the user tick flags, and sends the ticked flag IDs to be deactivated. The
 * constructor stores the inputs and builds the commands. The loaded command queues
 * LoadMembershipFlags, which fills MembershipFlags and shows the popup when flags come back. The
 * check and uncheck commands set IsSelect on the flags, and Ids is rebuilt from IsSelect just
 * before deactivating. On success the popup raises AfterDeactivateFlag and closes its window, and
 * server callbacks are moved onto the UI dispatcher before bound properties change.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Member;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Members;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Members
{
    public class MembershipFlagAlertPopupViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Membership IDs sent unchanged in the flag query.
        /// </summary>
        private List<string> membershipsIds;

        public List<string> MembershipsIds
        {
            get { return membershipsIds; }
            set { membershipsIds = value; RaisePropertyChanged("MembershipsIds"); }
        }
        
        private List<string> customerIds;

        public List<string> CustomerIds
        {
            get { return customerIds; }
            set { customerIds = value; RaisePropertyChanged("CustomerIds"); }
        }

        /// <summary>
        /// Order total sent with the flag query so the server can decide which flags apply.
        /// </summary>
        private decimal grandTotal;

        public decimal GrandTotal
        {
            get { return grandTotal; }
            set { grandTotal = value; RaisePropertyChanged("GrandTotal"); }
        }

        /// <summary>
        /// Groups returned by the server, each with its own Flags list; the whole collection is
        /// replaced on load, and the IsSelect values inside it are the source Ids is built from.
        /// </summary>
        private ObservableCollection<ActiveMembershipFlag> membershipFlags;

        public ObservableCollection<ActiveMembershipFlag> MembershipFlags
        {
            get { return membershipFlags; }
            set { membershipFlags = value; RaisePropertyChanged("MembershipFlags"); }
        }

        /// <summary>
        /// Memberships shown with the flags; the ticked ones (IsSelected) have their flags deleted by the order.
        /// </summary>
        public List<POSApp.Data.DataModels.Settings.Membership> Memberships { get; set; } = new List<POSApp.Data.DataModels.Settings.Membership>();

        private ObservableCollection<SerializableFlag> flags;

        public ObservableCollection<SerializableFlag> Flags
        {
            get { return flags; }
            set { flags = value; RaisePropertyChanged("Flags"); }
        }
        
        private ObservableCollection<SerializableFlag> tempFlags;

        public ObservableCollection<SerializableFlag> TempFlags
        {
            get { return tempFlags; }
            set { tempFlags = value; RaisePropertyChanged("TempFlags"); }
        }

        
        /// <summary>
        /// IDs of the flags to deactivate, posted as the ids field; check-all and uncheck-all
        /// change only IsSelect, so this can lag behind the ticks until OnSelectFlag rebuilds it.
        /// </summary>
        private ObservableCollection<long> ids;

        public ObservableCollection<long> Ids
        {
            get { return ids; }
            set { ids = value; RaisePropertyChanged("Ids"); }
        }
        
        /// <summary>
        /// Set true by check-all and false whenever a single flag is unticked, so the header tick
        /// follows the last action.
        /// </summary>
        private bool isAllCheck;

        public bool IsAllCheck
        {
            get {
                return isAllCheck;
            }
            set { isAllCheck = value; RaisePropertyChanged("IsAllCheck"); }
        }

        /// <summary>
        /// Set when a single flag is unticked; it stops the uncheck-all command that clearing the
        /// header tick may trigger from clearing every flag, and check-all resets it.
        /// </summary>
        private bool isUncheckFromEvent;

        public bool IsUncheckFromEvent
        {
            get { return isUncheckFromEvent; }
            set { isUncheckFromEvent = value; RaisePropertyChanged("IsUncheckFromEvent"); }
        }

        /// <summary>
        /// Starts Collapsed and becomes Visible only when the load returns at least one flag group.
        /// </summary>
        private Visibility isVisible;

        public Visibility IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; RaisePropertyChanged("IsVisible"); }
        }
        
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }
        
        /// <summary>
        /// True after a deactivation the server reports with status 1, false after an attempt with
        /// nothing ticked.
        /// </summary>
        private bool isDeactivateSuccess;

        public bool IsDeactivateSuccess
        {
            get { return isDeactivateSuccess; }
            set { isDeactivateSuccess = value; RaisePropertyChanged("IsDeactivateSuccess"); }
        }

        #endregion

        #region Command

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CheckAllFlagsCommand { get; set; }
        public ICommand UnCheckAllFlagsCommand { get; set; }
        public ICommand SelectFlagCommand { get; set; }
        public ICommand UnSelectFlagCommand { get; set; }
        public ICommand DeactivateFlagCommand { get; set; }
        /// <summary>
        /// Raised with null sender and null args after a successful deactivation, before the window
        /// closes.
        /// </summary>
        public event EventHandler AfterDeactivateFlag;
        #endregion
        #region Fields

        /// <summary>
        /// Window that is closed after a successful deactivation.
        /// </summary>
        private MembershipFlagAlertPopup MembershipFlagAlertPopup;
        #endregion

        #region Methods

        /// <summary>
        /// The constructor parameter GrandTotal has the same name as the property, hence the
        /// explicit this. Ids and MembershipFlags start empty, so the select loops find nothing
        /// instead of null before the load ends.
        /// </summary>
        public MembershipFlagAlertPopupViewModel(MembershipFlagAlertPopup membershipFlagAlertPopup, List<string> membershipsIds, List<string> customerIds, decimal GrandTotal)
        {
            MembershipFlagAlertPopup = membershipFlagAlertPopup;
            MembershipsIds = membershipsIds;
            this.customerIds = customerIds;
            this.GrandTotal = GrandTotal;
            IsVisible = Visibility.Collapsed;
            Ids = new ObservableCollection<long>();
            MembershipFlags = new ObservableCollection<ActiveMembershipFlag>();
            InitCommand();
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnViewLoaded);
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnViewLoaded);
            CheckAllFlagsCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnCheckAllFlag);
            UnCheckAllFlagsCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnUnCheckAllFlag);
            SelectFlagCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnSelectFlag);
            UnSelectFlagCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnUnselectFlag);
            DeactivateFlagCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnDeactivateFlag);
        }

        /// <summary>
        /// Queues the load on the dispatcher rather than running it inside the loaded handler
        /// itself.
        /// </summary>
        private void OnViewLoaded()
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LoadMembershipFlags(MembershipsIds, CustomerIds, GrandTotal);
            }));
        }

        public void OnDeactivateFlag()
        {
            // Ids is rebuilt from the ticked flags, so Select All and Clear All are counted too.
            OnSelectFlag(null);
            if (Ids.Count > 0)
            {
                // The anonymous object is serialized with a lowercase ids property holding the
                // ticked flag IDs.
                var args = new
                {
                    ids = Ids
                };
                POSDataAccess.DeactivateMembershipFlags((object)args, (xx) =>
                {
                    // A response without HTTP OK leads to no message and leaves the popup open.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var flagResult = Newtonsoft.Json.JsonConvert.DeserializeObject<FlagMemberResponse>(xx.Content);

                            // Status 1 counts as success; the server message is shown whether or
                            // not it succeeded.
                            if (flagResult.Status == 1)
                            {
                                AlertManager.ShowAlert(flagResult.Message);
                                IsDeactivateSuccess = true;
                                if (AfterDeactivateFlag != null)
                                    AfterDeactivateFlag(null, null);
                                MembershipFlagAlertPopup.Close();
                            }
                            else
                            {
                                AlertManager.ShowAlert(flagResult.Message);
                            }
                        }));
                    }
                });
            }
            else
            {
                // Nothing is sent when no flag is ticked.
                HandleResponseMessage("Please select at least one flag to deactivate", null);
                IsDeactivateSuccess = false;
            }
        }
        

        /// <summary>
        /// The command parameter is ignored; Ids is rebuilt from every IsSelect. Example: groups
        /// holding flags 5 (ticked), 7 (unticked) and 9 (ticked) give Ids = {5, 9}.
        /// </summary>
        private void OnSelectFlag(object obj)
        {
            // A new collection is assigned, so bindings on Ids are notified and IDs of unticked
            // flags drop out.
            Ids = new ObservableCollection<long>();
            foreach (var item in MembershipFlags)
            {
                foreach (var x in item.Flags)
                {
                    if (x.IsSelect)
                    {
                        Ids.Add(x.ID);
                    }
                }
            }
           
        }
        /// <summary>
        /// Removes only the one ID, so this relies on Ids having been rebuilt by OnSelectFlag after
        /// earlier ticks.
        /// </summary>
        private void OnUnselectFlag(object obj)
        {
            // The command parameter must be the SerializableFlag being unticked.
            SerializableFlag flag = obj as SerializableFlag;
            // Marks the uncheck as coming from one flag before IsAllCheck clears, so
            // OnUnCheckAllFlag leaves the other ticks alone.
            IsUncheckFromEvent = true;
            IsAllCheck = false;
            Ids.Remove(flag.ID);
        }

        /// <summary>
        /// Ticks every flag in every group; Ids is left as it is and is rebuilt when deactivating.
        /// </summary>
        private void OnCheckAllFlag()
        {
            IsUncheckFromEvent = false;
            IsAllCheck = true;
            foreach (var item in MembershipFlags)
            {
                foreach (var flag in item.Flags)
                {
                    flag.IsSelect = true;
                }
            }
        }
        /// <summary>
        /// Clears every tick only when the user cleared the header tick; after a single-flag
        /// untick, IsUncheckFromEvent is true and only that flag stays cleared.
        /// </summary>
        private void OnUnCheckAllFlag()
        {
            if (!IsUncheckFromEvent)
            {
                foreach (var item in MembershipFlags)
                {
                    foreach (var flag in item.Flags)
                    {
                        flag.IsSelect = false;
                    }
                }
            }
           
        }

        /// <summary>
        /// Posts the selected course's club ID, the total and both ID lists, then fills
        /// MembershipFlags from the reply on the dispatcher.
        /// </summary>
        private void LoadMembershipFlags(List<string> membershipsIds, List<string> customerIds, decimal GrandTotal)
        {
            IsBusy = true;
            var args = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                GrandTotal=GrandTotal,
                MembershipsIds=membershipsIds,
                CustomerIds = CustomerIds,
            };

            POSDataAccess.GetActiveMembershipFlags((object)args, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var flagResult = Newtonsoft.Json.JsonConvert.DeserializeObject<FlagMemberResponse>(xx.Content);

                        // Both Status 1 and Record.Availabilty must hold; otherwise the popup
                        // stays collapsed and busy ends.
                        if (flagResult.Status == 1 && flagResult.Record.Availabilty)
                        {
                            if (flagResult.Record.MembershipFlags != null)
                            {
                                // Replaces the collection with the server's groups, and their
                                // Flags lists become the source for the selection commands.
                                MembershipFlags = flagResult.Record.MembershipFlags;
                                IsBusy = false;
                                // An empty list shows the server message and leaves the popup
                                // collapsed.
                                if (MembershipFlags.Count > 0)
                                {
                                    IsVisible = Visibility.Visible;
                                }
                                else
                                {
                                    AlertManager.ShowAlert(flagResult.Message);
                                    IsBusy = false;
                                }
                                
                            }
                        }
                        else
                        {
                            IsVisible = Visibility.Collapsed;
                            IsBusy = false;
                        }
                    }));
                }
            });
        }
        
        #endregion
    }
}

/*
 * Fetches the flags of the given membership from the server and exposes them as Flags, with IsBusy
 * set while the request runs. Loading starts in the constructor. The whole response is handled on
 * the UI dispatcher, where a 401 logs the user out and any other failure shows a generic message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Lists the flags of one membership.
    /// </summary>
    public class SetMemberFlagPopupViewModel : ViewModelBase
    {
        public Membership SelectedMember { get; set; }

        public SetMemberFlagPopupViewModel(Membership selectedMember)
        {
            SelectedMember = selectedMember;
            LoadFlags();
        }

        ObservableCollection<GF_CustomerMembershipFlag> flags;
        public ObservableCollection<GF_CustomerMembershipFlag> Flags
        {
            get { return flags; }
            set { flags = value; RaisePropertyChanged("Flags"); }
        }

        GF_CustomerMembershipFlag selectedFlag;
        public GF_CustomerMembershipFlag SelectedFlag
        {
            get { return selectedFlag; }
            set { selectedFlag = value; RaisePropertyChanged("SelectedFlag"); }
        }

        bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        void LoadFlags()
        {
            if (SelectedMember == null)
                return;
            // A membership or customer without an ID is sent as 0 rather than skipped.
            long membershipId = SelectedMember.ID != null ? Convert.ToInt64(SelectedMember.ID) : 0;
            long customerId = SelectedMember.CustomerId != null ? Convert.ToInt64(SelectedMember.CustomerId) : 0;
            IsBusy = true;
            POSDataAccess.GetMembershipFlags(membershipId, customerId, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Cleared before the status check, so every outcome ends the busy state.
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<MembershipFlagResponseBody>(xx.Content);
                        // A missing body or record gives an empty list; a new collection is
                        // assigned each time, so the Flags change notification fires.
                        Flags = new ObservableCollection<GF_CustomerMembershipFlag>(result?.Record ?? new List<GF_CustomerMembershipFlag>());
                    }
                    else
                    {
                        HandleResponseMessage("Something went wrong");
                    }
                }));
            });
        }
    }
}

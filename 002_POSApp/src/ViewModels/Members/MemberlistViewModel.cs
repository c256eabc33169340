using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.ViewModels.Report;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Pages through the memberships of the club and opens a member's profile.
    /// </summary>
    [Export(typeof(MemberlistViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemberlistViewModel : DataGridViewModelBase
    {
        [ImportingConstructor]
        public MemberlistViewModel()
        {
            this.isPaged = true;
            this.ViewEditCommand = new DelegateCommand<object>(this.OnViewEdit);
        }

        public override void OnViewEdit(object obj)
        {
            var membership = obj as Membership;
            if (membership?.CustomerId == null)
                return;
            AddCustomerPopUp addCustomerPopUp = new AddCustomerPopUp(Convert.ToInt64(membership.CustomerId), this.EventAggregator);
            addCustomerPopUp.viewModel.ModalTitle = "CUSTOMER PROFILE";
            addCustomerPopUp.viewModel.AfterUpdate += (s, e) => LoadFirstPageWithCurrentParams();
            addCustomerPopUp.ShowDialog();
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            DataAccess.ListMembershipsV2(ApplicationData.Instance.SelectedCourse.Club.ClubId, pageToLoad, pageSize, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<MembershipsListingResponseBody>(xx.Content);
                        if (result != null && result.Status == 1)
                        {
                            if (DataSource == null || this.pageToLoad == 1)
                            {
                                DataSource = new ObservableCollection<object>();
                            }
                            DataSource.AddRange(result.Record.Cast<object>());
                            this.CurrentPage = result.Page;
                            TotalPages = result.TotalPages;
                        }
                    }
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }));
            });
        }
    }
}

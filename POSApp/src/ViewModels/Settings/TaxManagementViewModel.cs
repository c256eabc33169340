/*
 * Manages the club's tax types and tax groups. Loading fires two independent requests, one for
 * taxes and one for groups, and each replaces its collection on the UI dispatcher when its reply
 * has Status 1. Adding and editing go through the EditTaxType dialog, whose AfterEditTax event
 * triggers a full reload. A delete runs as a chain: a Yes/No prompt, then a validation request.
 * Only if validation allows it does the delete request follow, and then the server's message is
 * shown and both lists reload. The club id is read from the selected course for every request.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The club's tax types and tax groups: lists both, adds and edits a tax type in its popup,
    /// and deletes a tax type or group once the server confirms nothing still uses it.
    /// </summary>
    public class TaxManagementViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddTaxTypeCommand { get; set; }
        public ICommand EditTaxTypeCommand { get; set; }
        public ICommand DeleteTaxTypeCommand { get; set; }
        public ICommand DeleteTaxGroupCommand { get; set; }

        private ObservableCollection<ExtendedGF_Tax> taxes = new ObservableCollection<ExtendedGF_Tax>();
        public ObservableCollection<ExtendedGF_Tax> Taxes
        {
            get { return taxes; }
            set { taxes = value; RaisePropertyChanged("Taxes"); }
        }

        private ObservableCollection<TaxGroup> taxGroups = new ObservableCollection<TaxGroup>();
        public ObservableCollection<TaxGroup> TaxGroups
        {
            get { return taxGroups; }
            set { taxGroups = value; RaisePropertyChanged("TaxGroups"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public TaxManagementViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(Load);
            AddTaxTypeCommand = new DelegateCommand(() => OpenTaxType(new GF_Tax()));
            EditTaxTypeCommand = new DelegateCommand<GF_Tax>(OpenTaxType);
            DeleteTaxTypeCommand = new DelegateCommand<GF_Tax>(DeleteTaxType);
            DeleteTaxGroupCommand = new DelegateCommand<TaxGroup>(DeleteTaxGroup);
        }

        /// <summary>
        /// Read on each use rather than cached, so every request follows the course selected at
        /// that moment.
        /// </summary>
        private long ClubId
        {
            get { return ApplicationData.Instance.SelectedCourse.Club.ClubId; }
        }

        private void Load()
        {
            // Only the tax list callback clears IsBusy; the group request runs alongside it and
            // never touches the flag.
            IsBusy = true;
            POSDataAccess.GetTaxesList(ClubId, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<TaxTypeListResoponseBody>(x.Content);
                // Status 1 marks success; any other status leaves Taxes as it was.
                if (response.Status == 1 && response.Record?.Taxes != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => Taxes = new ObservableCollection<ExtendedGF_Tax>(response.Record.Taxes)));
                }
            });
            // This callback has no 401 handling; a non-200 reply just leaves TaxGroups unchanged.
            POSDataAccess.GetTaxesGroupLists(ClubId, x =>
            {
                if (x.StatusCode != HttpStatusCode.OK)
                    return;
                var response = JsonConvert.DeserializeObject<TaxGroupListResponseBody>(x.Content);
                if (response.Status == 1 && response.Record?.TaxGroups != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => TaxGroups = new ObservableCollection<TaxGroup>(response.Record.TaxGroups)));
                }
            });
        }

        /// <summary>
        /// The dialog saves only in its edit form; a new tax is edited as a blank record, whose Id
        /// 0 makes the save an add.
        /// </summary>
        private void OpenTaxType(GF_Tax tax)
        {
            // A null command parameter, such as no selected row, opens nothing.
            if (tax == null)
                return;
            var popup = new EditTaxType(tax, true, ServiceLocator.Current.GetInstance<IEventAggregator>());
            popup.Owner = Application.Current.MainWindow;
            // The handler queues Load on the dispatcher, which refetches both taxes and tax
            // groups, not only the edited list.
            popup.viewModel.AfterEditTax += (s, e) => Application.Current.Dispatcher.BeginInvoke(new Action(Load));
            popup.ShowDialog();
        }

        private void DeleteTaxType(GF_Tax tax)
        {
            if (tax == null)
                return;
            // MessageBoxResult.No is the default button, so pressing Enter cancels the delete.
            if (MessageBox.Show("Do you want to delete tax '" + tax.Type + "' ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;
            // The validation reply decides whether the delete request is sent at all; a refusal
            // shows its message and stops there.
            POSDataAccess.ValidateDeleteTaxType(tax.Id, x =>
            {
                if (!IsDeleteAllowed(x))
                    return;
                // The delete is started inside the validation callback, so the two requests always
                // run in that order.
                POSDataAccess.DeleteTaxType(tax.Id, y => AfterDelete(y, "Delete Tax Type"));
            });
        }

        private void DeleteTaxGroup(TaxGroup group)
        {
            if (group == null)
                return;
            if (MessageBox.Show("Do you want to delete tax group '" + group.Title + "' ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;
            POSDataAccess.ValidateDeleteTaxGroup(group.Id, x =>
            {
                if (!IsDeleteAllowed(x))
                    return;
                POSDataAccess.DeleteTaxGroup(group.Id, y => AfterDelete(y, "Delete Tax Group"));
            });
        }

        /// <summary>
        /// The validation reply allows the delete with Status 1; otherwise its message is shown.
        /// </summary>
        private bool IsDeleteAllowed(RestSharp.IRestResponse x)
        {
            if (x.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return false;
            }
            if (x.StatusCode != HttpStatusCode.OK)
                return false;
            JObject json = JObject.Parse(x.Content);
            // Value<int?> yields null for a missing Status, which counts as not allowed, and then
            // whatever Message holds is shown.
            if (json.Value<int?>("Status") == 1)
                return true;
            AlertManager.ShowAlert(json.Value<string>("Message"));
            return false;
        }

        private void AfterDelete(RestSharp.IRestResponse x, string operation)
        {
            // A null result from FetchResponse ends the chain with no alert and no reload.
            var response = x.FetchResponse<BaseResponseBody>(operation);
            if (response == null)
                return;
            AlertManager.ShowAlert(response.Message);
            // Load is queued on the UI dispatcher because this runs in the request callback; it
            // refetches both lists.
            Application.Current.Dispatcher.BeginInvoke(new Action(Load));
        }
    }
}

/*
 * Serves two roles depending on the constructor. The importing constructor sets up the late fee
 * list with its load, add, edit and delete commands. The other two copy one fee into the popup's
 * editable properties and set up SaveCommand. The list opens AddNewLateFeePopup modally and
 * reloads the fees after it closes, whatever happened inside. The popup's save writes the edited
 * values back into the LateFee it started from, adds it when its Id is not positive, updates it
 * otherwise, and closes the popup when the server returns status 1; 401 replies log out and other
 * non-OK replies are dropped without a message.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs both the late fee list and the add/edit late fee popup. The list loads the club's
    /// late fees and opens the popup; the popup edits one fee (fixed amount or percent with a
    /// minimum fee and threshold) and saves it.
    /// </summary>
    [Export(typeof(LateFeeViewViewModel))]
    public class LateFeeViewViewModel : ViewModelBase
    {
        /// <summary>
        /// The popup window this instance edits in. It is set by the popup constructor or by
        /// OnEdit, closed after a successful save, and null in the list instance.
        /// </summary>
        private AddNewLateFeePopup popup;
        /// <summary>
        /// The fee being edited, or a new one for an add. OnSave writes into this object, so a
        /// LateFee passed in from the list is changed in place.
        /// </summary>
        private LateFee lateFee;

        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        public ObservableCollection<LateFee> LateFees
        {
            get { return GetPropertyValue<ObservableCollection<LateFee>>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<string> FeeTypes
        {
            get { return GetPropertyValue<ObservableCollection<string>>(); }
            set { SetPropertyValue(value); }
        }
        public string Title
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string SelectedFeeType
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public decimal? FeeAmount
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }
        public decimal FeePercentage
        {
            get { return GetPropertyValue<decimal>(); }
            set { SetPropertyValue(value); }
        }
        public decimal? MinimumFeeAmountForPercentFeeType
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }
        public decimal? ThresholdAmount
        {
            get { return GetPropertyValue<decimal?>(); }
            set { SetPropertyValue(value); }
        }
        public string IsFixedTxtVisible
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public string IsPercentTxtVisible
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Used by MEF for the list view; only this constructor creates LateFees and the list
        /// commands.
        /// </summary>
        [ImportingConstructor]
        public LateFeeViewViewModel(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            LateFees = new ObservableCollection<LateFee>();
            ViewLoadedCommand = new DelegateCommand(LoadLateFees);
            AddCommand = new DelegateCommand(OnAdd);
            EditCommand = new DelegateCommand<LateFee>(OnEdit);
            DeleteCommand = new DelegateCommand<LateFee>(OnDelete);
        }

        /// <summary>
        /// Edit popup: no window reference is kept here, so OnEdit assigns popup afterwards.
        /// </summary>
        public LateFeeViewViewModel(LateFee lateFee, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            InitPopup(lateFee);
        }

        /// <summary>
        /// Add popup: keeps the window and starts from a new LateFee.
        /// </summary>
        public LateFeeViewViewModel(AddNewLateFeePopup popup, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            this.popup = popup;
            InitPopup(null);
        }

        private void InitPopup(LateFee fee)
        {
            // A null fee starts a new LateFee, which OnSave adds rather than updates while its Id
            // is not positive.
            lateFee = fee ?? new LateFee();
            FeeTypes = new ObservableCollection<string> { "Fixed $", "Percent" };
            Title = lateFee.Title;
            // A new fee defaults to the first type, "Fixed $"; the string comparisons below and in
            // OnSave rely on this exact text.
            SelectedFeeType = lateFee.FeeType ?? FeeTypes[0];
            FeeAmount = lateFee.FeeAmount;
            // A null percentage shows as 0 because FeePercentage is not nullable.
            FeePercentage = lateFee.FeePercentage.GetValueOrDefault();
            MinimumFeeAmountForPercentFeeType = lateFee.MinimumFeeAmountForPercentFeeType;
            ThresholdAmount = lateFee.ThresholdAmount;
            // The visibilities are the Visibility names as strings: for a "Fixed $" fee the fixed
            // box gets "Visible" and the percent box "Collapsed", and any other type is the
            // reverse.
            IsFixedTxtVisible = SelectedFeeType == "Fixed $" ? Visibility.Visible.ToString() : Visibility.Collapsed.ToString();
            IsPercentTxtVisible = SelectedFeeType == "Fixed $" ? Visibility.Collapsed.ToString() : Visibility.Visible.ToString();
            SaveCommand = new DelegateCommand(OnSave);
        }

        public void LoadLateFees()
        {
            IsBusy = true;
            POSDataAccess.GetLateFee(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                // The busy flag drops before the status checks, so failures also stop the spinner.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // A non-OK reply leaves the current list as it is and shows nothing.
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<LateFeeListResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    LateFees = new ObservableCollection<LateFee>(response.Record ?? new System.Collections.Generic.List<LateFee>());
                }));
            });
        }

        private void OnAdd()
        {
            var window = new AddNewLateFeePopup(EventAggregator) { Owner = Application.Current.MainWindow };
            // ShowDialog blocks, so the reload runs once the popup closes, whether or not it
            // saved.
            window.ShowDialog();
            LoadLateFees();
        }

        private void OnEdit(LateFee item)
        {
            var window = new AddNewLateFeePopup(item, EventAggregator) { Owner = Application.Current.MainWindow };
            // The edit constructor does not keep the window, so it is handed over here for OnSave
            // to close it.
            window.viewModel.popup = window;
            window.ShowDialog();
            LoadLateFees();
        }

        private void OnDelete(LateFee item)
        {
            if (MessageBox.Show("Are you sure you want to delete this late fee?", "Delete", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }
            // No busy flag is raised here; a successful delete reloads the whole list from the
            // server.
            POSDataAccess.DeleteLateFee(item.Id, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    LoadLateFees();
                }
            });
        }

        private void OnSave()
        {
            // A blank title stops the save before anything is copied into the fee.
            if (string.IsNullOrWhiteSpace(Title))
            {
                AlertManager.ShowAlert("Please enter title", null, 2000);
                return;
            }
            lateFee.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            lateFee.Title = Title;
            lateFee.FeeType = SelectedFeeType;
            // Only the field of the chosen type is sent. For example, Percent with FeePercentage 5
            // and FeeAmount 20 sends FeeAmount null and FeePercentage 5, while "Fixed $" sends the
            // amount and a null percentage.
            lateFee.FeeAmount = SelectedFeeType == "Fixed $" ? FeeAmount : null;
            lateFee.FeePercentage = SelectedFeeType == "Fixed $" ? (decimal?)null : FeePercentage;
            // The minimum fee and the threshold are sent for both types.
            lateFee.MinimumFeeAmountForPercentFeeType = MinimumFeeAmountForPercentFeeType;
            lateFee.ThresholdAmount = ThresholdAmount;
            IsBusy = true;
            Action<RestSharp.IRestResponse> callback = xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<BaseResponseBody>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AlertManager.ShowAlert(response.Message, null, 2000);
                    // Status is numeric here, and 1 means success; the message is shown either
                    // way, but only success closes the popup.
                    if (response.Status == 1)
                    {
                        popup?.Close();
                    }
                }));
            };
            // A positive Id marks an existing fee to update; zero or less creates a new one.
            if (lateFee.Id > 0)
            {
                POSDataAccess.UpdateLateFee(lateFee, callback);
            }
            else
            {
                POSDataAccess.AddLateFee(lateFee, callback);
            }
        }
    }
}

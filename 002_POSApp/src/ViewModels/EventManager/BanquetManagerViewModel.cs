using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using Microsoft.Practices.Prism;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Banquet list, loaded a page at a time; opens, adds, copies and deletes banquets.
    /// </summary>
    [Export(typeof(BanquetManagerViewModel))]
    public class BanquetManagerViewModel : DataGridViewModelBase
    {
        private BanquetAddNewEventWindow eventWindow;

        public ICommand AddNewEventCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand DuplicateCommand { get; set; }

        [ImportingConstructor]
        public BanquetManagerViewModel()
        {
            this.isPaged = true;
            this.PageSize = 50;
            this.AddNewEventCommand = new DelegateCommand(this.OnAddNewEvent);
            this.DeleteCommand = new DelegateCommand<object>(this.OnDeleteEvent);
            this.DuplicateCommand = new DelegateCommand<object>(this.OnDuplicateEvent);
        }

        protected override void SetDefaultParams()
        {
            this.SearchText = string.Empty;
            this.StartDate = null;
            this.EndDate = null;
        }

        public override void ExecuteDataLoad()
        {
            this.SpinnerVisibility = Visibility.Visible;
            BanquetEventParams request = new BanquetEventParams(ApplicationData.Instance.SelectedCourse.Club.ClubId, "Banquet", !string.IsNullOrEmpty(this.APISearchText) ? this.APISearchText.Trim() : string.Empty, this.APIStartDate, this.APIEndDate, this.pageSize, this.pageToLoad, this.APIIsArchived);
            try
            {
                this.CurrentDataLoadRequestHandle = POSDataAccess.GetBanquetEventList(request, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        BanquetEventResponse result = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            if (result.Status == 1)
                            {
                                if (this.DataSource == null)
                                {
                                    this.DataSource = new ObservableCollection<object>();
                                }
                                this.DataSource.AddRange(new ObservableCollection<object>(result.Record.Events));
                                this.CurrentPage = result.Page;
                                this.TotalPages = result.TotalPages;
                            }
                            this.ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            this.ShowViewComponents();
                            this.SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        this.SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                this.HandleExceptionErrorMessage(true, ex);
            }
        }

        public override void OnViewEdit(object obj)
        {
            eventWindow = new BanquetAddNewEventWindow(obj as BanquetEvent, this.EventAggregator);
            eventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            eventWindow.Owner = Application.Current.MainWindow;
            eventWindow.ShowDialog();
        }

        private void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() => this.LoadFirstPageWithCurrentParams()));
        }

        private void OnAddNewEvent()
        {
            eventWindow = new BanquetAddNewEventWindow(null, this.EventAggregator);
            eventWindow.viewModel.AfterEdit += this.ViewModel_AfterEdit;
            eventWindow.Owner = Application.Current.MainWindow;
            eventWindow.ShowDialog();
        }

        private void OnDeleteEvent(object obj)
        {
            BanquetEvent banquetEvent = obj as BanquetEvent;
            if (banquetEvent == null || MessageBox.Show("Are you sure, you want to Delete '" + banquetEvent.Title + "' ?", "Delete Confirmation", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;
            this.SpinnerVisibility = Visibility.Visible;
            POSDataAccess.DeleteBanquetEvent(banquetEvent.ID, HandleListChange);
        }

        private void OnDuplicateEvent(object obj)
        {
            BanquetEvent banquetEvent = obj as BanquetEvent;
            if (banquetEvent == null)
                return;
            this.SpinnerVisibility = Visibility.Visible;
            POSDataAccess.CloneEvent(banquetEvent.ID, null, HandleListChange);
        }

        /// <summary>
        /// Shows the server's message and reloads the list when it reports Status 1.
        /// </summary>
        private void HandleListChange(IRestResponse xx)
        {
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                this.LogoutonUnAuthorizedAccess();
            }
            else if (xx.StatusCode == HttpStatusCode.OK)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    JObject jobject = JObject.Parse(xx.Content);
                    AlertManager.ShowAlert(jobject.SelectToken("Message")?.ToString());
                    if (jobject.SelectToken("Status")?.ToString() == "1")
                    {
                        this.LoadFirstPageWithCurrentParams();
                    }
                    this.SpinnerVisibility = Visibility.Collapsed;
                }));
                return;
            }
            else
            {
                MessageBox.Show("Something went wrong");
            }
            this.SpinnerVisibility = Visibility.Collapsed;
        }
    }
}

/*
 * Loads an account aging report for the selected club and date, then shows its rows with the first
 * row split off into a separate collection. Both the view-loaded and search commands call
 * SearchAccountAgingCollection. That method formats the date, starts a data-access request with a
 * callback, and handles unauthorized, OK and other status codes. IsBusy is set before the request
 * and cleared on each callback path.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
    /// <summary>
    /// MEF export under its own type, so the view can obtain this view model by type.
    /// </summary>
    [Export(typeof(AccountAgingReportViewModel))]
    public class AccountAgingReportViewModel : ViewModelBase
    {
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SearchCommand { get; set; }

        /// <summary>
        /// Setter has no equality check, so every assignment raises a change notification.
        /// </summary>
        private DateTime _selectedtDate;
        public DateTime SelectedtDate
        {
            get { return _selectedtDate; }
            set
            {
                _selectedtDate = value;
                RaisePropertyChanged("SelectedtDate");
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

        private ObservableCollection<Aging> agingCollection;

        public ObservableCollection<Aging> AgingCollection
        {
            get { return agingCollection; }
            set
            {
                agingCollection = value;
                RaisePropertyChanged("AgingCollection");
            }
        }
        /// <summary>
        /// Holds at most one row after a search: the first row of the response, which is removed
        /// from AgingCollection.
        /// </summary>
        private ObservableCollection<Aging> tempAgingCollection;

        public ObservableCollection<Aging> TempAgingCollection
        {
            get { return tempAgingCollection; }
            set
            {
                tempAgingCollection = value;
                RaisePropertyChanged("TempAgingCollection");
            }
        }

        public AccountAgingReportViewModel()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.SearchCommand = new DelegateCommand(this.OnSearch);
            // Defaults to the current date, so the request made when the view loads queries today.
            this.SelectedtDate = DateTime.Now;
        }

        private void OnSearch()
        {
            this.SearchAccountAgingCollection();
        }

        private void OnViewLoaded()
        {
            this.SearchAccountAgingCollection();
        }
        public void SearchAccountAgingCollection()
        {
            try
            {
                IsBusy = true;
                
                // Zero-padded year-month-day text, so month three and day seven come out as "03"
                // and "07".
                string selectedTime = this.SelectedtDate.ToString("yyyy-MM-dd");

                // The report is keyed by the club of the currently selected course, and the lambda
                // runs when the response arrives.
                POSDataAccess.GetAccountAgingReport(ApplicationData.Instance.SelectedCourse.Club.ClubId, selectedTime,xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // A 401 logs the user out and stops, leaving the collections as they were.
                        this.LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        JObject jobject = JObject.Parse(xx.Content);
                        JToken jToken = jobject.SelectToken("Status");
                        // Reads the top-level "Status" field of the response as a long.
                        long statusCode = long.Parse(jToken.Value<JValue>().ToString());

                        AccountAgingResponceBody response = JsonConvert.DeserializeObject<AccountAgingResponceBody>(xx.Content);
                        if (response.Record != null)
                        {
                            // Collection replacement is queued on the UI dispatcher because the
                            // collections are bound to the view.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AgingCollection = new ObservableCollection<Aging>(response.Record.Rows);
                                TempAgingCollection = new ObservableCollection<Aging>();
                                if (AgingCollection.Count > 0)
                                {
                                    // With five rows, TempAgingCollection gets row 0 and
                                    // AgingCollection keeps the other four. With no rows, both
                                    // collections end empty.
                                    var lastItem = AgingCollection[0];
                                    TempAgingCollection.Add(lastItem);
                                    AgingCollection.RemoveAt(0);
                                }
                                IsBusy = false;

                            }));
                        }
                        else
                        {
                            // A null Record means no report, so the message from the response body
                            // is shown instead.
                            MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        // This can run before the queued dispatcher action, which clears IsBusy
                        // again.
                        IsBusy = false;
                    }
                    else
                    {
                        this.IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches exceptions raised on this thread while the request is being started.
                MessageBox.Show(ex.Message);
            }
        }
    }
}

/*
 * Loads one admin user's tip orders into a paged grid for a date range. The range arrives as
 * strings in the constructor, becomes StartDate and EndDate, is formatted into yyyy-MM-dd API
 * strings and parsed back into the request body, so each step depends on the previous one. Each
 * successful page response is appended to DataSource and updates CurrentPage and TotalPages, while
 * a 401 response logs the user out.
 */
namespace POSApp.ViewModels
{
    #region Namespace

    using POSApp.Data.Repository;
    using POSApp.Models;
    using POSApp.ViewModels.Report;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Events;
    using RestSharp;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Linq;
    using System.Net;
    using System.Windows;

    #endregion

    /// <summary>
    ///  Class used for the Tip Order grid
    /// </summary>
    [Export(typeof(TipOrderVIewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TipOrderVIewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Constructor arguments kept for SetDefaultParams and the request body.
        /// </summary>
        long AdminUserId;
        string tipOrderStartDate;
        string tipOrderEndDate;
        /// <summary>
        /// Initializes a new instance of the <see cref="TipOrderVIewModel"/> class
        /// </summary>
        /// <param name="AdminUserId">The admin user whose tip orders are loaded</param>
        /// <param name="TipOrderStartDate">The start date</param>
        /// <param name="TipOrderEndDate">The end date</param>
        /// <param name="eventAggregator">The event aggregator</param>
        [ImportingConstructor]
        public TipOrderVIewModel(long AdminUserId, string TipOrderStartDate, string TipOrderEndDate, IEventAggregator eventAggregator)
        {
            this.AdminUserId = AdminUserId;
            tipOrderStartDate = TipOrderStartDate;
            tipOrderEndDate = TipOrderEndDate;
            this.InitCommand();
        }

        /// <summary>
        /// Method to initialize the commands with handlers
        /// </summary>
        void InitCommand()
        {
            // Turns on paging in the base grid, so requests carry PageSize and the page to load.
            this.isPaged = true;
        }

        protected override void OnClearSearch()
        {
            // Clearing the search sets both ends of the range to the current moment and reloads,
            // rather than returning to the constructor dates.
            StartDate = DateTime.Now;
            EndDate = DateTime.Now;
            this.PopulateRecords();
        }

        /// <summary>
        /// Method to set the initial values
        /// </summary>
        protected override void SetDefaultParams()
        {
            // Convert.ToDateTime throws FormatException for a string it cannot parse and returns
            // DateTime.MinValue for a null string.
            StartDate = Convert.ToDateTime(tipOrderStartDate);
            EndDate = Convert.ToDateTime(tipOrderEndDate);
        }

        /// <summary>
        /// Method to generate params for the API
        /// </summary>
        protected override void GenerateAPIParams()
        {
            // Only the date part is kept; a null date gives a null string, which
            // Convert.ToDateTime in ExecuteDataLoad turns into DateTime.MinValue.
            APIStartDate = StartDate?.ToString("yyyy-MM-dd");
            APIEndDate = EndDate?.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Method to load the grid data from API
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                // The spinner is shown for the request, and each response branch below hides it.
                this.SpinnerVisibility = Visibility.Visible;
                TipOrderRequestBody body = new TipOrderRequestBody()
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    AdminUserId = AdminUserId,
                    StartDate = Convert.ToDateTime(APIStartDate),
                    EndDate = Convert.ToDateTime(APIEndDate),
                    PageSize = PageSize,
                    Page = pageToLoad
                };
                this.CurrentDataLoadRequestHandle = POSDataAccess.GetTipOrderData(body, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // A 401 logs the user out and stops without touching the grid data.
                        this.LogoutonUnAuthorizedAccess();
                        this.SpinnerVisibility = Visibility.Collapsed;
                        return;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)
                    {
                        TipOrderResponseBody result = Newtonsoft.Json.JsonConvert.DeserializeObject<TipOrderResponseBody>(response.Content);
                        Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                if (result.Status == 1)
                                {
                                    // Orders are appended to DataSource, which is created on first
                                    // use, so loaded pages accumulate; a Status other than 1
                                    // leaves the data unchanged but still shows the view.
                                    ObservableCollection<object> list = new ObservableCollection<object>(result.Record.Orders.ToList());
                                    if (DataSource == null)
                                    {
                                        DataSource = new ObservableCollection<object>();
                                    }
                                    DataSource.AddRange(list);

                                    this.CurrentPage = result.Page;
                                    this.TotalPages = result.TotalPages;
                                }
                                this.ShowViewComponents();
                                this.SpinnerVisibility = Visibility.Collapsed;
                            }));
                    }
                    else if (response.ResponseStatus == ResponseStatus.Aborted)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                           new Action(() =>
                           {
                               // An aborted request restores the view without showing an error.
                               this.ShowViewComponents();
                               this.SpinnerVisibility = Visibility.Collapsed;
                           }));
                    }
                    else
                    {
                        // Any other failure also just restores the view, with no message.
                        this.ShowViewComponents();
                        this.SpinnerVisibility = Visibility.Collapsed;
                    }
                });
            }
            catch (Exception ex)
            {
                // Exceptions raised while the request is built, such as a failed date parse, are
                // shown in a message box titled with the AppDisplayName setting.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}

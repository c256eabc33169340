/*
 * Serves as the shared base for report screens that load rows from a REST API into a grid and
 * export them. Each command runs a virtual handler. Search and clear copy the screen's fields into
 * the API* strings before loading, while refresh and sorting reuse the strings already stored.
 * Every load goes through LoadFirstPageWithCurrentParams and then the abstract ExecuteDataLoad,
 * which a subclass supplies; ShowRows turns its response into DataSource and the grid or
 * no-records visibility. PDF and Excel exports keep their client, utility and worker thread in
 * fields, so OnAbortRequest can stop them together with the pending data request.
 */
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Config;
using POSApp.ViewModels.Report;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Report
{
	public abstract class DataGridViewModelBase : ViewModelBase
	{
		#region Properties

		[Import]
		public IRegionManager RegionManager
		{
			get;
			set;
		}

		[Import]
		public IServiceLocator ServiceLocator
		{
			get;
			set;
		}

		[Import]
		public IEventAggregator EventAggregator
		{
			get;
			set;
		}
		/// <summary>
		/// The spinner starts hidden. ExecutePdfExport shows it, and ShowRows or a finished
		/// download hides it.
		/// </summary>
		private Visibility _SpinnerVisibility = Visibility.Collapsed;
		public Visibility SpinnerVisibility
		{
			get { return _SpinnerVisibility; }
			set
			{
				_SpinnerVisibility = value;
				RaisePropertyChanged("SpinnerVisibility");
			}
		}

		private DateTime? _startDate;
		public DateTime? StartDate
		{
			get { return _startDate; }
			set { _startDate = value; RaisePropertyChanged("StartDate"); }
		}

		private DateTime? _endDate;
		public DateTime? EndDate
		{
			get { return _endDate; }
			set { _endDate = value; RaisePropertyChanged("EndDate"); }
		}

		private DateTime _startDate2;
		public DateTime StartDate2
		{
			get { return _startDate2; }
			set { _startDate2 = value; RaisePropertyChanged("StartDate2"); }
		}

		private DateTime _endDate2;
		public DateTime EndDate2
		{
			get { return _endDate2; }
			set { _endDate2 = value; RaisePropertyChanged("EndDate2"); }
		}

		private DateTime? _fromDate;
		public DateTime? FromDate
		{
			get { return _fromDate; }
			set { _fromDate = value; RaisePropertyChanged("FromDate"); }
		}

		private DateTime? _toDate;
		public DateTime? ToDate
		{
			get { return _toDate; }
			set { _toDate = value; RaisePropertyChanged("ToDate"); }
		}

		/// <summary>
		/// These public fields hold the values last copied from the screen by GenerateAPIParams.
		/// Loads read them, so later edits to the date and search properties have no effect until
		/// that copy runs again.
		/// </summary>
		public DateTime ReportGenerationDate;
		public string APIStartDate;
		public string APIEndDate;

		public string APIStartDate2;


		public string APIEndDate2;

		public bool APIIsArchived;

		public string FirstName;
		public string LastName;
		public string FlagReason;


		public ICommand ViewLoadedCommand
		{
			get;
			set;
		}
		public ICommand SearchCommand
		{
			get;
			set;
		}

		public ICommand ClearSearchCommand
		{
			get;
			set;
		}

		public ICommand RefreshRecordsCommand
		{
			get;
			set;
		}


		public ICommand AbortRequestCommand
		{
			get;
			set;
		}

		public ICommand ViewEditCommand
		{
			get;
			set;
		}
		#region Data Availaiblitiy Props
		private ObservableCollection<dynamic> _DataSource;
		public ObservableCollection<dynamic> DataSource
		{
			get { return _DataSource; }
			set { _DataSource = value; RaisePropertyChanged("DataSource"); }
		}

		private Visibility _DataGridVisibility;
		public Visibility DataGridVisibility
		{
			get { return _DataGridVisibility; }
			set { _DataGridVisibility = value; RaisePropertyChanged("DataGridVisibility"); }
		}

		private Visibility _NoRecordsViewVisibility;
		public Visibility NoRecordsViewVisibility
		{
			get { return _NoRecordsViewVisibility; }
			set { _NoRecordsViewVisibility = value; RaisePropertyChanged("NoRecordsViewVisibility"); }
		}
		#endregion

		#region CustomAPI properties
		string searchText = string.Empty;
		public string SearchText
		{
			get { return searchText; }
			set { searchText = value; RaisePropertyChanged("SearchText"); }
		}
		public string APISearchText;
		public string Sorting = string.Empty;
		public string Order;

		/// <summary>
		/// pageToLoad is the page number the next request should ask for. SetNextPageToLoad
		/// recomputes it before each paged load.
		/// </summary>
		public int pageToLoad = 1;
		public int pageSize = 100;
		public int? scrollIndex;
		public int? ScrollIndex
		{
			get { return scrollIndex; }
			set { scrollIndex = value; RaisePropertyChanged("ScrollIndex"); }
		}
		public int? currentPage = 0;
		public int PageSize
		{
			get { return pageSize; }
			set { pageSize = value; RaisePropertyChanged("pageSize"); }
		}
		public int? CurrentPage
		{
			get { return currentPage; }
			set { currentPage = value; RaisePropertyChanged("CurrentPage"); }
		}
		public int? totalPages = 0;
		public int? TotalPages
		{
			get { return totalPages; }
			set { totalPages = value; RaisePropertyChanged("TotalPages"); }
		}
		/// <summary>
		/// When false, LoadFirstPageWithCurrentParams skips all page bookkeeping and issues a
		/// single ExecuteDataLoad.
		/// </summary>
		public bool isPaged = false;
		#endregion
		/// <summary>
		/// OnAbortRequest aborts whatever handle is stored here and then clears it.
		/// </summary>
		public RestRequestAsyncHandle CurrentDataLoadRequestHandle;
		protected WebClient PdfExportClient;
		protected ExcelUtility _ExcelUtility;
		/// <summary>
		/// This holds the pool thread running the latest Excel export, so OnAbortRequest can abort
		/// it. It is null when no export is running.
		/// </summary>
		private Thread UiToExcelExporThread;
		#endregion
		#region Constructor
		public DataGridViewModelBase()
		{
			InitCommand();
		}
		protected void InitCommand()
		{
			ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
			SearchCommand = new DelegateCommand(OnSearch);
			ClearSearchCommand = new DelegateCommand(OnClearSearch);
			RefreshRecordsCommand = new DelegateCommand(RefreshRecords);
			AbortRequestCommand = new DelegateCommand(OnAbortRequest);
			ViewEditCommand = new DelegateCommand<object>(OnViewEdit);
		}
		#endregion
		#region Virtual methods

		public virtual void OnViewEdit(object obj) { }
		/// <summary>
		/// Loads only when there is no data yet, so showing the view again keeps the rows, page
		/// state and filters it already has.
		/// </summary>
		protected virtual void OnViewLoaded()
		{
			if (this.DataSource == null)
			{
				SetDefaultParams();
				this.PopulateRecords();
			}
		}

		/// <summary>
		/// Resets the filter fields and regenerates the API parameters from them before reloading.
		/// </summary>
		protected virtual void OnClearSearch()
		{
			SetDefaultParams();
			PopulateRecords();
		}

		/// <summary>
		/// Reloads page one with the stored API parameters and does not re-read the screen fields.
		/// </summary>
		protected virtual void RefreshRecords()
		{
			LoadFirstPageWithCurrentParams();
		}

		protected virtual void OnSearch()
		{
			this.PopulateRecords();
		}

		/// <summary>
		/// Changing the sort reloads from page one using the stored API parameters. Search text or
		/// dates edited since the last search are not applied.
		/// </summary>
		public void OnChangeSortingAndOrder(string columnName, string order)
		{
			this.Order = order;

			this.SetSortingAPIParamFromSelectedColumn(columnName);
			this.LoadFirstPageWithCurrentParams();
		}

		public virtual void SetSortingAPIParamFromSelectedColumn(string columnName)
		{
			this.Sorting = columnName;
		}

		/// <summary>
		/// Each handle is cleared after it is cancelled, so a second abort is a no-op. A cancelled
		/// PDF download raises its completion with Cancelled set and shows no message.
		/// </summary>
		protected virtual void OnAbortRequest()
		{
			if (CurrentDataLoadRequestHandle != null)
			{
				CurrentDataLoadRequestHandle.Abort();
				CurrentDataLoadRequestHandle = null;
			}

			if (PdfExportClient != null)
			{
				PdfExportClient.CancelAsync();
				PdfExportClient = null;
			}

			if (UiToExcelExporThread != null)
			{
				UiToExcelExporThread.Abort();
				UiToExcelExporThread = null;
			}

			if (_ExcelUtility != null)
			{
				_ExcelUtility.Abort();
				_ExcelUtility = null;
			}
		}

		/// <summary>
		/// Shows the rows of a report call's answer: rows picks them out of the deserialized body. A 401
		/// ends the session; an aborted call keeps the view as it is.
		/// </summary>
		protected void ShowRows<TResponse>(IRestResponse response, Func<TResponse, IEnumerable<object>> rows)
		{
			// A 401 logs out and returns before the spinner is collapsed. Every other outcome
			// hides the spinner.
			if (response.StatusCode == HttpStatusCode.Unauthorized)
			{
				LogoutonUnAuthorizedAccess();
				return;
			}
			SpinnerVisibility = Visibility.Collapsed;
			if (response.StatusCode == HttpStatusCode.OK)
			{
				// A null sequence from rows becomes an empty collection, so the view shows the
				// no-records panel instead of failing.
				DataSource = new ObservableCollection<object>(rows(JsonConvert.DeserializeObject<TResponse>(response.Content)) ?? Enumerable.Empty<object>());
				ShowViewComponents();
			}
			else if (response.ResponseStatus == RestSharp.ResponseStatus.Aborted)
			{
				// On abort, DataSource is left as it was and only the visibility is recomputed
				// from it.
				ShowViewComponents();
			}
			else
			{
				HandleUnprocessableResponseErrorMessage(true, response);
			}
		}

		protected virtual void ShowViewComponents()
		{
			// The grid shows only when there is at least one row. A null or empty source shows the
			// no-records view.
			if (this.DataSource != null && this.DataSource.Count > 0)
			{
				this.DataGridVisibility = Visibility.Visible;
				this.NoRecordsViewVisibility = Visibility.Collapsed;
			}
			else
			{
				this.DataGridVisibility = Visibility.Collapsed;
				this.NoRecordsViewVisibility = Visibility.Visible;
			}
		}
		#endregion

		#region Common methods
		protected virtual void PopulateRecords()
		{
			this.GenerateAPIParams();
			this.LoadFirstPageWithCurrentParams();
		}

		public void LoadFirstPageWithCurrentParams()
		{
			// In paged mode the grid stays visible while loading. CurrentPage is set to null so
			// that SetNextPageToLoad picks page 1.
			if (isPaged)
			{
				this.DataGridVisibility = Visibility.Visible;
				this.NoRecordsViewVisibility = Visibility.Collapsed;
				this.ScrollIndex = null;
				this.CurrentPage = null;
				this.TotalPages = null;

				if (this.DataSource != null)
				{
					this.DataSource.Clear();
				}

				LoadNextPage();
			}
			else
			{
				ExecuteDataLoad();
			}
		}

		public void LoadNextPage()
		{
			SetNextPageToLoad();

			ExecuteDataLoad();
		}

		public abstract void ExecuteDataLoad();

		#region Virtual methods
		/// <summary>
		/// Every date is set to the current date and time. GenerateAPIParams later keeps only the
		/// date part.
		/// </summary>
		protected virtual void SetDefaultParams()
		{
			this.SearchText = string.Empty;
			this.StartDate = DateTime.Now;
			this.EndDate = DateTime.Now;
			StartDate2 = DateTime.Now;
			EndDate2 = DateTime.Now;
		}

		protected virtual void GenerateAPIParams()
		{
			this.APISearchText = this.SearchText;
			// The nullable dates become null when unset. StartDate2 and EndDate2 are not nullable
			// and are always formatted as four-digit year, month and day.
			this.APIStartDate = this.StartDate.HasValue ? this.StartDate.Value.ToString("yyyy-MM-dd") : null;
			this.APIEndDate = this.EndDate.HasValue ? this.EndDate.Value.ToString("yyyy-MM-dd") : null;
			this.APIStartDate2 = this.StartDate2.ToString("yyyy-MM-dd");
			this.APIEndDate2 =  this.EndDate2.ToString("yyyy-MM-dd");
		}
		#endregion

		#region Common methods
		/// <summary>
		/// When CurrentPage is null the result is page 1. When CurrentPage is 3, pageToLoad becomes
		/// 4.
		/// </summary>
		protected void SetNextPageToLoad()
		{
			pageToLoad = 1;
			if (currentPage.HasValue)
			{
				pageToLoad = CurrentPage.Value + 1;
			}
		}

		protected void ExecutePdfExport(string url, string downloadPath)
		{
			this.SpinnerVisibility = Visibility.Visible;
			try
			{
				// The WebClient is created and started on the UI dispatcher, so the spinner change
				// above happens first and the download runs after this method returns.
				System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					PdfExportClient = new WebClient();
					// The request carries the API key, the user token and the POS version headers
					// taken from RestConfig.
					PdfExportClient.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
					PdfExportClient.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
					PdfExportClient.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
					PdfExportClient.DownloadFileCompleted += new AsyncCompletedEventHandler((sender, e) =>
					{
						this.SpinnerVisibility = Visibility.Collapsed;
						// A cancelled download neither alerts nor opens the file, and a failed one
						// reports the failure; the spinner is hidden either way.
						if (!e.Cancelled && e.Error == null)
						{
							AlertManager.ShowAlert("PDF Export complete", null, 2000);
							// The downloaded file is opened with the shell's default handler for
							// its type.
							Process.Start(downloadPath);
						}
						else if (!e.Cancelled)
						{
							MessageBox.Show("Something went wrong");
						}
					});
					PdfExportClient.DownloadFileAsync(new Uri(url), downloadPath);
				}));
			}
			catch (Exception)
			{
				throw;
			}
		}

		public async Task<bool> WriteDataTableToExcelAsync(System.Data.DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate)
		{
			// The export runs on a thread-pool thread, and the awaited result is whatever
			// WriteDataTableToExcel returns.
			return await Task.Run(() =>
			{
				bool retVal = false;
				// Records the pool thread so OnAbortRequest can abort it, and forgets it once the
				// export is done. Only the latest export is tracked.
				UiToExcelExporThread = Thread.CurrentThread;
				try
				{
					retVal = WriteDataTableToExcel(dataTable, worksheetName, saveAsLocation, ReporType, fromDate, toDate);
					UiToExcelExporThread = null;
				}
				catch (ThreadAbortException)
				{
					// ResetAbort lets an aborted export end normally, returning false instead of
					// rethrowing. In that case the thread field is left for OnAbortRequest to
					// clear.
					Thread.ResetAbort();
				}

				return retVal;
			});
		}

		/// <summary>
		/// The base version writes nothing and returns false. Subclasses override it to do the
		/// export.
		/// </summary>
		public virtual bool WriteDataTableToExcel(System.Data.DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate)
		{
			return false;
		}

		/// <summary>
		/// This works the same way as WriteDataTableToExcelAsync, passing a second date range on to
		/// WriteDataTableToExcelV2.
		/// </summary>
		public async Task<bool> WriteDataTableToExcelAsyncV2(System.Data.DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate, string fromDate2, string toDate2)
		{
			return await Task.Run(() =>
			{
				bool retVal = false;
				UiToExcelExporThread = Thread.CurrentThread;
				try
				{
					retVal = WriteDataTableToExcelV2(dataTable, worksheetName, saveAsLocation, ReporType, fromDate, toDate, fromDate2, toDate2);
					UiToExcelExporThread = null;
				}
				catch (ThreadAbortException)
				{
					Thread.ResetAbort();
				}

				return retVal;
			});
		}

		public virtual bool WriteDataTableToExcelV2(System.Data.DataTable dataTable, string worksheetName, string saveAsLocation, string ReporType, string fromDate, string toDate, string fromDate2, string toDate2)
		{
			return false;
		}
		#endregion

		#endregion
	}
}

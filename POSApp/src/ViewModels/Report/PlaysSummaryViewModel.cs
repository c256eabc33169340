/*
 * Loads a per-golfer plays summary for the selected course over a date range and exports it to
 * Excel. Each period method sets the FromDate/ToDate strings and Grouping, then builds a
 * PlaysSummaryRequestBody with the same dates and passes it to GetPlaysSummaryData. That method
 * toggles IsBusy and replaces PlaysSummaryCollection when the server answers OK.
 * GetPlaysSummaryByDate and OnFilter send whatever FromDate and ToDate hold, so they reuse the
 * last period's range unless it was edited. Grouping is set by the period methods but is not put
 * into the request in this class.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Services;
using System.Net;
using System.Printing;
using POSApp.Models;

namespace POSApp.ViewModels.Report
{
	/// <summary>
	/// NonShared creation gives each import its own instance, so the range, search and results are
	/// not shared between views.
	/// </summary>
	[Export(typeof(PlaysSummaryViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class PlaysSummaryViewModel : ViewModelBase
	{
		/// <summary>
		/// Holds the value of IsMonthButtonSelected.
		/// </summary>
		bool isWeekButtonSelected;
		bool _IsBusy;
		string _FromDate;
		string _ToDate;
		string searchText;

		ObservableCollection<PlaysSummary> _playsSummaryCollection;
		public ICommand ViewLoadedCommand { get; set; }
		public ICommand GetByDateCommand { get; set; }
		public ICommand WeekViewCommand { get; set; }
		public ICommand MonthViewCommand { get; set; }
		public ICommand YearViewCommand { get; set; }
		public ICommand DayViewCommand { get; set; }
		public ICommand FilterCommand { get; set; }
		public ICommand ClearSearchCommand { get; set; }

		public ICommand PlaySummarySummaryExportIntoExcelCommand { get; set; }

		/// <summary>
		/// Seeds a range from seven days before today through today. The ToDate expression is
		/// 23:59:59 today, which formats to today's date. ViewLoaded later replaces this range with
		/// the 30-day month range.
		/// </summary>
		[ImportingConstructor]
		public PlaysSummaryViewModel()
		{
			ViewLoadedCommand = new DelegateCommand(ViewLoaded);
			GetByDateCommand = new DelegateCommand(GetPlaysSummaryByDate);
			WeekViewCommand = new DelegateCommand(GetDataForWeek);
			MonthViewCommand = new DelegateCommand(GetDataForMonth);
			YearViewCommand = new DelegateCommand(GetDataForYear);
			DayViewCommand = new DelegateCommand(GetDataForDay);
			ClearSearchCommand = new DelegateCommand<object>(OnClearSearch);
			PlaySummarySummaryExportIntoExcelCommand = new DelegateCommand(PlaySummarySummaryExportIntoExcel);
			FromDate = DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd");
			ToDate = DateTime.Today.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd");
			FilterCommand = new DelegateCommand(OnFilter);
			IsMonthButtonSelected = true;
		}



		/// <summary>
		/// Set to true in the constructor, on load and on clear search; nothing in this class sets
		/// it to false.
		/// </summary>
		public bool IsMonthButtonSelected
		{
			get
			{
				return isWeekButtonSelected;
			}
			set
			{
				isWeekButtonSelected = value;
				RaisePropertyChanged(nameof(IsMonthButtonSelected));
			}
		}

		public bool IsBusy
		{
			get { return _IsBusy; }
			set
			{
				_IsBusy = value;
				RaisePropertyChanged(nameof(IsBusy));
			}
		}

		public string FromDate
		{
			get { return _FromDate; }
			set
			{
				_FromDate = value;
				RaisePropertyChanged(nameof(FromDate));
			}
		}

		public string ToDate
		{
			get { return _ToDate; }
			set
			{
				_ToDate = value;
				RaisePropertyChanged(nameof(ToDate));
			}
		}
		/// <summary>
		/// "hour" for day, "date" for week and month, "month" for year; assigned only by those
		/// period methods.
		/// </summary>
		public string Grouping { get; private set; }

		public string SearchText
		{
			get
			{
				return searchText;
			}
			set
			{
				searchText = value;
				RaisePropertyChanged(nameof(SearchText));
			}
		}

		public ObservableCollection<PlaysSummary> PlaysSummaryCollection
		{
			get { return _playsSummaryCollection; }
			set
			{
				_playsSummaryCollection = value;
				RaisePropertyChanged(nameof(PlaysSummaryCollection));
			}
		}
		private void ViewLoaded()
		{

			SearchText = string.Empty;
			IsMonthButtonSelected = true;
			GetDataForMonth();
		}

		/// <summary>
		/// The first BeginInvoke queues IsBusy = false before the status is checked, so the busy
		/// state clears for every status, including 401 and errors; the OK branch queues it a
		/// second time. Rows are replaced only when Record is non-null, so an OK response without
		/// Record leaves the previous rows in place.
		/// </summary>
		private void GetPlaysSummaryData(PlaysSummaryRequestBody playsSummaryRequestBody)
		{
			IsBusy = true;
			POSDataAccess.GetPlaysSummaryData(playsSummaryRequestBody, (xx) =>
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() => IsBusy = false));
				if (xx.StatusCode == HttpStatusCode.Unauthorized)
					LogoutonUnAuthorizedAccess();
				else if (xx.StatusCode == HttpStatusCode.OK)
				{
					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						IsBusy = false;
					}));
					var response = JsonConvert.DeserializeObject<PlaysSummaryResponseBody>(xx.Content);
					if (response.Record!=null)
					PlaysSummaryCollection = new ObservableCollection<PlaysSummary>(response.Record.PlaysSummary);
				}
				else
					MessageBox.Show("Something went wrong");
			});
		}

		/// <summary>
		/// Parses both strings with Convert.ToDateTime; when From is later than To, a message is
		/// shown and no request is sent.
		/// </summary>
		private void GetPlaysSummaryByDate()
		{
			if (Convert.ToDateTime(FromDate) > Convert.ToDateTime(ToDate))
			{
				MessageBox.Show("From date should be greater than To date", "Fenvoria");
				return;
			}
			var request = new PlaysSummaryRequestBody()
			{
				CourseId = ApplicationData.Instance.SelectedCourse.ID,
				FromDate = FromDate,
				ToDate = ToDate,
				SearchTerm = SearchText
			};

			GetPlaysSummaryData(request);
		}

		 /// <summary>
		 /// FromDate and ToDate are set for display and for later filter and export calls, while
		 /// the request builds the same strings again from DateTime.Today.
		 /// </summary>
		 private void GetDataForDay()
		{
			FromDate = DateTime.Today.ToString("yyyy-MM-dd");
			ToDate = DateTime.Today.ToString("yyyy-MM-dd");
			var request = new PlaysSummaryRequestBody()
			{
				CourseId = ApplicationData.Instance.SelectedCourse.ID,
				FromDate = DateTime.Today.ToString("yyyy-MM-dd"),
				ToDate = DateTime.Today.ToString("yyyy-MM-dd"),
				SearchTerm = SearchText
			};
			Grouping = "hour";
			GetPlaysSummaryData(request);
		}
		
		/// <summary>
		/// Clears the search and reloads the last seven days while setting IsMonthButtonSelected;
		/// SearchText is cleared first because the request reads it.
		/// </summary>
		private void OnClearSearch(object obj)
		{
			SearchText = string.Empty;
			IsMonthButtonSelected = true;
			GetDataForWeek();
		}
			/// <summary>
			/// Week is six days back plus today, seven days in all.
			/// </summary>
			private void GetDataForWeek()
		{
			FromDate = DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd");
			ToDate = DateTime.Today.ToString("yyyy-MM-dd");
			var request = new PlaysSummaryRequestBody()
			{
				CourseId = ApplicationData.Instance.SelectedCourse.ID,
				FromDate = DateTime.Today.AddDays(-6).ToString("yyyy-MM-dd"),
				ToDate = DateTime.Today.ToString("yyyy-MM-dd"),
				SearchTerm = SearchText
			};
			Grouping = "date";
			GetPlaysSummaryData(request);
		}
		/// <summary>
		/// Month is 29 days back plus today, thirty days in all.
		/// </summary>
		private void GetDataForMonth()
		{
			FromDate = DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd");
			ToDate = DateTime.Today.ToString("yyyy-MM-dd");
			var request = new PlaysSummaryRequestBody()
			{
				CourseId = ApplicationData.Instance.SelectedCourse.ID,
				FromDate = DateTime.Today.AddDays(-29).ToString("yyyy-MM-dd"),
				ToDate = DateTime.Today.ToString("yyyy-MM-dd"),
				SearchTerm = SearchText
			};
			Grouping = "date";
			GetPlaysSummaryData(request);
		}

		/// <summary>
		/// Year is 364 days back plus today, 365 days in all.
		/// </summary>
		private void GetDataForYear()
		{
			FromDate = DateTime.Today.AddDays(-364).ToString("yyyy-MM-dd");
			ToDate = DateTime.Today.ToString("yyyy-MM-dd");
			var request = new PlaysSummaryRequestBody()
			{
				CourseId = ApplicationData.Instance.SelectedCourse.ID,
				FromDate = DateTime.Today.AddDays(-364).ToString("yyyy-MM-dd"),
				ToDate = DateTime.Today.ToString("yyyy-MM-dd"),
				SearchTerm = SearchText
			};
			Grouping = "month";
			GetPlaysSummaryData(request);
		}

		/// <summary>
		/// Unlike GetPlaysSummaryByDate, it sends the current range without checking its order and
		/// leaves Grouping as the last period set it.
		/// </summary>
		private void OnFilter()
		{
			var request = new PlaysSummaryRequestBody()
			{
				CourseId = ApplicationData.Instance.SelectedCourse.ID,
				FromDate = FromDate,
				ToDate = ToDate,
				SearchTerm = SearchText
			};
			GetPlaysSummaryData(request);
		}


		/// <summary>
		/// Does nothing until a load has filled PlaysSummaryCollection. The golfer column is "C"
		/// plus CustomerId when one exists, otherwise "G" plus GolferId: CustomerId 42 gives C42,
		/// and a null CustomerId with GolferId 7 gives G7. First and last names are joined with two
		/// spaces.
		/// </summary>
		private void PlaySummarySummaryExportIntoExcel()
		{
			if (PlaysSummaryCollection != null)
			{
				var excelData = from x in PlaysSummaryCollection
								select new
								{
									GolferId = x.CustomerId.HasValue ? "C" + x.CustomerId : "G" + x.GolferId,
									Name = x.FirstName + "  " + x.LastName,
									Rounds = x.Rounds,
									NineHoleRounds = x.NineHoleRounds,
									NineHoleAverage = x.NineHoleAverage,
									EighteenHoleRounds = x.EighteenHoleRounds,
									EighteenHoleAverage = x.EighteenHoleAverage ?? (double?)null,
									NoShows = x.NoShows
								};

				// The current FromDate and ToDate strings are written with the sheet as its range.
				var FrstrgSstr = this.FromDate;
				var secndstr = this.ToDate;
				ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(excelData.ToList()), $"Golfer History", "GolferHistory", "GolferHistory", FrstrgSstr, secndstr);
			}
		}

	}
}

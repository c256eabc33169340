/*
 * Backs a missed-orders screen. A preset day, week, month or year button, or a date range the user
 * picks, decides the dates sent in a server request, and the reply fills the order list and the
 * page counters. Each command ends in PopulateRecords. It first lets SetStartEndDates overwrite
 * StartDate, EndDate and the date strings, then calls POSDataAccess.GetMissedOrders and handles
 * the reply in a callback. IsBusy is set before the request and cleared when the range is rejected
 * or an OK or failed reply arrives. The loaded list can be exported to Excel through
 * ListToDatatableConvertUtility.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Behaviours;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Ondemand
{
  /// <summary>
  /// With NonShared, MEF creates a new instance for each import, so paging and date state is not
  /// shared between views.
  /// </summary>
  [Export(typeof(MissedOrderViewModel))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class MissedOrderViewModel : ViewModelBase
  {
    /// <summary>
    /// Holds the orders from the latest successful reply; each reply replaces it rather than adding
    /// to it.
    /// </summary>
    private ObservableCollection<CreditVoucherOrder> missedOrders;
    private Visibility previousButtonVisibility;
    private Visibility nextButtonVisibility;
    /// <summary>
    /// These two fields are filled from the reply's Page and TotalPages and drive the visibility of
    /// the Previous and Next buttons.
    /// </summary>
    private int _totalPages = 0;
    private int _currentPage;
    private bool isBusy;
    private DateTime _startDate;
    private DateTime _endDate;
    /// <summary>
    /// These are yyyy-MM-dd strings sent as the request range; only SetStartEndDates writes them.
    /// </summary>
    private string fromDate;
    private string toDate;
    /// <summary>
    /// This class only ever sets these view flags to true; nothing here clears them.
    /// </summary>
    private bool _IsDayView = false;
    private bool _IsWeekView = false;
    private bool _IsMonthView = false;
    private bool _IsYearView = false;

    [Import]
    public IRegionManager RegionManager { get; set; }

    [Import]
    public IServiceLocator ServiceLocator { get; set; }

    [Import]
    public IEventAggregator EventAggregator { get; set; }

    public ICommand ViewLoadedCommand { get; set; }

    public ICommand DayViewCommand { get; set; }

    public ICommand MonthViewCommand { get; set; }

    public ICommand WeekViewCommand { get; set; }

    public ICommand YearViewCommand { get; set; }

    public ICommand SearchCommand { get; set; }

    public ICommand ClearSearchCommand { get; set; }

    public ICommand ExcelExportAll { get; set; }

    public ICommand ExportMissingOrderIntoExcelCommand { get; set; }


    /// <summary>
    /// tempViewType holds the view used on load; ViewOption holds the view chosen by the latest
    /// command, where None means the user's own StartDate and EndDate.
    /// </summary>
    public ViewOptions tempViewType { get; set; }

    public ViewOptions ViewOption { get; set; }

    public ObservableCollection<CreditVoucherOrder> MissedOrders
    {
      get => this.missedOrders;
      set
      {
        this.missedOrders = value;
        this.RaisePropertyChanged(nameof (MissedOrders));
      }
    }

    public Visibility PreviousButtonVisibility
    {
      get => this.previousButtonVisibility;
      set
      {
        this.previousButtonVisibility = value;
        this.RaisePropertyChanged(nameof (PreviousButtonVisibility));
      }
    }

    public Visibility NextButtonVisibility
    {
      get => this.nextButtonVisibility;
      set
      {
        this.nextButtonVisibility = value;
        this.RaisePropertyChanged(nameof (NextButtonVisibility));
      }
    }

    public int TotalPages
    {
      get => this._totalPages;
      set
      {
        this._totalPages = value;
        // Next hides when the current page is at or past the total, and Previous hides on page 0
        // or past the total. For example, page 1 of 1 hides Next and shows Previous, and page 0 of
        // 0 hides both.
        this.NextButtonVisibility = this.CurrentPage == this.TotalPages || this.CurrentPage > this.TotalPages ? Visibility.Collapsed : Visibility.Visible;
        this.PreviousButtonVisibility = this.CurrentPage == 0 || this.CurrentPage > this.TotalPages ? Visibility.Collapsed : Visibility.Visible;
        this.RaisePropertyChanged(nameof (TotalPages));
      }
    }

    public int CurrentPage
    {
      get => this._currentPage;
      set
      {
        this._currentPage = value;
        // This setter checks only for equality, so a page past the total leaves Next visible until
        // TotalPages is set.
        this.NextButtonVisibility = this.CurrentPage == this.TotalPages ? Visibility.Collapsed : Visibility.Visible;
        this.PreviousButtonVisibility = this.CurrentPage == 0 ? Visibility.Collapsed : Visibility.Visible;
        this.RaisePropertyChanged(nameof (CurrentPage));
      }
    }

    public bool IsBusy
    {
      get => this.isBusy;
      set
      {
        this.isBusy = value;
        this.RaisePropertyChanged(nameof (IsBusy));
      }
    }

    public DateTime StartDate
    {
      get => this._startDate;
      set
      {
        this._startDate = value;
        this.RaisePropertyChanged(nameof (StartDate));
      }
    }

    public DateTime EndDate
    {
      get => this._endDate;
      set
      {
        this._endDate = value;
        this.RaisePropertyChanged(nameof (EndDate));
      }
    }

    public bool IsDayView
    {
      get => this._IsDayView;
      set
      {
        this._IsDayView = value;
        this.RaisePropertyChanged(nameof (IsDayView));
      }
    }

    public bool IsWeekView
    {
      get => this._IsWeekView;
      set
      {
        this._IsWeekView = value;
        this.RaisePropertyChanged(nameof (IsWeekView));
      }
    }

    public bool IsMonthView
    {
      get => this._IsMonthView;
      set
      {
        this._IsMonthView = value;
        this.RaisePropertyChanged(nameof (IsMonthView));
      }
    }

    public bool IsYearView
    {
      get => this._IsYearView;
      set
      {
        this._IsYearView = value;
        this.RaisePropertyChanged(nameof (IsYearView));
      }
    }

    /// <summary>
    /// MEF fills the [Import] properties after this constructor returns, so they are still null
    /// here.
    /// </summary>
    [ImportingConstructor]
    public MissedOrderViewModel()
    {
      this.ViewLoadedCommand = (ICommand) new DelegateCommand(new Action(this.ViewLoaded));
      this.DayViewCommand = (ICommand) new DelegateCommand(new Action(this.OnDayView));
      this.WeekViewCommand = (ICommand) new DelegateCommand(new Action(this.OnWeekViewView));
      this.MonthViewCommand = (ICommand) new DelegateCommand(new Action(this.OnMonthView));
      this.YearViewCommand = (ICommand) new DelegateCommand(new Action(this.OnYearView));
      this.SearchCommand = (ICommand) new DelegateCommand(new Action(this.OnSearch));
      this.ClearSearchCommand = (ICommand) new DelegateCommand(new Action(this.OnClearSearch));
      this.ExportMissingOrderIntoExcelCommand = (ICommand) new DelegateCommand(new Action(this.ExportMissingOrderIntoExcel));
    }

    /// <summary>
    /// The first load always uses the day view: it sets the day flag and fetches today's orders.
    /// </summary>
    private void ViewLoaded()
    {
      this.tempViewType = ViewOptions.DayView;
      this.SetViewType(this.tempViewType);
      this.PopulateRecords(this.tempViewType);
    }

    /// <summary>
    /// Only the flag for the given view is set, and the other flags keep their values; None sets no
    /// flag.
    /// </summary>
    private void SetViewType(ViewOptions viewType)
    {
      if (viewType == ViewOptions.DayView)
        this.IsDayView = true;
      if (viewType == ViewOptions.WeekView)
        this.IsWeekView = true;
      if (viewType == ViewOptions.MonthView)
        this.IsMonthView = true;
      if (viewType != ViewOptions.YearView)
        return;
      this.IsYearView = true;
    }

    /// <summary>
    /// Searches the user's own range. For example, if start and end are both on an earlier day,
    /// EndDate becomes that day at 23:59:59.9999999, so the whole day is covered.
    /// </summary>
    private void OnSearch()
    {
      // A range that begins and ends on the same day has its end moved to the current time when
      // that day is today, else to the end of that day, so the end is not before the start. The
      // request itself only uses the date part.
      if (this.StartDate.Date == this.EndDate.Date)
        this.EndDate = this.EndDate.Date == DateTime.Now.Date ? DateTime.Now : this.EndDate.Date.AddDays(1.0).AddTicks(-1L);
      // None makes SetStartEndDates keep the user's StartDate and EndDate instead of replacing
      // them with a preset range.
      this.ViewOption = ViewOptions.None;
      this.PopulateRecords(this.ViewOption);
    }

    /// <summary>
    /// The four preset handlers differ only in the ViewOption they pass; none of them calls
    /// SetViewType, so the view flags stay as they are.
    /// </summary>
    private void OnDayView()
    {
      this.ViewOption = ViewOptions.DayView;
      this.PopulateRecords(this.ViewOption);
    }

    private void OnWeekViewView()
    {
      this.ViewOption = ViewOptions.WeekView;
      this.PopulateRecords(this.ViewOption);
    }

    private void OnMonthView()
    {
      this.ViewOption = ViewOptions.MonthView;
      this.PopulateRecords(this.ViewOption);
    }

    private void OnYearView()
    {
      this.ViewOption = ViewOptions.YearView;
      this.PopulateRecords(this.ViewOption);
    }

    /// <summary>
    /// Sets the day flag without clearing the others, then reloads today's orders; ViewOption is
    /// left unchanged.
    /// </summary>
    private void OnClearSearch()
    {
      this.IsDayView = true;
      this.PopulateRecords(ViewOptions.DayView);
    }

    /// <summary>
    /// Each preset overwrites both the DateTime properties and the strings with a range that ends
    /// now: the week starts 6 days back (7 days counted inclusively), the month 30 days back and
    /// the year 364 days back. The strings keep only the date, so a week asked for on the 10th
    /// sends the 4th to the 10th.
    /// </summary>
    private void SetStartEndDates(ViewOptions viewType)
    {
      switch (viewType)
      {
        case ViewOptions.DayView:
          this.StartDate = DateTime.Now;
          this.EndDate = DateTime.Now;
          this.fromDate = DateTime.Now.ToString("yyyy-MM-dd");
          this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
          break;
        case ViewOptions.WeekView:
          this.StartDate = DateTime.Now.AddDays(-6.0);
          this.EndDate = DateTime.Now;
          this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
          this.fromDate = DateTime.Now.AddDays(-6.0).ToString("yyyy-MM-dd");
          break;
        case ViewOptions.MonthView:
          this.StartDate = DateTime.Now.AddDays(-30.0);
          this.EndDate = DateTime.Now;
          this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
          this.fromDate = DateTime.Now.AddDays(-30.0).ToString("yyyy-MM-dd");
          break;
        case ViewOptions.YearView:
          this.StartDate = DateTime.Now.AddDays(-364.0);
          this.EndDate = DateTime.Now;
          this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
          this.fromDate = DateTime.Now.AddDays(-364.0).ToString("yyyy-MM-dd");
          break;
        case ViewOptions.None:
          this.toDate = this.EndDate.ToString("yyyy-MM-dd");
          this.fromDate = this.StartDate.ToString("yyyy-MM-dd");
          break;
        // Any value not listed above falls back to today's range, as DayView does.
        default:
          this.StartDate = DateTime.Now;
          this.EndDate = DateTime.Now;
          this.fromDate = DateTime.Now.ToString("yyyy-MM-dd");
          this.toDate = DateTime.Now.ToString("yyyy-MM-dd");
          break;
      }
    }

    /// <summary>
    /// SetStartEndDates runs first so that the date check and the request both use the updated
    /// range.
    /// </summary>
    private void PopulateRecords(ViewOptions viewType)
    {
      this.IsBusy = true;
      this.SetStartEndDates(viewType);
      long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
      string fromdate = this.fromDate;
      string todate = this.toDate;
      // This compares full DateTime values. The preset ranges always pass because each starts
      // before it ends at now, so only a user range (None) can fail here.
      if (this.StartDate > this.EndDate)
      {
        MessageBox.Show("To date should be greater or similar than From date.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
        this.IsBusy = false;
      }
      else
        POSDataAccess.GetMissedOrders(clubId, "", fromdate, todate, "", 1, 10, (Action<IRestResponse>) (xx =>
        {
          // A 401 reply logs the user out without clearing IsBusy; any status other than 401 or
          // 200 shows a generic error.
          if (xx.StatusCode == HttpStatusCode.Unauthorized)
            this.LogoutonUnAuthorizedAccess();
          else if (xx.StatusCode == HttpStatusCode.OK)
          {
            try
            {
              // BeginInvoke queues the IsBusy reset on the dispatcher, so it can run before or
              // after the list below is filled.
              Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() => this.IsBusy = false));
              CreditVoucherOrderResponseBody order = JsonConvert.DeserializeObject<CreditVoucherOrderResponseBody>(xx.Content);
              // A new collection is assigned rather than the old one being refilled, so the setter
              // raises the change notification for the bound list.
              this.MissedOrders = new ObservableCollection<CreditVoucherOrder>((IEnumerable<CreditVoucherOrder>) order.Record.Orders);
              // CurrentPage is set before TotalPages, so the TotalPages setter makes the final
              // decision on button visibility.
              this.CurrentPage = order.Page;
              this.TotalPages = order.TotalPages;
            }
            catch (Exception ex)
            {
              // An exception from deserialization or from reading the reply's fields lands here
              // and is shown as its message.
              this.IsBusy = false;
              MessageBox.Show(ex.Message);
            }
          }
          else
          {
            Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() => this.IsBusy = false));
            MessageBox.Show("Something went wrong");
          }
        }));
    }

    /// <summary>
    /// Exports the page of orders already loaded, without a new query, and passes the current
    /// StartDate and EndDate as text.
    /// </summary>
    private void ExportMissingOrderIntoExcel()
    {
      // If there are no orders to export, this clears IsBusy and returns early.
      this.IsBusy = true;
      if (this.MissedOrders == null)
      {
        this.IsBusy = false;
        return;
      }
      // Each order is first projected to flat, named columns whose nullable wrappers (long?,
      // decimal?) ConvertToDataTable unwraps to plain column types. A present order date is
      // converted to local time and formatted as day, short month, year and 12-hour time, and a
      // null date becomes DBNull. The user name joins first and last name with two spaces.
      DataTable dataTable1 = ListToDatatableConvertUtility.ConvertToDataTable(this.MissedOrders.Select(x => new
      {
        OrderId = ((long?) x.ID),
        OrdeDate = (x.OrderDate.HasValue ? x.OrderDate.GetValueOrDefault().ToLocalTime().ToString("dd MMM yyyy, h:mm tt") : (string) null),
        UserId = ((long?) x.User.ID),
        UserName = ((!string.IsNullOrEmpty(x.User.FirstName) ? x.User.FirstName : string.Empty) + "  " + (!string.IsNullOrEmpty(x.User.LastName) ? x.User.LastName : string.Empty)),
        Email = (x.User.Email ?? (string) null),
        Phone = (x.User.MobileNo ?? (string) null),
        TaxAmount = ((decimal?) x.TaxAmount),
        GrandTotal = ((decimal?) x.GrandTotal),
        PaymentType = (x.PaymentType ?? (string) null)
      }).ToList());
      ExcelUtility.WriteDataTableToExcel(dataTable1, "Missed Orders", "MissedOrders", "MissedOrders", this.StartDate.ToString(), this.EndDate.ToString(), false);
      this.IsBusy = false;
    }
  }
}

/*
 * Runs the paged list of activity league events for the selected club and the dialogs that add,
 * edit, duplicate, delete and export them. ExecuteDataLoad asks the server for one page and
 * appends the result to DataSource on the UI thread, with a spinner and the clear button showing
 * progress. The add and edit dialogs report back through events: a saved event reloads the first
 * page, while changed golfer details patch the matching row in place. Delete and duplicate send a
 * server call and reload the first page only when the JSON reply has Status 1.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.Repository;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.ViewModels.Report;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

#nullable disable
namespace POSApp.ViewModels.EventManager;

[Export(typeof(ActivityLeagueManagerViewModel))]
public class ActivityLeagueManagerViewModel : DataGridViewModelBase
{
  /// <summary>
  /// Holds the most recently opened add/edit dialog; each open replaces it and subscribes this view
  /// model to the new dialog's events.
  /// </summary>
  private POSApp.DialogWindows.SpecialEvent.AddActivityLeagueManager addgolfleague;
  /// <summary>
  /// Screen heading, chosen once in the constructor from the environment name.
  /// </summary>
  private string _EventActivityLeagueManager;
  /// <summary>
  /// Bound to the clear button's enabled state; ExecuteDataLoad turns it off while a page request
  /// is in flight.
  /// </summary>
  private bool clearBtnIsEnable;

  public string EventActivityLeagueManager
  {
    get => this._EventActivityLeagueManager;
    set
    {
      this._EventActivityLeagueManager = value;
      this.RaisePropertyChanged(nameof (EventActivityLeagueManager));
    }
  }

  public bool ClearBtnIsEnable
  {
    get => this.clearBtnIsEnable;
    set
    {
      this.clearBtnIsEnable = value;
      this.RaisePropertyChanged(nameof (ClearBtnIsEnable));
    }
  }

  public ICommand AddNewActivityLeagueManagerCommand { get; set; }

  public ICommand DuplicateCommand { get; set; }

  public ICommand DeleteCommand { get; set; }

  public ICommand ExcelExportAll { get; set; }

  [ImportingConstructor]
  public ActivityLeagueManagerViewModel()
  {
    // Only the exact environment string "CC25" gets the shorter heading; any other value gets
    // "ACTIVITY LEAGUE MANAGER".
    if (CommonFunctions.GetEnvironment() == "CC25")
      this.EventActivityLeagueManager = "LEAGUE MANAGER";
    else
      this.EventActivityLeagueManager = "ACTIVITY LEAGUE MANAGER";
    // Loads are paged at 50 events per request; pageSize and pageToLoad are passed on to the
    // server request.
    this.isPaged = true;
    this.PageSize = 50;
    this.AddNewActivityLeagueManagerCommand = (ICommand) new DelegateCommand(new Action(this.AddNewActivityLeagueManager));
    this.DeleteCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.OnDeleteEvent));
    this.ExcelExportAll = (ICommand) new DelegateCommand(new Action(this.ExportAllActivityLeagueEventsIntoExcel));
    this.DuplicateCommand = (ICommand) new DelegateCommand<object>(new Action<object>(this.OnDuplicateEvent));
  }

  protected override void SetDefaultParams()
  {
    // Resets the search text and both date filters to empty, so the next default load is
    // unfiltered.
    this.SearchText = string.Empty;
    this.StartDate = new DateTime?();
    this.EndDate = new DateTime?();
  }

  /// <summary>
  /// Opens the selected row's event in a modal dialog with the other tabs enabled, because the
  /// event already exists. ShowDialog blocks until the dialog closes, but the two handlers can fire
  /// while it is still open.
  /// </summary>
  public override void OnViewEdit(object obj)
  {
    this.addgolfleague = new POSApp.DialogWindows.SpecialEvent.AddActivityLeagueManager(obj as Data.DataModels.EventManager.BanquetEvent, this.EventAggregator);
    this.addgolfleague.viewModel.IsOtherTabsEnable = true;
    this.addgolfleague.viewModel.AfterEdit += new EventHandler(this.ViewModel_AfterEdit);
    this.addgolfleague.viewModel.AfterEditGolferDetails += new EventHandler(this.ViewModel_AfterEditGolferDetails);
    this.addgolfleague.Owner = Application.Current.MainWindow;
    this.addgolfleague.ShowDialog();
  }

  private void ViewModel_AfterEditGolferDetails(object sender, EventArgs e)
  {
    // Ignores senders of any other type, so only golfer detail results can change a row.
    if (!(sender is GolfLeagueEditResponse.GolferDetailRootObject golferDetailRootObject))
      return;
    // The rows are read through dynamic, so the ID lookup and the profile fields are resolved at
    // run time; if no row's ID matches EventId, nothing changes.
    dynamic banquetEvent = this.DataSource.Where<object>((Func<object, bool>) (x => ((dynamic) x).ID == golferDetailRootObject.EventId)).FirstOrDefault<object>();
    if (banquetEvent != null && banquetEvent.EventBanquetProfile != null)
    {
      banquetEvent.EventBanquetProfile.TotalAmount = golferDetailRootObject.TotalLeagueFee;
      // A null deposit counts as 0, and a negative balance is shown as 0. For example, a fee of
      // 500 with a deposit of 200 gives 300, and a deposit of 600 gives 0.
      dynamic balanceAmount = banquetEvent.EventBanquetProfile.TotalAmount - (banquetEvent.EventBanquetProfile.DepositedAmount != null ? banquetEvent.EventBanquetProfile.DepositedAmount : 0);
      banquetEvent.EventBanquetProfile.BalanceAmount = balanceAmount > 0 ? balanceAmount : (object) 0;
    }
  }

  /// <summary>
  /// A saved edit may change sorting or filtering, so the whole list is reloaded from the first
  /// page.
  /// </summary>
  private void ViewModel_AfterEdit(object sender, EventArgs e) => this.LoadFirstPageWithCurrentParams();

  public override void ExecuteDataLoad()
  {
    this.SpinnerVisibility = Visibility.Visible;
    if (this.SpinnerVisibility == Visibility.Visible)
      this.ClearBtnIsEnable = false;
    // Builds the request from the club, the fixed "ActivityLeague" type, the trimmed search text
    // (empty when blank), the date filters and the paging values.
    ManageEvents request = new ManageEvents(ApplicationData.Instance.SelectedCourse.Club.ClubId, "ActivityLeague", !string.IsNullOrEmpty(this.APISearchText) ? this.APISearchText.Trim() : string.Empty, this.APIStartDate, this.APIEndDate, this.pageSize, this.pageToLoad);
    try
    {
      // Keeps the request handle in CurrentDataLoadRequestHandle. The callback runs off the UI
      // thread, so UI changes are marshalled through the dispatcher.
      this.CurrentDataLoadRequestHandle = POSDataAccess.GetActivityLeagueManagerEventsData((object) request, (Action<IRestResponse>) (xx =>
      {
        if (xx.StatusCode == HttpStatusCode.Unauthorized)
        {
          this.LogoutonUnAuthorizedAccess();
        }
        else
        {
          if (xx.StatusCode == HttpStatusCode.OK)
          {
            // Deserialization happens on the callback thread; only the collection updates are
            // dispatched.
            BanquetEventResponse banquetEventResponse = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() =>
            {
              if (banquetEventResponse.Status == 1)
              {
                // New events are appended to the existing DataSource rather than replacing it, so
                // loaded pages build up in the grid. A reload from the first page depends on
                // DataSource being cleared elsewhere first.
                ObservableCollection<object> observableCollection = new ObservableCollection<object>((IEnumerable<object>) banquetEventResponse.Record.Events);
                if (this.DataSource == null)
                  this.DataSource = new ObservableCollection<object>();
                CollectionExtensions.AddRange<object>((Collection<object>) this.DataSource, (IEnumerable<object>) observableCollection);
                this.CurrentPage = new int?(banquetEventResponse.Page);
                this.TotalPages = new int?(banquetEventResponse.TotalPages);
              }
              // Runs whatever the Status was, so the view is shown and the spinner hidden even
              // when the server reports a failure.
              this.ShowViewComponents();
              this.SpinnerVisibility = Visibility.Collapsed;
              if (this.SpinnerVisibility != Visibility.Collapsed)
                return;
              this.ClearBtnIsEnable = true;
            }), new object[0]);
            return;
          }
          // An aborted request hides the spinner without an error message, but the clear button
          // stays disabled.
          if (xx.ResponseStatus == ResponseStatus.Aborted)
          {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() =>
            {
              this.ShowViewComponents();
              this.SpinnerVisibility = Visibility.Collapsed;
            }), new object[0]);
            return;
          }
          // Any other status hides the spinner and shows a generic error message box from the
          // callback thread.
          this.SpinnerVisibility = Visibility.Collapsed;
          System.Windows.MessageBox.Show("Something went wrong");
        }
      }));
    }
    catch (Exception ex)
    {
      this.HandleExceptionErrorMessage(true, ex);
    }
  }

  private void OnDeleteEvent(object obj)
  {
    // The command parameter must be a BanquetEvent; the ID is read before confirmation, so another
    // type fails here.
    long id = (obj as Data.DataModels.EventManager.BanquetEvent).ID;
    if (System.Windows.MessageBox.Show("Are you sure, you want to Delete Golf League?", "Delete Confirmation", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
      return;
    this.SpinnerVisibility = Visibility.Visible;
    // The server decides whether the delete succeeded; its Status and Message come back in the
    // JSON body.
    POSDataAccess.DeleteGolfLeagueEvent(new long?(id), (Action<IRestResponse>) (xx =>
    {
      if (xx.StatusCode == HttpStatusCode.Unauthorized)
      {
        this.LogoutonUnAuthorizedAccess();
        this.SpinnerVisibility = Visibility.Collapsed;
      }
      else if (xx.StatusCode == HttpStatusCode.OK)
        System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() =>
        {
          JObject jobject = JObject.Parse(xx.Content);
          // Reads Status as text and parses it as a number. The Message alert is shown whether or
          // not the delete succeeded.
          long int64 = long.Parse(((JToken) jobject).SelectToken("Status").Value<JValue>().ToString());
          AlertManager.ShowAlert(((JToken) jobject).SelectToken("Message").Value<JValue>().ToString(), (string) null, 2000);
          if (int64 != 1L)
            return;
          this.LoadFirstPageWithCurrentParams();
        }), new object[0]);
      else
      {
        System.Windows.MessageBox.Show("Something went wrong");
      }
    }));
    // The spinner is hidden right after the request is sent, not when the reply arrives.
    this.SpinnerVisibility = Visibility.Collapsed;
  }

  private void OnDuplicateEvent(object obj)
  {
    long id = (obj as Data.DataModels.EventManager.BanquetEvent).ID;
    long ClubID = ApplicationData.Instance.SelectedCourse.ID;
    this.SpinnerVisibility = Visibility.Visible;
    // Clones the event on the server, passing no value for the second argument. Unlike delete,
    // this asks for no confirmation.
    POSDataAccess.CloneEvent(id, new long?(), (Action<IRestResponse>) (xx =>
    {
      if (xx.StatusCode == HttpStatusCode.Unauthorized)
      {
        this.LogoutonUnAuthorizedAccess();
        this.SpinnerVisibility = Visibility.Collapsed;
      }
      else
      {
        if (xx.StatusCode == HttpStatusCode.OK)
        {
          System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() =>
          {
            JObject jobject = JObject.Parse(xx.Content);
            long int64 = long.Parse(((JToken) jobject).SelectToken("Status").Value<JValue>().ToString());
            AlertManager.ShowAlert(((JToken) jobject).SelectToken("Message").Value<JValue>().ToString(), (string) null, 2000);
            // Only Status 1 reloads the list so the copy appears. The spinner is hidden in every
            // branch of this callback.
            if (int64 == 1L)
              this.LoadFirstPageWithCurrentParams();
            this.SpinnerVisibility = Visibility.Collapsed;
          }), new object[0]);
          return;
        }
        AlertManager.ShowAlert("Something went wrong", (string) null, 2000);
        this.SpinnerVisibility = Visibility.Collapsed;
      }
    }));
  }

  private void ExportAllActivityLeagueEventsIntoExcel()
  {
    this.SpinnerVisibility = Visibility.Visible;
    // The request has no page size or page number, so the export covers every event matching the
    // current search and date filters, not just the loaded pages.
    POSDataAccess.GetBanquetEventList((object) new ManageEvents(ApplicationData.Instance.SelectedCourse.Club.ClubId, "ActivityLeague", !string.IsNullOrEmpty(this.APISearchText) ? this.APISearchText.Trim() : string.Empty, this.APIStartDate, this.APIEndDate), (Action<IRestResponse>) (xx =>
    {
      if (xx.StatusCode == HttpStatusCode.Unauthorized)
      {
        this.LogoutonUnAuthorizedAccess();
      }
      else
      {
        if (xx.StatusCode == HttpStatusCode.OK)
        {
          BanquetEventResponse respones = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
          // A reply that is not Status 1 produces no file and no message.
          if (respones.Status == 1)
          {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() =>
            {
              this.SpinnerVisibility = Visibility.Visible;
              ObservableCollection<Data.DataModels.EventManager.BanquetEvent> observableCollection = new ObservableCollection<Data.DataModels.EventManager.BanquetEvent>();
              CollectionExtensions.AddRange<Data.DataModels.EventManager.BanquetEvent>((Collection<Data.DataModels.EventManager.BanquetEvent>) observableCollection, (IEnumerable<Data.DataModels.EventManager.BanquetEvent>) respones.Record.Events);
              // Builds one row per event. The first customer supplies the name, email and mobile.
              // With no customers the name becomes a single space, because null plus " " plus null
              // is " ". A missing profile leaves all amount columns null.
              if (observableCollection != null)
                ExcelUtility.WriteDataTableToExcel(ListToDatatableConvertUtility.ConvertToDataTable(observableCollection.Select(x => new
                {
                  ID = x.ID,
                  StartDate = x.StartDate.HasValue ? Convert.ToDateTime(x.StartDate).ToString("dd MMM yyyy") : (string) null,
                  EventName = !string.IsNullOrEmpty(x.Title) ? x.Title : string.Empty,
                  CustomerName = x.Customers.Select<GF_Customer, string>((Func<GF_Customer, string>) (y => y.FirstName)).FirstOrDefault<string>() + " " + x.Customers.Select<GF_Customer, string>((Func<GF_Customer, string>) (y => y.LastName)).FirstOrDefault<string>(),
                  EmailAddress = x.Customers.Select<GF_Customer, string>((Func<GF_Customer, string>) (y => y.Email)).FirstOrDefault<string>(),
                  ContactNumber = x.Customers.Select<GF_Customer, string>((Func<GF_Customer, string>) (y => y.MobileNo)).FirstOrDefault<string>(),
                  TotalAmount = x.EventBanquetProfile?.TotalAmount,
                  TotalPayments = x.EventBanquetProfile?.TotalPayments,
                  ServicesProvidedAmount = x.EventBanquetProfile?.ServicesProvidedAmount,
                  DepositedAmount = x.EventBanquetProfile?.DepositedAmount,
                  BalanceAmount = x.EventBanquetProfile?.BalanceAmount
                }).ToList()), "Activity League Manager", "ActivityLeagueManager", "ActivityLeagueManager", this.APIStartDate, this.APIEndDate);
              this.SpinnerVisibility = Visibility.Collapsed;
            }), new object[0]);
            return;
          }
        }
        else
        {
          System.Windows.MessageBox.Show("Something went wrong");
        }
      }
    }));
    // As with delete, the spinner is hidden as soon as the request is sent; the dispatched export
    // shows it again while it writes the file.
    this.SpinnerVisibility = Visibility.Collapsed;
  }

  private void AddNewActivityLeagueManager()
  {
    // A null event opens the dialog in add mode. The other tabs stay disabled until the event
    // exists.
    this.addgolfleague = new POSApp.DialogWindows.SpecialEvent.AddActivityLeagueManager((Data.DataModels.EventManager.BanquetEvent) null, this.EventAggregator);
    this.addgolfleague.viewModel.IsOtherTabsEnable = false;
    // Here the completion event is taken from the dialog window itself, not from its view model as
    // in edit mode.
    this.addgolfleague.AfterAdd += new EventHandler(this.ViewModel_AfterAdd);
    this.addgolfleague.viewModel.AfterEditGolferDetails += new EventHandler(this.ViewModel_AfterEditGolferDetails);
    this.addgolfleague.Owner = System.Windows.Application.Current.MainWindow;
    this.addgolfleague.ShowDialog();
  }

  private void ViewModel_AfterAdd(object sender, EventArgs e)
  {
    // The reload goes through the dispatcher so it runs on the UI thread whichever thread raised
    // AfterAdd.
    System.Windows.Application.Current.Dispatcher.BeginInvoke((Delegate) new Action(() => this.LoadFirstPageWithCurrentParams()), new object[0]);
  }
}

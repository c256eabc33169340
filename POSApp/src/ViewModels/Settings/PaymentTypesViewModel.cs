/*
 * Keeps three payment type lists for the selected club and lets the user add, edit and delete
 * entries at each scope. The constructor wires each refresh event to its own loader, builds the
 * commands and starts all three loads at once. Add and edit open a modal dialog and pass it one of
 * the refresh events, so that list can reload after a save. Delete asks for confirmation, calls
 * the server by Id, then reloads only the list it belongs to. All three loaders share one
 * SpinnerVisibility and read the club, terminal and location ids from the ApplicationData
 * singleton.
 */
using log4net.Layout;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels.Settings;
using RestSharp;
using Newtonsoft.Json.Linq;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// View model for payment types at three scopes: club (no terminal or location), location
    /// (location only) and terminal (terminal and location). Each scope has its own collection,
    /// refresh event and commands.
    /// </summary>
    [Export(typeof(PaymentTypesViewModel))]
    public class PaymentTypesViewModel : POSApp.ViewModels.Report.DataGridViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Add commands take no parameter. Each opens its scope's dialog with a null row.
        /// </summary>
        public ICommand AddCommand { get; set; }
        public ICommand AddCommandLocationbased { get; set; }
        public ICommand AddCommandTerminalbased { get; set; }
        /// <summary>
        /// Edit commands receive the grid row as their parameter and pass it to the dialog after an
        /// 'as' cast.
        /// </summary>
        public ICommand EditCommand { get; set; }
        public ICommand EditLocationbasedCommand { get; set; }
        public ICommand EditTerminalbasedCommand { get; set; }

        /// <summary>
        /// Delete commands also receive the grid row. Each is bound to a handler that reloads only
        /// its own scope's list.
        /// </summary>
        public ICommand DeleteCommand { get; set; }
        public ICommand DeleteLocationbasedCommand { get; set; }
        public ICommand DeleteTerminalbasedCommand { get; set; }

        /// <summary>
        /// The shown code never assigns new collections after the constructor. The loaders clear
        /// and refill them in place, so bindings made once keep seeing updates.
        /// </summary>
        public ObservableCollection<PaymentTypesSectionlist> PaymentTypes { get; set; }
        public ObservableCollection<PaymentTypesSectionlist> LocationBasedPaymentTypes { get; set; }
        public ObservableCollection<PaymentTypesSectionlist> TerminalBasedPaymentTypes { get; set; }
        /// <summary>
        /// Each event is subscribed once, in the constructor, to the loader for its scope. Raising
        /// one reloads that list only.
        /// </summary>
        public event EventHandler RefreshPaymentTypeListEvent;
        public event EventHandler RefreshPaymentTypeLocationListEvent;
        public event EventHandler RefreshPaymentTypeTerminalListEvent;

        /// <summary>
        /// MEF sets this property import after the constructor has run, so the constructor and the
        /// loads it starts cannot use it.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// All three lists start loading in the constructor, so ApplicationData must already hold a
        /// selected course before this part is composed.
        /// </summary>
        [ImportingConstructor]
        public PaymentTypesViewModel()
        {
            // The collections must exist before the loads start, because the load callbacks clear
            // them and add to them.
            PaymentTypes = new ObservableCollection<PaymentTypesSectionlist>();
            LocationBasedPaymentTypes = new ObservableCollection<PaymentTypesSectionlist>();
            TerminalBasedPaymentTypes = new ObservableCollection<PaymentTypesSectionlist>();
            // The handlers are attached before any dialog can be opened. A dialog is given the
            // event's delegate as it is at that moment, so it always receives a non-null delegate.
            this.RefreshPaymentTypeListEvent += Refresh;
            this.RefreshPaymentTypeLocationListEvent += RefreshLocation;
            this.RefreshPaymentTypeTerminalListEvent += RefreshTerminal;
            InitCommand();
            // Three independent requests go out here, and their responses can arrive in any order.
            // Each one fills only its own collection.
            LoadPaymentTypes();
            LoadLocationBasedPaymentTypes();
            LoadTerminalBasedPaymentTypes();
        }
        private void InitCommand()
        {
            // Sets the base class paging flag. The loaders in this class ask for whole lists and
            // pass no page arguments.
            isPaged = true;
            this.AddCommand = new DelegateCommand(OnAdd);
            this.AddCommandLocationbased = new DelegateCommand(OnAddLocationbased);
            this.AddCommandTerminalbased = new DelegateCommand(OnAddTerminalbased);
            this.EditCommand = new DelegateCommand<object>(OnEdit);
            this.EditLocationbasedCommand = new DelegateCommand<object>(OnEditLocationbased);
            this.EditTerminalbasedCommand = new DelegateCommand<object>(OnEditTerminalbased);
            this.DeleteCommand = new DelegateCommand<object>(OnDelete);
            this.DeleteLocationbasedCommand= new DelegateCommand<object>(OnDeleteLocationPaymentType);
            this.DeleteTerminalbasedCommand = new DelegateCommand<object>(OnDeleteTerminalPaymentType);

        }
        private void OnAdd()
        {
            try
            {
                // Passing the club-level event means a save from this dialog reloads only the club
                // list.
                AddEditPaymentTypes ortb = new AddEditPaymentTypes(null, RefreshPaymentTypeListEvent);
                ortb.AddEditPaymentTypeTitle.Text = "ADD";
                ortb.Owner = Application.Current.MainWindow;
                // The dialog view model's own refresh event is also wired, so a save can reload
                // the list by either event.
                ortb.viewModel.refreshPaymentTypesListEvent += Refresh;
                ortb.Height = 250;
                // ShowDialog blocks until the dialog closes. An exception while building or
                // showing it is passed to the base class handler instead of escaping the command.
                ortb.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        private void OnAddLocationbased()
        {
            try
            {
                // The location dialog gets the location refresh event. The club and terminal lists
                // are not reloaded by a save here.
                AddEditPaymentTypesLocation ortb = new AddEditPaymentTypesLocation(null, RefreshPaymentTypeLocationListEvent);
                ortb.AddEditPaymentTypeTitle.Text = "ADD";
                ortb.Owner = Application.Current.MainWindow;
                // As in OnAdd, the dialog view model's event is wired too, here to
                // RefreshLocation.
                ortb.viewModel.refreshPaymentTypesListEvent += RefreshLocation;
                ortb.Height = 250;
                ortb.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        private void OnAddTerminalbased()
        {
            try
            {
                // The location refresh event goes in here, but the terminal list is still reloaded
                // through refreshPaymentTypesListEvent wired to RefreshTerminal.
                AddEditPaymentTypesTerminal ortb = new AddEditPaymentTypesTerminal(null, RefreshPaymentTypeLocationListEvent);
                ortb.AddEditPaymentTypeTitle.Text = "ADD";
                ortb.Owner = Application.Current.MainWindow;
                ortb.viewModel.refreshPaymentTypesListEvent += RefreshTerminal;
                ortb.Height = 250;
                ortb.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        private void OnEdit(object obj)
        {
            try
            {

                // A row that is not a PaymentTypesSectionlist becomes null, and the dialog then
                // opens in add mode.
                AddEditPaymentTypes ortb = new AddEditPaymentTypes(obj as POSApp.Models.PaymentTypesSectionlist, RefreshPaymentTypeListEvent);
                ortb.AddEditPaymentTypeTitle.Text = "EDIT";
                ortb.Owner = Application.Current.MainWindow;
                // IsVisibility is set only in the edit paths, never in the add ones.
                ortb.viewModel.IsVisibility = true;

                ortb.viewModel.IsVisibility = true;
              
                // Unlike the add paths, edit does not wire viewModel.refreshPaymentTypesListEvent.
                // Reloading depends only on the event passed to the constructor.
                ortb.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        private void OnEditLocationbased(object obj)
        {
            try
            {

                // As in OnEdit, a row of another type reaches the dialog as null.
                AddEditPaymentTypesLocation ortb = new AddEditPaymentTypesLocation(obj as POSApp.Models.PaymentTypesSectionlist, RefreshPaymentTypeLocationListEvent);
                ortb.AddEditPaymentTypeTitle.Text = "EDIT";
                ortb.Owner = Application.Current.MainWindow;
                ortb.viewModel.IsVisibility = true;

                ortb.viewModel.IsVisibility = true;

                ortb.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        private void OnEditTerminalbased(object obj)
        {
            try
            {

                // Terminal edit passes the terminal refresh event, while terminal add passes the
                // location one.
                AddEditPaymentTypesTerminal ortb = new AddEditPaymentTypesTerminal(obj as POSApp.Models.PaymentTypesSectionlist, RefreshPaymentTypeTerminalListEvent);
                ortb.AddEditPaymentTypeTitle.Text = "EDIT";
                ortb.Owner = Application.Current.MainWindow;
                ortb.viewModel.IsVisibility = true;

                ortb.viewModel.IsVisibility = true;

                ortb.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        // delete
        public void OnDelete(Object obj)
        {
            // MessageBoxResult.No is the default, so pressing Enter or closing the box sends
            // nothing.
            if (MessageBox.Show("Are you sure you want to delete ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {

                // All three delete handlers call the same endpoint by Id. They differ only in
                // which list is reloaded afterwards. The cast throws on a missing row or a null
                // Id.
                POSDataAccess.DeletePaymentTypes((Int64)(obj as POSApp.Models.PaymentTypesSectionlist).Id, delegate (IRestResponse xx)
                {
                    // A 401 logs the user out and returns. No alert is shown and the list is not
                    // reloaded.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();

                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Status is parsed but not checked. The server message is shown and the
                        // list reloads even when the delete was refused.
                        JObject responseBody = JObject.Parse(xx.Content);
                        long status = long.Parse(responseBody.SelectToken("Status").Value<JValue>().ToString());
                        string resultMessage = responseBody.SelectToken("Message").Value<JValue>().ToString();

                        // BeginInvoke queues the alert and the reload on the UI thread without
                        // blocking the callback. The reload then sends a fresh request.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(resultMessage, null, 2000);
                            // Only the club list is reloaded. For example, deleting a row with Id
                            // 12 from this grid leaves the location and terminal lists unchanged,
                            // even if the same entry appears there.
                            LoadPaymentTypes();

                        }));


                    }
                    else
                    {
                        // This message box is shown from the callback itself, not through the
                        // dispatcher.
                        MessageBox.Show("Something went wrong");
                    }

                });
            }
        }
        // delete
        public void OnDeleteLocationPaymentType(Object obj)
        {
            // Same flow as OnDelete, for rows from the location grid.
            if (MessageBox.Show("Are you sure you want to delete ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {

                POSDataAccess.DeletePaymentTypes((Int64)(obj as POSApp.Models.PaymentTypesSectionlist).Id, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();

                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        JObject responseBody = JObject.Parse(xx.Content);
                        // As in OnDelete, Status is parsed but not checked. A response without
                        // Status or Message throws inside the callback, before the dispatcher
                        // call.
                        long status = long.Parse(responseBody.SelectToken("Status").Value<JValue>().ToString());
                        string resultMessage = responseBody.SelectToken("Message").Value<JValue>().ToString();

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(resultMessage, null, 2000);
                            // Reloads the location list only. The rows from the other two scopes
                            // stay as they are.
                            LoadLocationBasedPaymentTypes();
                        }));


                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }

                });
            }
        }
        /// <summary>
        /// Same flow as OnDelete, for rows from the terminal grid. The refreshed list is the
        /// terminal one.
        /// </summary>
        public void OnDeleteTerminalPaymentType(Object obj)
        {
            if (MessageBox.Show("Are you sure you want to delete ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
            {

                POSDataAccess.DeletePaymentTypes((Int64)(obj as POSApp.Models.PaymentTypesSectionlist).Id, delegate (IRestResponse xx)
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();

                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        JObject responseBody = JObject.Parse(xx.Content);
                        long status = long.Parse(responseBody.SelectToken("Status").Value<JValue>().ToString());
                        string resultMessage = responseBody.SelectToken("Message").Value<JValue>().ToString();

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(resultMessage, null, 2000);
                            // Reloads the terminal list only, using the current TerminalId and
                            // TerminalLocationId.
                            LoadTerminalBasedPaymentTypes();
                        }));


                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }

                });
            }
        }

        /// <summary>
        /// Club-level list: terminal and location are passed as null. The collection is cleared and
        /// filled in one synchronous dispatcher call, so bound grids never see a half-loaded list.
        /// </summary>
        public void LoadPaymentTypes()
        {
            // The try covers starting the request, such as a missing selected course or club. A
            // callback that runs after this method has returned falls outside it.
            try
            {
                SpinnerVisibility = Visibility.Visible;
                // The two null arguments are the terminal id and the location id. Leaving both
                // empty asks for the club-level list.
                POSDataAccess.GetPaymentTypesList(ApplicationData.Instance.SelectedCourse.Club.ClubId,null,null, (response) =>
                {
                    // There is no 401 branch here, unlike the deletes. An unauthorized response
                    // falls to the else branch and shows the generic message instead of logging
                    // out.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // The body is deserialized on the callback thread. Record and
                        // PaymentTypeSectionlist are used without null checks, so a Status of 1
                        // with no records throws inside the callback.
                        ClubPaymentTypesSectionResponse records_ = JsonConvert.DeserializeObject<ClubPaymentTypesSectionResponse>(response.Content);
                        // If Status is not 1, the old rows are kept and the spinner stays visible.
                        if (records_.Status == 1)
                        {


                            // Invoke is synchronous: the callback thread waits while the UI thread
                            // replaces the rows.
                            System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
                            {
                                // Clearing raises one Reset notification, and each Add then raises
                                // its own notification. For example, 5 rows give 1 reset and 5
                                // adds.
                                PaymentTypes.Clear();
                                foreach (var item in records_.Record.PaymentTypeSectionlist)
                                {
                                    PaymentTypes.Add(item);

                                }
                                // The spinner is shared by all three loaders. The first load to
                                // finish hides it, even while the other two are still pending.
                                SpinnerVisibility = Visibility.Collapsed;

                            });


                        }
                    }
                    else 
                    {
                        // In this branch the spinner change and the message box run on the
                        // callback thread, not through the dispatcher.
                        SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong.");
                    }
                });
            }
            catch (Exception ex)
            {
                // The title comes from the AppDisplayName app setting, not a fixed string as in
                // other screens.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Location-level list: filtered by the terminal's location id only.
        /// </summary>
        public void LoadLocationBasedPaymentTypes()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;
                // Terminal id is null and location id comes from ApplicationData, so this returns
                // entries set for the location as a whole.
                POSDataAccess.GetPaymentTypesList(ApplicationData.Instance.SelectedCourse.Club.ClubId, null,ApplicationData.Instance.TerminalLocationId, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        ClubPaymentTypesSectionResponse records_ = JsonConvert.DeserializeObject<ClubPaymentTypesSectionResponse>(response.Content);
                        // As in LoadPaymentTypes, a Status other than 1 keeps the old rows and
                        // leaves the spinner visible.
                        if (records_.Status == 1)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
                            {
                                // Only this collection is cleared. The club and terminal
                                // collections keep their rows while this one reloads.
                                LocationBasedPaymentTypes.Clear();
                                foreach (var item in records_.Record.PaymentTypeSectionlist)
                                {
                                    LocationBasedPaymentTypes.Add(item);

                                }
                                SpinnerVisibility = Visibility.Collapsed;

                            });


                        }
                    }
                    else 
                    {
                        // A non-OK status, 401 included, hides the spinner and shows the message
                        // from the callback thread.
                        SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Terminal-level list: filtered by both the terminal id and its location id.
        /// </summary>
        public void LoadTerminalBasedPaymentTypes()
        {
            try
            {
                SpinnerVisibility = Visibility.Visible;
                // Both TerminalId and TerminalLocationId are passed, narrowing the list to this
                // terminal.
                POSDataAccess.GetPaymentTypesList(ApplicationData.Instance.SelectedCourse.Club.ClubId, ApplicationData.Instance.TerminalId, ApplicationData.Instance.TerminalLocationId, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        ClubPaymentTypesSectionResponse records_ = JsonConvert.DeserializeObject<ClubPaymentTypesSectionResponse>(response.Content);
                        // A Status other than 1 leaves TerminalBasedPaymentTypes unchanged.
                        if (records_.Status == 1)
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke((Action)delegate
                            {
                                // Replacing the rows inside one Invoke keeps the clear and the
                                // refill together on the UI thread.
                                TerminalBasedPaymentTypes.Clear();
                                foreach (var item in records_.Record.PaymentTypeSectionlist)
                                {
                                    TerminalBasedPaymentTypes.Add(item);

                                }
                                SpinnerVisibility = Visibility.Collapsed;

                            });


                        }
                    }
                    else 
                    {
                        // Same failure handling as the other two loaders.
                        SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The three loads are asynchronous, so the spinner is hidden here before any response
        /// comes back. Each callback then sets it again by itself.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            try
            {
                // The three calls only start requests and return at once. Exceptions caught here
                // come from starting them, not from their responses.
                SpinnerVisibility = Visibility.Visible;
                LoadPaymentTypes();
                LoadLocationBasedPaymentTypes();
                LoadTerminalBasedPaymentTypes();
                SpinnerVisibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The sender and event args are ignored. Each handler reloads exactly one list, whichever
        /// dialog or event raised it.
        /// </summary>
        public void Refresh(object sender, EventArgs e)
        {
            LoadPaymentTypes();
        }
        /// <summary>
        /// Bound in the constructor to RefreshPaymentTypeLocationListEvent, and in
        /// OnAddLocationbased to the dialog view model's event.
        /// </summary>
        public void RefreshLocation(object sender, EventArgs e)
        {
            LoadLocationBasedPaymentTypes();
        }
        /// <summary>
        /// Bound in the constructor to RefreshPaymentTypeTerminalListEvent, and in
        /// OnAddTerminalbased to the dialog view model's event.
        /// </summary>
        public void RefreshTerminal(object sender, EventArgs e)
        {
            LoadTerminalBasedPaymentTypes();
        }
        /// <summary>
        /// Required by IPartImportsSatisfiedNotification. There is no post-import work, since
        /// loading already starts in the constructor.
        /// </summary>
        public void OnImportsSatisfied()
        {
           
        }
    }
}

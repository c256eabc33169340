/*
 * Code-behind for a WPF dialog that adds a tee-time booking for a time slot or edits an existing
 * appointment. Each constructor builds an AddEditTeeBookingPopupViewModel and sets it as
 * DataContext before InitializeComponent, so XAML bindings find it when they load. Handlers pass
 * customer-search picks to the view model, open a customer profile dialog and copy saved data into
 * the selected player, and refresh membership details from a server reply handled on the
 * dispatcher. Row-load and scroll events on each player's customer grid drive page-by-page
 * loading, and touching some inputs starts the Windows touch keyboard.
 */
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class AddEditTeeBookingPopupView : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Holds no field of its own: it reads and writes DataContext, so it reads back null
        /// whenever DataContext is not this view model type, which is why the handlers test it for
        /// null.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        public AddEditTeeBookingPopupViewModel viewModel
        {
            get { return this.DataContext as AddEditTeeBookingPopupViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Used for a new booking in an open slot given by startTime and endTime; the window passes
        /// itself so the view model can act on it.
        /// </summary>
        public AddEditTeeBookingPopupView(Object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, DateTime startTime, DateTime endTime, ObservableCollection<TeeTimeInterval> TeeTimeIntervals, Data.DataModels.Settings.TeeRotationSchedule teeRotationSchedule, ReserveTeeViewModel reserveTeeViewModel = null, Object rateObj = null, LotterySystemInfo lotterySchedule = null)
        {

            EventAggregator = Event;

            viewModel = new AddEditTeeBookingPopupViewModel(this, openFrom, Region, Service, Event, holeGroup, startTime, endTime, TeeTimeIntervals, teeRotationSchedule, reserveTeeViewModel, rateObj, lotterySchedule);
            InitializeComponent();
        }
        /// <summary>
        /// Used to edit an existing appointment; this overload does not pass Region or Service on
        /// to the view model.
        /// </summary>
        public AddEditTeeBookingPopupView(Object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, customAppt editObj, ObservableCollection<TeeTimeInterval> TeeTimeIntervals, ReserveTeeViewModel reserveTeeViewModel = null, Object reservedTeeBooking = null, LotterySystemInfo lotterySchedule = null, TeeRotationSchedule teeRotationSchedule = null)
        {
            EventAggregator = Event;

            viewModel = new AddEditTeeBookingPopupViewModel(this, openFrom, Event, holeGroup, editObj, TeeTimeIntervals, reserveTeeViewModel, reservedTeeBooking, lotterySchedule, teeRotationSchedule);
            InitializeComponent();
        }

        private void CloseAddEditTeeBookingPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void AutocompleteRadgrid_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                // An empty selection or a row that is not CustomerData reaches the view model as
                // null, the same call the Enter key makes.
                viewModel.OnSearchEnterCustomer((sender as RadGridView).SelectedItem as CustomerData);
            }
        }

        private void lstBox_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }
        private void lstBox_KeyEnterBack(object sender, KeyEventArgs e)
        {
            // Only Return triggers the call; other keys are ignored.
            if (e.Key == Key.Return)
            {
                if (viewModel != null)
                {
                    viewModel.OnSearchEnterCustomer(null);
                }
            }

        }

        private void Textbox_TouchEnter(object sender, TouchEventArgs e)
        {
            // Launches the touch keyboard from a fixed path on each touch; the same launch is used
            // for the time inputs below.
            Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\Ink\TabTip.exe");
        }

        private void btnViewCustomerprofile_Click(object sender, RoutedEventArgs e)
        {
            PlayerDetail detail = (sender as Button).CommandParameter as PlayerDetail;
            // A null, zero or negative CustomerId counts as an anonymous player and opens no
            // profile.
            if (detail.CustomerId != null && detail.CustomerId > 0)
            {
                OpenCustomerProfilePopup(detail.CustomerId.Value);
            }
            else
            {
                MessageBox.Show("Anonymous customer.");
            }
        }

        private void OpenCustomerProfilePopup(int customerId)
        {
            if (customerId > 0)
            {
                // The profile dialog is modal and owned by the main window; After_Update is hooked
                // before ShowDialog so price refreshes can run while the dialog is open.
                AddCustomerPopUp adv = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator) { Owner = Application.Current.MainWindow };

                adv.viewModel.AfterUpdate += After_Update;

                var result = adv.ShowDialog();
                // ShowDialog returns false when the dialog closes without DialogResult true; the
                // data is copied back only if the dialog also reports a successful general save.
                if (result == false)
                {
                    if (adv.viewModel.IsGeneralSaveSuccess)
                    {
                        CustomerData data = new CustomerData();


                        data.LastName = adv.viewModel.Customer.LastName;
                        data.FirstName = adv.viewModel.Customer.FirstName;
                        data.Email = adv.viewModel.Customer.Email;
                        data.MobileNo = adv.viewModel.Customer.MobileNo;
                        // GolferID is set to 0 and only the fields below are copied from the
                        // dialog, so other customer fields stay at their defaults.
                        data.GolferID = 0;
                        data.CustomerId = (int)adv.viewModel.CustomerId;
                        data.CourseMemberShip = adv.viewModel.CourseMemberShip;

                        if (viewModel != null && viewModel.SelectedPlayer != null)
                        {
                            viewModel.SelectedPlayer.SelectedCustomer = data;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Async void because it is an event handler; it refreshes pricing for whichever player is
        /// selected when the event fires.
        /// </summary>
        private async void After_Update(object sender, EventArgs args)
        {
            if (viewModel != null && viewModel.SelectedPlayer != null)
            {
                await viewModel.GetCustomerPrice(viewModel.SelectedPlayer);
            }
        }

        /// <summary>
        /// Ids that are null, zero or negative make no request; the club comes from the currently
        /// selected course.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            if (customerId != null && customerId > 0)
            {
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The update is posted to the application dispatcher so player objects
                        // bound to the UI are changed on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {

                                var jsonResponseObj = JObject.Parse(xx.Content);
                                var errorMsg = ((JValue)jsonResponseObj.SelectToken("Message")).ToString();
                                // The reply is first read as a JObject for its Status, and only a
                                // Status of 1 is deserialized into Response; any other value
                                // leaves players untouched.
                                if (long.Parse(((JValue)jsonResponseObj.SelectToken("Status")).ToString()) == 1L)
                                {
                                    Response response = JsonConvert.DeserializeObject<Response>(xx.Content);
                                    CustomerCourseMemberShip CourseMemberShip = response.Record.CourseMemberShip;
                                    if (CourseMemberShip != null && viewModel != null && viewModel.PlayerList != null)
                                    {
                                        // The first player with this customer id is taken, then
                                        // the matching entry in its CustomerItems receives the new
                                        // membership.
                                        var playerDetail = viewModel.PlayerList.Where(x => x.CustomerId == customerId).FirstOrDefault();

                                        if (playerDetail != null)
                                        {
                                            var playerdata = playerDetail.CustomerItems.Where(x => x.CustomerId == playerDetail.CustomerId).FirstOrDefault();
                                            if (playerdata != null)
                                            {
                                                playerdata.CourseMemberShip = CourseMemberShip;
                                            }
                                        }
                                    }
                                }
                            }), null);
                    }
                });
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            this.viewModel.DeleteRowCommand.Execute(this.viewModel.SelectedPlayer);
            // After deletion, the serial-number entry at the last remaining player's index is
            // checked; for example, removing one of four players leaves three, so entry 2 is
            // checked.
            this.viewModel.PlrSerialNumLst[this.viewModel.PlayerList.Count - 1].IsChecked = true;
        }

        private void CancelPopUp_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DropDownPopup_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void PART_InputPopup_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void TeeTurnStartTime_TouchEnter(object sender, TouchEventArgs e)
        {
            Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }
        private void BookingTime_TouchEnter(object sender, TouchEventArgs e)
        {
            Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }

        private void radgridview_RowLoaded_1(object sender, RowLoadedEventArgs e)
        {
            var gridView = (RadGridView)sender;
            int index = gridView.Items.IndexOf(((RadRowItem)(e.Row)).Item);
            var datacontext = (gridView.DataContext as PlayerDetail);
            // ScrollIndex is the page the loaded row falls on, ceil((index + 1) / PageSize); with
            // index 24 and PageSize 10 that is ceil(2.5) = 3. Each loaded row overwrites it, so
            // the last row loaded wins.
            datacontext.ScrollIndex = (int)Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(index + 1) / Convert.ToDecimal(datacontext.PageSize)));
            if (gridView.ItemsSource != null)
            {
                // An index of -1 gives page 0, which is raised to 1 while the grid has customer
                // items.
                if (datacontext.ScrollIndex == 0 && datacontext.CustomerItems.Count > 0)
                {
                    datacontext.ScrollIndex = 1;
                }
            }
        }

        private void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var gridView = (RadGridView)sender;

            var scrollViewer = gridView.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
            double verticalOffset = scrollViewer.VerticalOffset;
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            var dataContext = gridView.DataContext as PlayerDetail;
            // The check holds only at the bottom edge, to within a pixel; a content as tall as
            // the viewport gives 0 and 0 and also triggers a load.
            if (Math.Abs(maxVerticalOffset - verticalOffset) < 1)
            {
                // Pages load only while CurrentPage is below TotalPages; SetNextPageToLoad runs
                // before LoadNextPage so the load uses the advanced page.
                if (dataContext.CurrentPage < dataContext.TotalPages)
                {
                    dataContext.SetNextPageToLoad();
                    dataContext.LoadNextPage();
                }
            }
        }
    }
}

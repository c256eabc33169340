/*
 * Code-behind for a tee booking dialog that builds its view model in one of two constructors and
 * sets it as the DataContext: one for a new booking over a start and end time, the other for
 * editing or cancelling an existing appointment. Most UI events forward to that view model, such
 * as customer search selection, the Enter key and player removal. Profile editing opens a modal
 * customer popup; its AfterUpdate handler refreshes the selected player's price, and a successful
 * save writes the edited customer back onto that player. Each player's customer grid loads further
 * pages as it is scrolled to the bottom, tracked through the PlayerDetail bound to that grid.
 */
using CustomerData = POSApp.Data.DataModels.CRM.CustomerData;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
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
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class TeeBookingAddEditPopupWindow : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The view model lives only in DataContext, so the getter returns null whenever
        /// DataContext holds anything else; the handlers below test it before use.
        /// </summary>
        [Import]
        public TeeBookingAddEditPopupViewModel viewModel
        {
            get { return this.DataContext as TeeBookingAddEditPopupViewModel; }
            set { this.DataContext = value; }
        }
        //new
        public TeeBookingAddEditPopupWindow(Object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, DateTime startTime, DateTime endTime, ObservableCollection<TeeTimeInterval> TeeTimeIntervals, TeeRotationSchedule teeRotationSchedule, ReserveTeeViewModel reserveTeeViewModel = null, Object rateObj = null, LotterySystemInfo lotterySchedule = null)
        {

            this.EventAggregator = Event;
            
            // The view model is assigned before InitializeComponent, so the DataContext is already
            // in place when the XAML content is built.
            viewModel = new TeeBookingAddEditPopupViewModel(this, openFrom, Region, Service, Event, holeGroup, startTime, endTime, TeeTimeIntervals, teeRotationSchedule, reserveTeeViewModel, rateObj, lotterySchedule);
            InitializeComponent();

        }
        //edit and cancel
        public TeeBookingAddEditPopupWindow(Object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, customAppt editObj, ObservableCollection<TeeTimeInterval> TeeTimeIntervals, ReserveTeeViewModel reserveTeeViewModel = null, Object reservedTeeBooking = null, LotterySystemInfo lotterySchedule = null, TeeRotationSchedule teeRotationSchedule= null)

        {

            this.EventAggregator = Event;
             // Edit and cancel mode starts from an existing appointment instead of a time range,
             // and no region manager or service locator is passed on.
             viewModel = new TeeBookingAddEditPopupViewModel(this, openFrom, Event, holeGroup, editObj, TeeTimeIntervals, reserveTeeViewModel, reservedTeeBooking, lotterySchedule, teeRotationSchedule);
            InitializeComponent();
        }
        
        private void CloseAddEditTeeBookingPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void AutocompleteRadgrid_SelectionChanged(object sender, RoutedEventArgs e)
        { 
            // The as-casts turn a selected item that is not a CustomerData into null, which then
            // reaches OnSearchEnterCustomer.
            RadGridView listBox = sender as RadGridView;
            if (viewModel != null)
                viewModel.OnSearchEnterCustomer(listBox.SelectedItem as CustomerData);
        }

        private void lstBox_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {

        }
        private void lstBox_KeyEnterBack(object sender, KeyEventArgs e)
        {
            // Pressing Return submits the search with a null customer, unlike grid selection,
            // which passes the chosen item.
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
            // Starts the Windows touch keyboard from its fixed install path when a touch enters
            // the text box.
            Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\Ink\TabTip.exe");
        }

        private void btnViewCustomerprofile_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's CommandParameter carries the PlayerDetail. A null or
            // non-positive CustomerId is treated as an anonymous player and gets a message instead
            // of a profile.
            PlayerDetail p = (sender as Button).CommandParameter as PlayerDetail;
            if (p.CustomerId != null && p.CustomerId > 0)
                OpenCustomerProfilePopup((int)p.CustomerId);
            else
                MessageBox.Show("Anonymous customer.");

        }
        private void OpenCustomerProfilePopup(int customerId)
        {
            if (customerId > 0)
            {
                AddCustomerPopUp customerPopUp = new AddCustomerPopUp(Convert.ToInt64(customerId), this.EventAggregator);
                customerPopUp.Owner = Application.Current.MainWindow;
                // The handler is attached before ShowDialog, so saves made while the popup is open
                // trigger a price refresh in After_Update.
                customerPopUp.viewModel.AfterUpdate += After_Update;
                var dialogResult = customerPopUp.ShowDialog();
                // The copy-back below runs only when the dialog result is false and the popup
                // reports a successful general save.
                if (!dialogResult.Value)
                {
                    if (customerPopUp.viewModel.IsGeneralSaveSuccess)
                    {
                        Data.DataModels.CRM.CustomerData customer = new CustomerData();
                        customer.LastName = customerPopUp.viewModel.Customer.LastName;
                        customer.FirstName = customerPopUp.viewModel.Customer.FirstName;
                        customer.Email = customerPopUp.viewModel.Customer.Email;
                        customer.MobileNo = customerPopUp.viewModel.Customer.MobileNo;
                        // The rebuilt customer gets a GolferID of zero, and the popup's CustomerId
                        // is narrowed to int.
                        customer.GolferID = 0;
                        customer.CustomerId = (int)customerPopUp.viewModel.CustomerId;
                        customer.CourseMemberShip = customerPopUp.viewModel.CourseMemberShip;

                        if (viewModel != null && viewModel.SelectedPlayer != null)
                        {
                            // Replacing SelectedCustomer puts the saved name, contact details and
                            // membership onto the player row currently selected.
                            viewModel.SelectedPlayer.SelectedCustomer = customer;
                        }
                    }
                }
            }
        }

        private async void After_Update(Object sender, EventArgs args)
        {
            if (viewModel != null)
            {
                if(viewModel.SelectedPlayer != null)
                {
                    // The selected player's price is requested again with both flags false, so
                    // that membership changes saved in the profile popup are priced in.
                    await viewModel.GetCustomerPrice(viewModel.SelectedPlayer, false, false);
                }
            }
        }

        public void GetUpdatedMembershipDetails(int? customerId)
        {
            if (customerId != null && customerId > 0)
            {
                // Membership is looked up for the customer within the club of the currently
                // selected course. Nothing happens for a null or non-positive id.
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Parsing and model updates are sent to the UI dispatcher, because the
                        // response arrives in a callback.
                        Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            JObject json = JObject.Parse(xx.Content);
                            String message = json.SelectToken("Message").Value<String>();
                            // Status is read as a string and parsed to a long. Only a value of 1
                            // goes on to update the membership.
                            long status = long.Parse(json.SelectToken("Status").Value<String>());
                            if (status == 1)
                            {
                                var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.CRM.Response>(xx.Content);
                                POSApp.Data.DataModels.CRM.CustomerCourseMemberShip CourseMemberShip;
                                CourseMemberShip = response.Record.CourseMemberShip;
                                if(CourseMemberShip != null && this.viewModel != null && this.viewModel.PlayerList != null)
                                {
                                    // Only the first player with this CustomerId is updated, and
                                    // within it only the customer item whose id matches that
                                    // player's own CustomerId.
                                    var playerDetail = this.viewModel.PlayerList.Where(x => x.CustomerId == customerId).FirstOrDefault();
                                    if(playerDetail != null)
                                    {
                                        var customer = playerDetail.CustomerItems.Where(x=>x.CustomerId == playerDetail.CustomerId).FirstOrDefault();
                                        if(customer != null)
                                        {
                                            customer.CourseMemberShip = CourseMemberShip;
                                            
                                        }

                                    }
                                }

                            }
                        }
                        ));
                    }

                });
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            // After the delete command, the serial entry at PlayerList.Count - 1 is checked, which
            // is the last remaining player. For example, removing one of four players leaves a
            // Count of 3, so index 2 is checked. This assumes the delete has already shrunk
            // PlayerList.
            viewModel.DeleteRowCommand.Execute(viewModel.SelectedPlayer);
            viewModel.PlrSerialNumLst[viewModel.PlayerList.Count - 1].IsChecked = true;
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
            RadGridView grid = (RadGridView)sender;
            var index = grid.Items.IndexOf(((RadRowItem)e.Row).Item);
            PlayerDetail playerDetail = (PlayerDetail)grid.DataContext;
            // ScrollIndex is the 1-based page that holds the row, ceil((index + 1) / PageSize).
            // With a PageSize of 10, index 0 gives 1 and index 10 gives ceil(11 / 10) = 2. When
            // IndexOf returns -1, the result is 0.
            playerDetail.ScrollIndex = (System.Convert.ToInt16(Math.Ceiling(System.Convert.ToDecimal(index + 1) / System.Convert.ToDecimal(playerDetail.PageSize))));
            if (grid.ItemsSource != null)
            {
                // A zero page from a row that was not found is raised to 1 as long as the player
                // has customer items.
                if (playerDetail.ScrollIndex == 0 && playerDetail.CustomerItems.Count > 0)
                {
                    playerDetail.ScrollIndex = 1;
                }
            }

        }

        private void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            RadGridView grid = (RadGridView)sender;
            // The grid's own scroll viewer is found in the visual tree. The furthest offset it can
            // reach is the extent height minus the viewport height.
            var ScrollViewer = grid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
            double verticalOffset = ScrollViewer.VerticalOffset;
            double maxVerticalOffset = (ScrollViewer.ExtentHeight - ScrollViewer.ViewportHeight);

            // The next page loads only when the scroll offset is within a pixel of the maximum
            // offset, meaning the grid is scrolled to the very bottom.
            if (Math.Abs(maxVerticalOffset - verticalOffset) < 1)
            {

                PlayerDetail playerDetail = (PlayerDetail)grid.DataContext;
                // The next page is loaded only while pages remain. SetNextPageToLoad runs first,
                // so that LoadNextPage fetches the advanced page.
                if (playerDetail.CurrentPage < playerDetail.TotalPages)
                {
                    playerDetail.SetNextPageToLoad();
                    playerDetail.LoadNextPage();
                }



            }






        }
    }
}

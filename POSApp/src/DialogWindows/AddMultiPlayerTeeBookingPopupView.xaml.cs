/*
 * Runs a window for booking several players into one tee time, with
 * AddMultiPlayerTeeBookingPopupViewModel held as its DataContext doing the booking work. Each
 * constructor builds the view model before InitializeComponent: one for a new booking over a time
 * range, the other for editing an existing appointment. Handlers pass grid selections, Enter
 * presses, row removals and the typed player count to the view model, and keep the count toggles
 * in PlrSerialNumLst in step with the number of players. Other handlers open a customer profile,
 * write membership details back into matching players, and page each player's customer search grid
 * as it scrolls.
 */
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
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for AddMultiPlayerTeeBookingPopupView.xaml
    /// </summary>
    public partial class AddMultiPlayerTeeBookingPopupView : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Reads and writes DataContext, so whatever sets this property, including an import,
        /// replaces the object the XAML bindings resolve against.
        /// </summary>
        [Import]
        public AddMultiPlayerTeeBookingPopupViewModel viewModel
        {
            get { return this.DataContext as AddMultiPlayerTeeBookingPopupViewModel; }
            set { this.DataContext = value; }
        }

        public AddMultiPlayerTeeBookingPopupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Used for a new booking over a start and end time. The view model is assigned before
        /// InitializeComponent, so bindings find it when the XAML loads.
        /// </summary>
        public AddMultiPlayerTeeBookingPopupView(object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, DateTime startTime, DateTime endTime, ObservableCollection<TeeTimeInterval> TeeTimeIntervals, ReserveTeeViewModel reserveTeeViewModel = null, object rateObj = null)
        {
            EventAggregator = Event;

            viewModel = new AddMultiPlayerTeeBookingPopupViewModel(this, openFrom, Region, Service, Event, holeGroup, startTime, endTime, TeeTimeIntervals, reserveTeeViewModel, rateObj);
            InitializeComponent();
        }

        /// <summary>
        /// Used for editing the booking in editObj. Unlike the other constructor, it passes no
        /// region manager or service locator to the view model.
        /// </summary>
        public AddMultiPlayerTeeBookingPopupView(object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, customAppt editObj, ObservableCollection<TeeTimeInterval> TeeTimeIntervals, ReserveTeeViewModel reserveTeeViewModel = null, object reservedTeeBooking = null)
        {
            EventAggregator = Event;
            viewModel = new AddMultiPlayerTeeBookingPopupViewModel(this, openFrom, Event, holeGroup, editObj, TeeTimeIntervals, reserveTeeViewModel, reservedTeeBooking);
            InitializeComponent();
        }

        private void CloseAddEditTeeBookingPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void AutocompleteRadgrid_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // The selected row is cast with as, so a row that is not CustomerData reaches the view
            // model as null.
            if (viewModel != null)
                viewModel.OnSearchEnterCustomer((sender as RadGridView).SelectedItem as CustomerData);
        }

        private void lstBox_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void lstBox_KeyEnterBack(object sender, KeyEventArgs e)
        {
            // Enter sends null, the same value a selection that is not CustomerData would send.
            if (e.Key == Key.Enter && viewModel != null)
            {
                viewModel.OnSearchEnterCustomer(null);
            }
        }

        private void Textbox_TouchEnter(object sender, TouchEventArgs e)
        {
            // Each touch starts a new process from this fixed Windows path to show the on-screen
            // touch keyboard.
            Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\Ink\TabTip.exe");
        }

        private void btnViewCustomerprofile_Click(object sender, RoutedEventArgs e)
        {
            // The button's CommandParameter carries the PlayerDetail of its row. A missing, zero
            // or negative CustomerId shows the anonymous message instead of a profile.
            var playerDetail = (sender as System.Windows.Controls.Button).CommandParameter as PlayerDetail;
            if (playerDetail.CustomerId != null && playerDetail.CustomerId > 0)
            {
                OpenCustomerProfilePopup(playerDetail.CustomerId.Value);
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
                AddCustomerPopUp objCustomer = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
                objCustomer.Owner = System.Windows.Application.Current.MainWindow;
                // Subscribing before ShowDialog lets profile updates made while the dialog is open
                // refresh the selected player's price through After_Update.
                objCustomer.viewModel.AfterUpdate += After_Update;
                bool? result = objCustomer.ShowDialog();
                // The player's customer is replaced only when the dialog returned false and its
                // general save succeeded. The new CustomerData takes its fields from the profile
                // view model, with GolferID set to 0.
                if (result == false && objCustomer.viewModel.IsGeneralSaveSuccess)
                {
                    CustomerData customer = new CustomerData();
                    customer.LastName = objCustomer.viewModel.Customer.LastName;
                    customer.FirstName = objCustomer.viewModel.Customer.FirstName;
                    customer.Email = objCustomer.viewModel.Customer.Email;
                    customer.MobileNo = objCustomer.viewModel.Customer.MobileNo;
                    customer.GolferID = 0;
                    customer.CustomerId = (int)objCustomer.viewModel.CustomerId;
                    customer.CourseMemberShip = objCustomer.viewModel.CourseMemberShip;
                    if (viewModel != null && viewModel.SelectedPlayer != null)
                    {
                        viewModel.SelectedPlayer.SelectedCustomer = customer;
                    }
                }
            }
        }

        /// <summary>
        /// This is an async void event handler, so the window does not wait for the price request.
        /// It reprices only the selected player, not the whole list.
        /// </summary>
        private async void After_Update(object sender, EventArgs args)
        {
            if (viewModel != null
                && viewModel.SelectedPlayer != null
            )
            {
                await viewModel.GetCustomerPrice(viewModel.SelectedPlayer, false, false);
            }
        }

        public void GetUpdatedMembershipDetails(int? customerId)
        {
            CustomerCourseMemberShip CourseMemberShip = null;
            if (customerId != null && customerId > 0)
            {
                // The request is asynchronous, so this method returns before membership data
                // arrives. A status code other than OK is dropped with no message.
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId,
                xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The callback hands its work to the UI dispatcher, so the player objects,
                        // which the window's bindings read, are changed on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            JObject parsedData = JObject.Parse(xx.Content);
                            string msg1 = parsedData.SelectToken("Message").Value<JValue>().ToString();
                            long Status1 = long.Parse(parsedData.SelectToken("Status").Value<JValue>().ToString());
                            // The response is deserialized as Response only when its Status field
                            // is 1. Any other status leaves the players unchanged.
                            if (Status1 == 1)
                            {
                                var response = JsonConvert.DeserializeObject<Response>(xx.Content);
                                CourseMemberShip = response.Record.CourseMemberShip;
                                if (CourseMemberShip != null
                                    && viewModel != null
                                    && viewModel.PlayerList != null
                                )
                                {
                                    // Only the first player with this customer id is updated, and
                                    // within it only the first CustomerItems entry with the same
                                    // id.
                                    PlayerDetail playerDetail = viewModel.PlayerList
                                        .Where(x => x.CustomerId == customerId).FirstOrDefault();
                                    if (playerDetail != null)
                                    {
                                        var item = playerDetail.CustomerItems
                                            .Where(x => x.CustomerId == playerDetail.CustomerId).FirstOrDefault();
                                        if (item != null)
                                        {
                                            item.CourseMemberShip = CourseMemberShip;
                                        }
                                    }
                                }
                            }
                        }));
                    }
                });
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DeleteRowCommand.Execute(viewModel.SelectedPlayer);
            // After the row is deleted, the count-button matching the new number of players is
            // checked when such a button exists.
            var countIndex = viewModel.PlayerList.Count - 1;
            // For example, if three players remain, countIndex is 2 and the third toggle is
            // checked. If none remain, countIndex is -1 and no toggle changes.
            if (countIndex >= 0 && countIndex < viewModel.PlrSerialNumLst.Count())
                viewModel.PlrSerialNumLst[countIndex].IsChecked = true;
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

        private void TextBox_TextChanged(Object sender, TextChangedEventArgs e)
        {
            var val = 0;
            // Any text that is not a whole number counts as zero. Empty text counts
            // as zero, and values of zero or below are ignored.
            if (!string.IsNullOrEmpty((sender as TextBox).Text))
                int.TryParse((sender as TextBox).Text, out val);
            // Worked cases: "3" checks toggle index 2 and generates three players. "8" clears all
            // five toggles and generates eight. "150" shows the limit message and stops.
            if (val >= 1)
            {
                if (val > 100)
                {
                    MessageBox.Show(@"Could not add more than 100 golfer.");
                    // The count box is reset to 1 and the handler returns, so no players are
                    // generated for the rejected value.
                    Textbox1.Text = "1";
                    return;
                }

                // Counts 1 to 5 map to toggle indexes 0 to 4. Both branches assume PlrSerialNumLst
                // holds at least five entries.
                if (val < 6)
                {
                    viewModel.PlrSerialNumLst[val - 1].IsChecked = true;
                }
                else
                {
                    // No toggle stands for six or more players, so all five are cleared and the
                    // typed number alone sets the count.
                    viewModel.PlrSerialNumLst[0].IsChecked = false;
                    viewModel.PlrSerialNumLst[1].IsChecked = false;
                    viewModel.PlrSerialNumLst[2].IsChecked = false;
                    viewModel.PlrSerialNumLst[3].IsChecked = false;
                    viewModel.PlrSerialNumLst[4].IsChecked = false;
                }
                viewModel.GeneratePlayerHandler(val);
            }
        }

        private void radgridview_RowLoaded_1(object sender, RowLoadedEventArgs e)
        {
            var radgrid = (RadGridView)sender;
            var rowIndex = radgrid.Items.IndexOf(((RadRowItem)e.Row).Item);
            var playerDetail = (PlayerDetail)radgrid.DataContext;
            // Each player's grid has that PlayerDetail as its DataContext. The row's page is
            // ceil((rowIndex + 1) / PageSize), with decimal division so the ceiling is not lost to
            // integer truncation. For example, with PageSize 10, row 0 gives page 1 and row 10
            // gives ceil(11 / 10) = 2.
            playerDetail.ScrollIndex = (int)Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(rowIndex + 1) / Convert.ToDecimal(playerDetail.PageSize)));
            // IndexOf returns -1 for an item not found, which gives page 0. Such a grid is put
            // back on page 1 when it has a source and customer items.
            if (radgrid.ItemsSource != null
                && playerDetail.ScrollIndex == 0
                && playerDetail.CustomerItems.Count > 0
            )
            {
                playerDetail.ScrollIndex = 1;
            }
        }

        private void radgridview_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            var grid = (RadGridView)sender;
            // The scroll offsets are read from the GridViewScrollViewer inside the grid's template
            // rather than from the grid itself.
            var scrollViewer = grid.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();

            var offsetV = scrollViewer.VerticalOffset;
            var maxOffsetV = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            // The next page loads only once the list is scrolled fully to the bottom, where the
            // offset is within a pixel of extent minus viewport.
            if (Math.Abs(maxOffsetV - offsetV) < 1)
            {
                var playerDetail = (PlayerDetail)grid.DataContext;
                var currentPageIndex = playerDetail.CurrentPage;
                var totalPageIndex = playerDetail.TotalPages;
                // These nullable int comparisons are lifted, so a null page value makes the check
                // false and nothing loads.
                if (currentPageIndex < totalPageIndex
                    && currentPageIndex != null
                    && totalPageIndex != null
                    )
                {
                    // SetNextPageToLoad is called before LoadNextPage, so the load uses the page
                    // it has just chosen.
                    playerDetail.SetNextPageToLoad();
                    playerDetail.LoadNextPage();
                }

            }
        }
    }
}

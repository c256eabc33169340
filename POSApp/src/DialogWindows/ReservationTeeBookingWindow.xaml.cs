/*
 * Code-behind for a dialog that books tee reservations. The constructor builds a
 * ReservationTeeBookingViewModel from the shared service locator, the event aggregator and the
 * parent ReservationsViewModel, and stores it as the window's DataContext; every handler reads it
 * back through viewModel. Grid, key and time-picker events push the chosen customer or time slot
 * into the view model and then ask it to recompute prices through GetCustomerPrice. The edit,
 * reserve and check-in buttons run AddteeBookingCommand with null, "Reserve" or "Checkin" and then
 * close the window. The profile popup and the customer grid paging both work on the PlayerDetail
 * rows held in the view model's PlayerList.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls.GridView;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Events;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ReservationTeeBookingWindow.xaml
    /// </summary>
    [Export]
    public partial class ReservationTeeBookingWindow : Window
    {
        #region Import properties
        /// <summary>
        /// Property imports are filled by MEF only after construction, so the constructor cannot
        /// use them. OpenCustomerProfilePopup overwrites EventAggregator with the view model's
        /// aggregator before it uses it.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion Import properties
        /// <summary>
        /// The region manager and locator come from ServiceLocator.Current because the imported
        /// properties are still unset while the constructor runs.
        /// </summary>
        public ReservationTeeBookingWindow(IEventAggregator eventAggregator, ReservationsViewModel reserveTeeViewModel)
        {
            InitializeComponent();
            // DataContext must be set before event wireups happen
            viewModel = new ReservationTeeBookingViewModel(Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IRegionManager>(), Microsoft.Practices.ServiceLocation.ServiceLocator.Current, eventAggregator, reserveTeeViewModel);
        }
        /// <summary>
        /// Backed by DataContext rather than a field, so it returns null whenever DataContext holds
        /// anything other than this view model type, which is why the handlers test viewModel for
        /// null.
        /// </summary>
        [Import]
        public ReservationTeeBookingViewModel viewModel
        {
            get { return this.DataContext as ReservationTeeBookingViewModel; }
            set
            {
                this.DataContext = value;
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void lstBox_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }
        /// <summary>
        /// On Enter, the first candidate in the selected player's CustomerItems becomes its
        /// customer. If the list is empty or null, SelectedCustomer is set to null and the search
        /// text is kept.
        /// </summary>
        private void lstBox_KeyEnterBack(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return && viewModel != null)
            {
                if (viewModel?.SelectedPlayer != null)
                {
                    var customer = viewModel?.SelectedPlayer?.CustomerItems?.FirstOrDefault();
                    if (customer != null)
                    {
                        // Clearing Search stops the candidate list filtering once a customer is
                        // chosen.
                        viewModel.SelectedPlayer.Search = null;
                    }
                    viewModel.SelectedPlayer.SelectedCustomer = customer;
                }
                // Runs for every Enter key, even when no player is selected.
                viewModel.GetCustomerPrice(Convert.ToString(viewModel.ResourseTypeid), viewModel.SelectedPlayer, false);
            }
        }
        /// <summary>
        /// A grid selection that is not a CustomerData, or a cleared selection, gives a null
        /// customer. That keeps the search text and clears the selected player's customer.
        /// </summary>
        private void AutocompleteRadgrid_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            if (viewModel != null)
            {
                var customer = (sender as RadGridView).SelectedItem as CustomerData;
                if (viewModel?.SelectedPlayer != null && customer != null)
                {
                    viewModel.SelectedPlayer.Search = null;
                }
                // The customer is set only when a player is selected.
                if (viewModel?.SelectedPlayer != null)
                    viewModel.SelectedPlayer.SelectedCustomer = customer;
                // The resource type id is passed as text, and false matches the Enter-key path.
                viewModel.GetCustomerPrice(Convert.ToString(viewModel.ResourseTypeid), viewModel?.SelectedPlayer, false);
            }
        }
        private void btnEditBooking_Click(object sender, RoutedEventArgs e)
        {
            // Passes no mode, while the reserve and check-in buttons pass "Reserve" and "Checkin".
            // The window closes as soon as Execute returns.
            viewModel.AddteeBookingCommand.Execute(null);
            this.Close();
        }
        private void btnReserve_Click(object sender, RoutedEventArgs e)
        {
            viewModel.AddteeBookingCommand.Execute("Reserve");
            this.Close();
        }
        private void btnAddBooking_Click(object sender, RoutedEventArgs e)
        {
            viewModel.AddteeBookingCommand.Execute("Checkin");
            this.Close();            
        }

        /// <summary>
        /// The picker's DataContext is the resource row it sits in. That row becomes the selected
        /// one and is repriced for its resource using the first player in PlayerList. If either
        /// time is null, an alert is shown instead, and a picker outside a resource row only
        /// refreshes the total.
        /// </summary>
        private void RadTimePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RadTimePicker timePicker = sender as RadTimePicker;            
            if (viewModel != null)
            {
                var reservationItem = (timePicker.DataContext as ReservationResourcesAndTypesDetail);
                if (reservationItem != null)
                {
                    viewModel.SelectedReservationResourcesAndTypes = timePicker.DataContext as ReservationResourcesAndTypesDetail;
                    if (reservationItem.ReservationStartTime != null && reservationItem.ReservationEndTime != null)
                    {
                        viewModel.GetCustomerPrice(reservationItem.SelectReservationResources.ID.ToString(), viewModel.PlayerList[0], true, true, 0, 0);
                    }
                    else
                    {
                        // BeginInvoke queues the alert, so it appears after the selection change
                        // has finished rather than inside the handler.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("End Time of Reservation should be after start Time of Reservation !");
                        }));
                    }
                }
                else
                {
                    viewModel.UpdateTotalAmount();
                }
            }
        }

        /// <summary>
        /// Repeats RadTimePicker_SelectionChanged step for step.
        /// </summary>
        private void RadTimePicker_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            RadTimePicker timePicker = sender as RadTimePicker;

            if (viewModel != null)
            {
                var reservationItem = (timePicker.DataContext as ReservationResourcesAndTypesDetail);
                if (reservationItem != null)
                {
                    viewModel.SelectedReservationResourcesAndTypes = timePicker.DataContext as ReservationResourcesAndTypesDetail;
                    if (reservationItem.ReservationStartTime != null && reservationItem.ReservationEndTime != null)
                    {
                        viewModel.GetCustomerPrice(reservationItem.SelectReservationResources.ID.ToString(), viewModel.PlayerList[0], true, true, 0, 0);
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert("End Time of Reservation should be after start Time of Reservation !");
                        }));
                    }
                }
                else
                {
                    viewModel.UpdateTotalAmount();
                }
            }
        }
        private void btnViewCustomerprofile_Click(object sender, RoutedEventArgs e)
        {
            // The button's CommandParameter carries the row's PlayerDetail. Only a positive
            // CustomerId opens the profile; a null or zero id shows the anonymous message.
            var playerDetail = (sender as System.Windows.Controls.Button).CommandParameter as PlayerDetail;
            if (playerDetail.CustomerId != null && playerDetail.CustomerId > 0)
            {
                this.OpenCustomerProfilePopup((int)playerDetail.CustomerId);
                return;
            }
            MessageBox.Show("Anonymous customer.");
        }
        /// <summary>
        /// Opens the customer editor modally over the main window. While it is open, each
        /// AfterUpdate raised by its view model reprices the selected player. After it closes, a
        /// saved edit replaces the selected player's customer, and IsSuccess triggers a fresh
        /// membership lookup.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            this.EventAggregator = viewModel.EventAggregator;
            var customerProfile = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
            customerProfile.Owner = System.Windows.Application.Current.MainWindow;
            customerProfile.viewModel.AfterUpdate += After_Update;
            var clickResult = customerProfile.ShowDialog();
            // ShowDialog returns false when the popup closes without DialogResult true. Combined
            // with IsGeneralSaveSuccess, this marks a closed popup whose general details were
            // saved.
            if ((clickResult == false) && (customerProfile.viewModel.IsGeneralSaveSuccess))
            {
                // A new CustomerData is built from the edited fields with GolferID 0, instead of
                // reusing an entry from CustomerItems.
                var selectCustomer = new CustomerData();
                selectCustomer.LastName = customerProfile.viewModel.Customer.LastName;
                selectCustomer.FirstName = customerProfile.viewModel.Customer.FirstName;
                selectCustomer.Email = customerProfile.viewModel.Customer.Email;
                selectCustomer.MobileNo = customerProfile.viewModel.Customer.MobileNo;
                selectCustomer.GolferID = 0;
                selectCustomer.CustomerId = (int)customerProfile.viewModel.CustomerId;
                selectCustomer.CourseMemberShip = customerProfile.viewModel.CourseMemberShip;

                if (viewModel != null && viewModel.SelectedPlayer != null)
                {
                    viewModel.SelectedPlayer.SelectedCustomer = selectCustomer;
                }
            }
            if (customerProfile.viewModel.IsSuccess)
            {
                // Uses the id the popup was opened with, not the popup's CustomerId.
                GetUpdatedMembershipDetails(customerId);
            }
        }
        private void After_Update(object sender, EventArgs args)
        {
            if (viewModel != null && viewModel.SelectedPlayer != null)
            {
                // Leaves GetCustomerPrice's remaining parameters at their defaults, unlike the
                // grid handlers, which pass false.
                viewModel.GetCustomerPrice(Convert.ToString(viewModel.ResourseTypeid), viewModel.SelectedPlayer);
            }
        }
        /// <summary>
        /// Fetches membership for the customer within the selected course's club. Null or
        /// non-positive ids send no request. The response handling is posted to the dispatcher, so
        /// the bound customer entry changes on the UI thread.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            if (customerId != null && customerId > 0)
            {
                POSDataAccess.GetMembershipDetails((long)customerId, ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                {
                    // Any status other than 200 OK is ignored.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The body is read twice: first as a JObject to test Status, then
                            // deserialized into Response for the record. Only a Status of 1 counts
                            // as success.
                            var messageResponse = JObject.Parse(xx.Content);
                            var errMessage = Convert.ToString(((JValue)messageResponse.SelectToken("Message")).Value);
                            if (long.Parse(Convert.ToString(((JValue)messageResponse.SelectToken("Status")).Value)) == 1L)
                            {
                                var result = JsonConvert.DeserializeObject<Response>(xx.Content);
                                var CourseMemberShip = result.Record.CourseMemberShip;
                                if (CourseMemberShip != null && viewModel != null && viewModel.PlayerList != null)
                                {
                                    // Only the first player with this CustomerId is updated.
                                    // Within that player's CustomerItems, the entry with the same
                                    // CustomerId receives the new CourseMemberShip.
                                    var playerDetail = viewModel.PlayerList.Where(x => x.CustomerId == customerId).FirstOrDefault();
                                    if (playerDetail != null)
                                    {
                                        var customer = playerDetail.CustomerItems.Where(x => x.CustomerId == playerDetail.CustomerId).FirstOrDefault();
                                        if (customer != null)
                                            customer.CourseMemberShip = CourseMemberShip;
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
            // The delete runs first, so PlayerList.Count is read afterwards. For example, with 3
            // players left, PlrSerialNumLst[2] is checked.
            viewModel.DeleteRowCommand.Execute(viewModel.SelectedPlayer);
            viewModel.PlrSerialNumLst[viewModel.PlayerList.Count - 1].IsChecked = true;

        }

        private void radgridview_RowLoaded_1(object sender, Telerik.Windows.Controls.GridView.RowLoadedEventArgs e)
        {
            // The sender is a customer grid nested in a player row, and its DataContext is that
            // PlayerDetail.
            RadGridView radGridView = (RadGridView)sender;
            int index = radGridView.Items.IndexOf(e.Row.Item);
            PlayerDetail playerDetails = (PlayerDetail)radGridView.DataContext;
            // Converts the row's index into a 1-based page. With PageSize 10, indexes 0 to 9 give
            // page 1 and index 10 gives ceiling(11/10) = 2. A row not found in Items has index -1,
            // which gives page 0.
            playerDetails.ScrollIndex = Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(index+1) / Convert.ToDecimal(playerDetails.PageSize)));
            if (radGridView.ItemsSource != null)
            {
                // Page 0 is raised to 1 when the player has candidate customers, so the scroll
                // index stays on a real page.
                if (playerDetails.ScrollIndex == 0 && playerDetails.CustomerItems.Count > 0)
                { 
                    playerDetails.ScrollIndex = 1;
                }
            }
        }

        private void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            RadGridView grd = (RadGridView)sender;
            GridViewScrollViewer viewer = grd.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
            double offset = viewer.VerticalOffset;
            // The largest possible vertical offset: an extent of 500 and a viewport of 200 give
            // 300.
            double scrolledTo = viewer.ExtentHeight - viewer.ViewportHeight; 
            // The next page loads within a pixel of the bottom, so a fractional offset that
            // stops short still loads.
            if (Math.Abs(scrolledTo - offset) < 1)
            {
                PlayerDetail playerDetails = (PlayerDetail)grd.DataContext;
                var currentPage = playerDetails.CurrentPage;
                var totalPages = playerDetails.TotalPages;
                // Nothing loads on the last page, for example CurrentPage 3 of TotalPages 3. The
                // page to load is set first, then loaded.
                if (currentPage < totalPages)
                {
                    playerDetails.SetNextPageToLoad();
                    playerDetails.LoadNextPage();
                }
            }
        }
    }   
}

/*
 * Code-behind for a WPF booking dialog that passes user actions to a
 * ReservationBookingAddEditViewModel held as the window's DataContext. Picking a customer by Enter
 * key or grid row sets the selected player's customer and asks the view model for a new price, and
 * the time pickers do the same for a resource row. The save buttons run the booking command, then
 * watch the view model's busy flag and close the window when the server reply carries no error.
 * The profile button opens a modal customer popup and then reloads that customer's membership from
 * the server. The candidate grids work out a page number for each loaded row and load the next
 * page when scrolled to the bottom.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using POSApp.ViewModels;
using Microsoft.Win32;
using POSApp.DialogWindows.Customers;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using System.ComponentModel.Composition;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using Telerik.Windows.Controls;
using System.Windows.Input;
using System.Net;
using Newtonsoft.Json.Linq;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ReservationBookingAddEditWindow.xaml
    /// </summary>
    [Export]
    public partial class ReservationBookingAddEditWindow : Window
    {
            /// <summary>
            /// Backing store for BookingSource; the setter only stores the value.
            /// </summary>
            string _BookingSource;
            [Import]
            public IRegionManager RegionManager { get; set; }
            [Import]
            public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }
            [Import]
            public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }
            public string BookingSource
            {
                get { return _BookingSource; }
                set
                {
                    _BookingSource = value;
                }
            }

        /// <summary>
        /// Only builds the XAML-defined content; the view model reaches the window through the
        /// viewModel property.
        /// </summary>
        public ReservationBookingAddEditWindow(Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator,POSApp.ViewModels.ReservationsViewModel reserveTeeViewModel)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model lives in DataContext, so bindings and handlers share one instance; the
        /// getter gives null when DataContext holds another type.
        /// </summary>
        [Import]
        public ReservationBookingAddEditViewModel viewModel
        {
            get { return this.DataContext as ReservationBookingAddEditViewModel; }
            set { this.DataContext = value; }
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void lstBox_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            
        }

        /// <summary>
        /// On Return, the first candidate in the selected player's list becomes that player's
        /// customer; with no candidates the customer is set to null. Repricing then runs with the
        /// resource type id whether or not a player is selected.
        /// </summary>
        private void lstBox_KeyEnterBack(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && viewModel != null)
            {
                if (viewModel?.SelectedPlayer != null)
                {
                    var selectedValue = viewModel?.SelectedPlayer?.CustomerItems?.FirstOrDefault();
                    if (selectedValue != null)
                    {
                        // Search text is cleared only when a candidate was found, so text that
                        // matched nothing stays in the box.
                        viewModel.SelectedPlayer.Search = null;
                    }
                    viewModel.SelectedPlayer.SelectedCustomer = selectedValue;
                }
                viewModel.GetCustomerPrice(Convert.ToString(viewModel.ResourseTypeid), viewModel.SelectedPlayer);
            }
        }

        /// <summary>
        /// Same steps as the Enter-key handler, but the customer is the grid's selected row; a row
        /// that is not CustomerData clears the player's customer.
        /// </summary>
        private void AutocompleteRadgrid_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            if (viewModel != null && viewModel.SelectedPlayer != null)
            {
                var selectedCustomer = (sender as RadGridView).SelectedItem as CustomerData;
                if (viewModel.SelectedPlayer != null && selectedCustomer != null)
                {
                    viewModel.SelectedPlayer.Search = null;
                }
                viewModel.SelectedPlayer.SelectedCustomer = selectedCustomer;
                viewModel.GetCustomerPrice(Convert.ToString(viewModel.ResourseTypeid), viewModel.SelectedPlayer);

            }
        }
        
        private void btnEditBooking_Click(object sender, RoutedEventArgs e)
        {
            SaveAndClose(null);
        }

        private void btnReserve_Click(object sender, RoutedEventArgs e)
        {
            SaveAndClose("Reserve");
        }

        private void btnAddBooking_Click(object sender, RoutedEventArgs e)
        {
            SaveAndClose("Checkin");
        }

        /// <summary>
        /// Runs the booking command for the mode ("Reserve", "Checkin" or null for a save) and
        /// closes the window once the server has answered without an error. A booking that was
        /// not sent, a refused request or a Status 0 answer leaves the window open.
        /// </summary>
        private void SaveAndClose(string mode)
        {
            viewModel.AddteeBookingCommand.Execute(mode);
            if (!viewModel.IsTeeBookingBusy)
            {
                return;
            }
            // The handler starts as null so the lambda can refer to itself when it unsubscribes.
            System.ComponentModel.PropertyChangedEventHandler answered = null;
            answered = (s, e) =>
            {
                // Reacts only when IsTeeBookingBusy changes to false; other property changes and
                // busy-true notifications are ignored.
                if (e.PropertyName != "IsTeeBookingBusy" || viewModel.IsTeeBookingBusy)
                {
                    return;
                }
                // Unsubscribing first means each save attaches one handler, and later busy cycles
                // are not answered by this one.
                viewModel.PropertyChanged -= answered;
                // Closing goes through the application dispatcher so it runs on the UI thread
                // whichever thread raised the change; ShowErrorMessage is read there, after the
                // reply.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (!viewModel.ShowErrorMessage)
                    {
                        this.Close();
                    }
                }));
            };
            viewModel.PropertyChanged += answered;
        }

        /// <summary>
        /// The picker's DataContext is the resource row. If it is a
        /// ReservationResourcesAndTypesDetail it becomes the selected resource, and with both times
        /// set the first player is repriced for that resource's ID with both flags true. A missing
        /// time posts an alert instead. A picker outside a resource row only recomputes the total.
        /// </summary>
        private void RadTimePicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var editTimepicker = sender as RadTimePicker;
            if (viewModel != null)
            {
                var res = ((editTimepicker as FrameworkElement).DataContext) as ReservationResourcesAndTypesDetail;
                if (res != null)
                {
                    viewModel.SelectedReservationResourcesAndTypes = ((editTimepicker as FrameworkElement).DataContext) as ReservationResourcesAndTypesDetail;
                    if (res.ReservationStartTime != null && res.ReservationEndTime != null)
                    {
                        // PlayerList must hold at least one player, since index 0 is read.
                        viewModel.GetCustomerPrice(res.SelectReservationResources.ID.ToString(), viewModel.PlayerList[0], true, true);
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

        /// <summary>
        /// Same steps as RadTimePicker_SelectionChanged, for the other picker bound to this
        /// handler.
        /// </summary>
        private void RadTimePicker_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            var editTimepicker = sender as RadTimePicker;
            if (viewModel != null)
            {
                var res = ((editTimepicker as FrameworkElement).DataContext) as ReservationResourcesAndTypesDetail;
                if (res != null)
                {
                    viewModel.SelectedReservationResourcesAndTypes = ((editTimepicker as FrameworkElement).DataContext) as ReservationResourcesAndTypesDetail;
                    if (res.ReservationStartTime != null && res.ReservationEndTime != null)
                    {
                        viewModel.GetCustomerPrice(res.SelectReservationResources.ID.ToString(), viewModel.PlayerList[0], true, true);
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

        /// <summary>
        /// CommandParameter carries the row's PlayerDetail; only a positive CustomerId opens the
        /// profile, while null, zero or negative is reported as anonymous.
        /// </summary>
        private void btnViewCustomerprofile_Click(object sender, RoutedEventArgs e)
        {
            PlayerDetail playerDetail = (sender as Button).CommandParameter as PlayerDetail;
            if (playerDetail.CustomerId != null && playerDetail.CustomerId > 0)
            {
                OpenCustomerProfilePopup(playerDetail.CustomerId.Value);
            }
            else
            {
                MessageBox.Show("Anonymous customer.");
            }
        }

        /// <summary>
        /// Opens AddCustomerPopUp modally over the main window, with After_Update hooked so popup
        /// updates reprice the selected player. After it closes, a saved profile is copied into a
        /// new CustomerData for the selected player, and IsSuccess triggers a membership refresh
        /// for the same id.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            // The popup is given the view model's event aggregator, replacing the imported one on
            // this window.
            EventAggregator = viewModel.EventAggregator;
            AddCustomerPopUp customerItemPopup = new AddCustomerPopUp(Convert.ToInt64(customerId), this.EventAggregator);
            customerItemPopup.Owner = Application.Current.MainWindow;
            customerItemPopup.viewModel.AfterUpdate += After_Update;
            bool? dialogResult = customerItemPopup.ShowDialog();
            // The case treated as a saved profile is a false dialog result together with
            // IsGeneralSaveSuccess.
            if (!dialogResult.Value && customerItemPopup.viewModel.IsGeneralSaveSuccess)
            {
                CustomerData customer = new CustomerData();
                customer.LastName = customerItemPopup.viewModel.Customer.LastName;
                customer.FirstName = customerItemPopup.viewModel.Customer.FirstName;
                customer.Email = customerItemPopup.viewModel.Customer.Email;
                customer.MobileNo = customerItemPopup.viewModel.Customer.MobileNo;
                customer.GolferID = 0;
                customer.CustomerId = (int)customerItemPopup.viewModel.CustomerId;
                customer.CourseMemberShip = customerItemPopup.viewModel.CourseMemberShip;
                if (viewModel != null && viewModel.SelectedPlayer != null)
                {
                    viewModel.SelectedPlayer.SelectedCustomer = customer;
                }
            }
            if (customerItemPopup.viewModel.IsSuccess)
            {
                GetUpdatedMembershipDetails(customerId);
            }
        }

        /// <summary>
        /// Reprices the selected player with the resource type id and both flags false, unlike the
        /// time pickers, which pass true.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
            if (viewModel != null && viewModel.SelectedPlayer != null)
            {
                viewModel.GetCustomerPrice(Convert.ToString(viewModel.ResourseTypeid), viewModel.SelectedPlayer,false,false);
            }
        }

        /// <summary>
        /// Requests membership for the customer in the selected course's club; null or non-positive
        /// ids send nothing. Only an HTTP 200 reply is handled, and it is parsed on the UI
        /// dispatcher. The reply must carry a numeric Status; a missing or non-numeric one makes
        /// long.Parse throw inside the dispatched action. Only Status 1 goes on, and the returned
        /// CourseMemberShip is written onto the matching CustomerData; nothing is repriced.
        /// </summary>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            if (customerId != null && customerId > 0)
            {
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) => {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                            var mainJSONObject = JObject.Parse(xx.Content);
                            var message = (string)mainJSONObject.SelectToken("Message");
                            var statusCode = long.Parse((string)mainJSONObject.SelectToken("Status"));
                            if (statusCode == 1)
                            {
                                Response response = JsonConvert.DeserializeObject<Response>(xx.Content);
                                var courseMemberShip = response.Record.CourseMemberShip;
                                if (courseMemberShip != null)
                                {
                                    if (viewModel != null && viewModel.PlayerList != null)
                                    {
                                        // Only the first player row with this customer id is
                                        // updated, and only its candidate whose id equals the
                                        // row's CustomerId.
                                        var playerDetail = viewModel.PlayerList.Where(x => x.CustomerId == customerId).FirstOrDefault();
                                        if (playerDetail != null)
                                        {
                                            var selectedCustomer = playerDetail.CustomerItems.Where(x => x.CustomerId == playerDetail.CustomerId).FirstOrDefault();
                                            if (selectedCustomer != null)
                                            {
                                                selectedCustomer.CourseMemberShip = courseMemberShip;
                                            }
                                        }
                                    }
                                }
                            }
                        }));
                    }
                });
            }
        }

        /// <summary>
        /// After the delete command, the serial-number entry at the new last player position is
        /// checked. For example, 4 players minus one gives Count 3, so PlrSerialNumLst[2] is
        /// checked; this needs at least one player left.
        /// </summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DeleteRowCommand.Execute(viewModel.SelectedPlayer);
            viewModel.PlrSerialNumLst[viewModel.PlayerList.Count - 1].IsChecked = true;

        }

        /// <summary>
        /// Works out the page of the loaded row as ceiling((index + 1) / PageSize). For example,
        /// index 24 with PageSize 10 gives 2.5, so page 3. PageSize must be non-zero, since decimal
        /// division by zero throws.
        /// </summary>
        private void radgridview_RowLoaded_1(object sender, Telerik.Windows.Controls.GridView.RowLoadedEventArgs e)
        {
             Telerik.Windows. Controls.RadGridView radgridview = (Telerik.Windows. Controls.RadGridView)sender;
            var index = radgridview.Items.IndexOf(e.Row.Item);
            PlayerDetail playerDetail = (PlayerDetail)radgridview.DataContext;
            playerDetail.ScrollIndex = Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(index + 1) / Convert.ToDecimal(playerDetail.PageSize)));
            if (radgridview.ItemsSource != null)
            {
                // An item not found gives index -1 and so page 0; when the grid has a source and
                // candidates exist, it is raised to page 1.
                if (playerDetail.ScrollIndex == 0 && playerDetail.CustomerItems.Count > 0)
                {
                    playerDetail.ScrollIndex = 1;
                }
            }
        }

        private void radgridview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
             // The grid's inner GridViewScrollViewer supplies the offsets; the handler needs the
             // grid's DataContext to be the row's PlayerDetail.
             Telerik.Windows.Controls.RadGridView radgridview = (Telerik.Windows.Controls.RadGridView)sender;
           Telerik.Windows.Controls.GridView.GridViewScrollViewer gridViewScrollViewer = ((Telerik.Windows. Controls.DataControl)radgridview).ChildrenOfType<Telerik.Windows.Controls.GridView.GridViewScrollViewer>().FirstOrDefault();
            double verticalPosition = gridViewScrollViewer.VerticalOffset;
            // The maximum offset is extent minus viewport. For example, extent 1200 and viewport
            // 400 give 800, so an offset of 799.5 counts as the bottom.
            double rowsHeight = (gridViewScrollViewer.ExtentHeight - gridViewScrollViewer.ViewportHeight);
            // The next page is requested only when the vertical offset is within a pixel of the
            // maximum offset (extent minus viewport), meaning the list is scrolled to the bottom.
            if (Math.Abs(rowsHeight - verticalPosition) < 1)
            {
                PlayerDetail playerDetail = (PlayerDetail)radgridview.DataContext;
                var currentPage = playerDetail.CurrentPage;
                var totalPages = playerDetail.TotalPages;
                // The next page loads only while pages remain. With CurrentPage 2 of 3 it loads;
                // at 3 of 3 scrolling does nothing.
                if (currentPage < totalPages)
                {
                    // The next page is chosen first, then loaded.
                    playerDetail.SetNextPageToLoad();
                    playerDetail.LoadNextPage();
                }
            }
        }
    }
}

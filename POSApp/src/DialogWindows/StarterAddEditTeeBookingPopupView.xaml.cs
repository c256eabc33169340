/*
 * Runs the WPF dialog for adding or editing a tee booking and hands nearly all of the work to a
 * StarterAddEditTeeBookingPopupViewModel. Each constructor builds that view model and stores it as
 * the window's DataContext. The handlers pass customer search picks and the Enter key to the view
 * model's OnSearchEnterCustomer. A player's customer profile opens in a modal dialog, and a saved
 * profile is copied back onto the selected player, with prices refreshed through the profile's
 * AfterUpdate event. GetUpdatedMembershipDetails fetches membership data in the background and
 * patches the matching player's customer entry on the UI thread.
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
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for StarterAddEditTeeBookingPopupView.xaml
    /// </summary>
    /// 

    [Export]
    public partial class StarterAddEditTeeBookingPopupView : Window
    {

        /// <summary>
        /// Set from the constructor argument, because OpenCustomerProfilePopup passes it on to the
        /// customer profile dialog.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// This will import and resolve the ViewModel
        /// </summary>
        [Import]
        public StarterAddEditTeeBookingPopupViewModel viewModel
        {
            // Returns null whenever the DataContext is not this view model type, which is why the
            // handlers check viewModel for null before using it.
            get
            {
                return this.DataContext as StarterAddEditTeeBookingPopupViewModel;
            }
            set
            {
                // Setting this replaces the DataContext, so every XAML binding in the window now
                // reads from the new view model.
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Constructor for a new booking over a start and end time. The view model is assigned
        /// before InitializeComponent, so the DataContext is already in place when the XAML
        /// elements are created.
        /// </summary>
        public StarterAddEditTeeBookingPopupView(object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, DateTime startTime, DateTime endTime, ObservableCollection<TeeTimeInterval> TeeTimeIntervals, StarterViewModel starterViewModel = null, object rateObj = null)
        {
            EventAggregator = Event;
            viewModel = new StarterAddEditTeeBookingPopupViewModel(this, openFrom, Region, Service, Event, holeGroup, startTime, endTime, TeeTimeIntervals, starterViewModel, rateObj);
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for editing an existing appointment. It uses the view model overload that
        /// takes the appointment object and a possible reserved booking, and it takes no region
        /// manager or service locator.
        /// </summary>
        public StarterAddEditTeeBookingPopupView(object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, starterCustomAppt editObj, ObservableCollection<TeeTimeInterval> TeeTimeIntervals, StarterViewModel starterViewModel = null, object reservedTeeBooking = null)
        {
            EventAggregator = Event;
            viewModel = new StarterAddEditTeeBookingPopupViewModel(this, openFrom, Event, holeGroup, editObj, TeeTimeIntervals, starterViewModel, reservedTeeBooking);
            InitializeComponent();

        }

        /// <summary>
        /// Close Add/Edit  Popup Window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseAddEditTeeBookingPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void AutocompleteRadgrid_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                // Passes the grid's selected row as CustomerData, or null when the selected item
                // is not a CustomerData.
                viewModel.OnSearchEnterCustomer((sender as RadGridView).SelectedItem as CustomerData);
            }
        }

        private void lstBox_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }

        private void lstBox_KeyEnterBack(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (viewModel != null)
                {
                    // Pressing Enter calls the same method with null instead of a selected row.
                    viewModel.OnSearchEnterCustomer(null);
                }
            }
        }

        private void Textbox_TouchEnter(object sender, TouchEventArgs e)
        {
            
                // Each touch on the text box starts the Windows touch keyboard process again.
                Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\Ink\TabTip.exe");
            
        }

        private void btnViewCustomerprofile_Click(object sender, RoutedEventArgs e)
        {
            // The player comes from the CommandParameter bound on the clicked button.
            PlayerDetail playerDetail = (sender as Button).CommandParameter as PlayerDetail;
            // A null CustomerId or one of zero or less counts as anonymous. For example,
            // CustomerId 0 shows the message and opens no profile.
            if (playerDetail.CustomerId != null && playerDetail.CustomerId > 0)
            {
                int customerId = (int)playerDetail.CustomerId;

                OpenCustomerProfilePopup(customerId);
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
                POSApp.DialogWindows.Customers.AddCustomerPopUp customerProfilePopUp = new POSApp.DialogWindows.Customers.AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
                // Owned by the main window, so the modal profile dialog stays above the
                // application.
                customerProfilePopUp.Owner = Application.Current.MainWindow;
                // Subscribed before ShowDialog, so After_Update can refresh prices while the
                // profile dialog is still open.
                customerProfilePopUp.viewModel.AfterUpdate += After_Update;
                // ShowDialog blocks until the profile window closes. It returns false when the
                // window closes without DialogResult set to true, and only that path copies a
                // saved profile back.
                if (customerProfilePopUp.ShowDialog() == false)
                {
                    if (customerProfilePopUp.viewModel.IsGeneralSaveSuccess == true)
                    {
                        // Builds a new CustomerData from the saved profile's name, contact, id and
                        // membership values, with GolferID fixed at 0, and does not change the
                        // existing object.
                        CustomerData updatedCustomer = new CustomerData();
                        updatedCustomer.LastName = customerProfilePopUp.viewModel.Customer.LastName;
                        updatedCustomer.FirstName = customerProfilePopUp.viewModel.Customer.FirstName;
                        updatedCustomer.Email = customerProfilePopUp.viewModel.Customer.Email;
                        updatedCustomer.MobileNo = customerProfilePopUp.viewModel.Customer.MobileNo;
                        updatedCustomer.GolferID = 0;
                        updatedCustomer.CustomerId = (int)customerProfilePopUp.viewModel.CustomerId;
                        updatedCustomer.CourseMemberShip = customerProfilePopUp.viewModel.CourseMemberShip;

                        if (viewModel != null && viewModel.SelectedPlayer != null)
                        {
                            // Replaces the selected customer only when a player is selected.
                            // Otherwise the saved data is dropped.
                            viewModel.SelectedPlayer.SelectedCustomer = updatedCustomer;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An async void event handler, so an exception from GetCustomerPrice is not returned to
        /// the profile dialog that raised the event.
        /// </summary>
        async void After_Update(object sender, EventArgs args)
        {
            if (viewModel != null && viewModel.SelectedPlayer != null)
            {
                await viewModel.GetCustomerPrice(viewModel.SelectedPlayer, false, false);
            }
        }


        /// <summary>
        /// Update customer membership details in Teetime
        /// </summary>
        /// <param name="customerId"></param>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            // Null or non-positive ids make no request.
            if (customerId != null && customerId > 0)
            {
                // The request is scoped to the club of the currently selected course. The
                // callback's work is sent to the UI dispatcher because it changes objects bound to
                // the view.
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // The raw JSON is parsed first to read Status. Only Status 1 goes on
                            // to full deserialization into Response.
                            JObject joResponse = JObject.Parse(xx.Content);

                            var Message = ((JValue)joResponse.SelectToken("Message")).ToString();

                            var Status = long.Parse(((JValue)joResponse.SelectToken("Status")).ToString());

                            if (Status == 1)
                            {
                                Response response = JsonConvert.DeserializeObject<Response>(xx.Content);

                                CustomerCourseMemberShip CourseMemberShip = response.Record.CourseMemberShip;

                                // Nothing is changed when the response has no membership or the
                                // view model or player list is missing.
                                if (CourseMemberShip != null && viewModel != null && viewModel.PlayerList != null)
                                {
                                    // Teetimebooking(xas TeeTime datacontext) and PlaterList(List of playerdetails) updating
                                    PlayerDetail playerDetail = viewModel.PlayerList.Where(x => x.CustomerId == customerId).FirstOrDefault();

                                    if (playerDetail != null)
                                    {
                                        // only updating UI content
                                        var customer_selected_player = playerDetail.CustomerItems.Where(x => x.CustomerId == playerDetail.CustomerId).FirstOrDefault();
                                        // Only the CustomerItems entry with the player's
                                        // CustomerId gets the new membership. For example, a
                                        // player with CustomerId 42 updates only the item whose
                                        // CustomerId is 42.
                                        if (customer_selected_player != null)
                                        {
                                            customer_selected_player.CourseMemberShip = CourseMemberShip;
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
            // Deletes whichever player is currently selected in the view model.
            viewModel.DeleteRowCommand.Execute(viewModel.SelectedPlayer);
            // Runs after the delete so it can use the reduced PlayerList count. With three players
            // left this checks PlrSerialNumLst[2]. If the list is now empty nothing is checked.
            if (viewModel.PlayerList.Count > 0)
            {
                viewModel.PlrSerialNumLst[viewModel.PlayerList.Count - 1].IsChecked = true;
            }
        }

        private void CancelPopUp_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window without saving anything itself.
            Close();
        }

        private void DropDownPopup_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void PART_InputPopup_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void TeeTurnStartTime_TouchEnter(object sender, TouchEventArgs e)
        {
            
                // Starts the Windows touch keyboard when a touch enters the tee turn start time
                // field.
                Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
            
        }
        private void BookingTime_TouchEnter(object sender, TouchEventArgs e)
        {
            
                // Starts the Windows touch keyboard when a touch enters the booking time field.
                Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
            
        }

    }
}

/*
 * Lets staff set an order's customer, tab name, floor-plan table, seat count and owning server,
 * then exposes the choices through properties the caller reads after the dialog closes. The
 * constructor shows the customer, fills the seat list, takes the current table number and starts
 * an asynchronous load of course users. Choosing in the server drop-down sets SelectedUserForTip,
 * and Done turns it into OrderCourseUsers, stores TabName and clears CrossClickedToClose. TabName
 * and OrderCourseUsers are set only by Done, so they stay null when the window is closed any other
 * way.
 */
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Customer = POSApp.Data.DataModels.Customer;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Opens or edits a tab: its customer, name, floor-plan table, number of seats and the server
    /// who owns it. CrossClickedToClose stays true unless Done is pressed.
    /// </summary>
    public partial class TabTableManagementPopup : Window
    {
        private readonly POSOrder order;
        private readonly IEventAggregator eventAggregator;
        private readonly RegisterFloorPlanView registerFloorPlanView;

        public bool CrossClickedToClose { get; private set; } = true;

        public Customer SelectedCustomer { get; private set; }

        public CourseUser SelectedUserForTip { get; set; }

        public ObservableCollection<OrderCourseUser> OrderCourseUsers { get; private set; }

        public string TabName { get; private set; }

        /// <summary>
        /// Reads and writes the text box directly, so a table picked on the floor plan and one
        /// typed by hand end up in the same place.
        /// </summary>
        public string TableNumber
        {
            get { return textTableNumber.Text; }
            set { textTableNumber.Text = value; }
        }

        public TabTableManagementPopup(Customer customer, POSOrder order, IEventAggregator eventAggregator, RegisterFloorPlanView registerFloorPlanView, bool isNewOrder)
        {
            InitializeComponent();
            this.order = order;
            this.eventAggregator = eventAggregator;
            this.registerFloorPlanView = registerFloorPlanView;
            SelectedCustomer = customer;
            ShowCustomer();
            // Range(0, 21) yields the 21 values 0 to 20, and index 0 preselects zero seats.
            SeatNumersListDropDown.ItemsSource = Enumerable.Range(0, 21).ToList();
            SeatNumersListDropDown.SelectedIndex = 0;
            // Seats are only added when the tab is opened.
            SeatNumersListDropDown.IsEnabled = isNewOrder;
            // Null when the application has no floor-plan view, which leaves the box empty.
            TableNumber = ApplicationData.Instance.RegisterFloorPlanView?.TableNumber;
            LoadEmployees();
        }

        private void ShowCustomer()
        {
            txtCustomer.Text = SelectedCustomer == null ? string.Empty : $"{SelectedCustomer.FirstName} {SelectedCustomer.LastName}";
        }

        private void LoadEmployees()
        {
            // The result arrives in a callback, so the drop-down is filled through the dispatcher;
            // a non-OK status returns quietly and leaves the list empty.
            DataAccess.GetCourseUsers(DataAccess.GetClub().ClubId, x =>
            {
                if (x.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var result = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (result?.Record == null)
                    {
                        return;
                    }
                    var users = new ObservableCollection<CourseUser>(result.Record);
                    EmployeeDropDown.ItemsSource = users;
                    // The order's first course user wins, then an already chosen
                    // SelectedUserForTip, else nothing; an ID with no match in the loaded list
                    // also selects nothing.
                    long? adminId = order?.OrderCourseUsers?.FirstOrDefault()?.AdminUserId;
                    EmployeeDropDown.SelectedItem = adminId != null ? users.FirstOrDefault(u => u.ID == adminId) : SelectedUserForTip != null ? users.FirstOrDefault(u => u.ID == SelectedUserForTip.ID) : null;
                }));
            });
        }

        private void EmployeeDropDown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also runs when LoadEmployees preselects an item, so the preselection reaches
            // SelectedUserForTip.
            SelectedUserForTip = EmployeeDropDown.SelectedItem as CourseUser;
        }

        private void SelectCustomer_Click(object sender, RoutedEventArgs e)
        {
            var selectCustomer = new AddSelectCustomerPopupView(SelectedCustomer, order, eventAggregator) { Owner = this };
            selectCustomer.ShowDialog();
            // The child dialog's customer is taken only when it was not closed with its cross.
            if (!selectCustomer.crossClickedToClose)
            {
                SelectedCustomer = selectCustomer.Customer;
                ShowCustomer();
            }
        }

        private void FloorPlan_Click(object sender, RoutedEventArgs e)
        {
            // The view passed in is preferred, with the application-wide floor plan as fallback.
            var floorPlan = registerFloorPlanView ?? ApplicationData.Instance.RegisterFloorPlanView;
            if (floorPlan == null)
            {
                return;
            }
            floorPlan.TabTableManagementPopup = this;
            var window = new Window { Content = floorPlan, Owner = this, Width = 900, Height = 650, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            window.ShowDialog();
            // A WPF element has only one parent, so the shared floor-plan view is detached before
            // it is hosted again.
            window.Content = null;
            TableNumber = floorPlan.TableNumber;
        }

        private void DoneBtn_Click(object sender, RoutedEventArgs e)
        {
            TabName = textTabName.Text;
            // A fresh list on each Done; it stays empty when no server is chosen.
            OrderCourseUsers = new ObservableCollection<OrderCourseUser>();
            if (SelectedUserForTip != null)
            {
                OrderCourseUsers.Add(new OrderCourseUser
                {
                    Id = 0,
                    AdminUserId = SelectedUserForTip.ID,
                    UserName = SelectedUserForTip.UserName,
                    EmployeeColor = SelectedUserForTip.EmployeeColor
                });
            }
            CrossClickedToClose = false;
            Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CrossClickedToClose = true;
            Close();
        }
    }
}

/*
 * Code-behind for three customer popups and a plain profile model. Each window keeps its view
 * model in DataContext through a viewModel property that casts it back and returns null if the
 * context holds another type. The tee booking popup closes when an aggregated close event arrives.
 * The address popup chooses which controls to show by the constructor used, and the profile popup
 * loads further history pages when its grids are scrolled to the bottom.
 */
using POSApp.Events;
using POSApp.ViewModels;
using POSApp.ViewModels.CRM;
using POSApp.Views.CRM;
using Microsoft.Practices.Prism.Events;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;

namespace POSApp.DialogWindows.Customers
{
    /// <summary>
    /// Interaction logic for TeeBookingAddCustomerPopup.xaml
    /// </summary>
    public partial class TeeBookingAddCustomerPopup : Window
    {
        public TeeBookingAddCustomerPopup(PlayerDetail player, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new TeeBookingAddCustomerPopupViewModel(player, eventAggregator);
            // Every open instance receives this event, so only the active window acts on it. The
            // event payload becomes the DialogResult, which needs the window to have been opened
            // with ShowDialog.
            eventAggregator.GetEvent<EventTeeBookingAddCustomerClose>().Subscribe(x => {
                if (this.IsActive)
                {
                    this.DialogResult = x;
                    this.Close();
                }
            });
        }

        public TeeBookingAddCustomerPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as TeeBookingAddCustomerPopupViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MembershipCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes with a true result, unlike CloseBtn_Click, which closes without setting one.
            this.DialogResult = true; ;
            this.Close();
        }
    }

    public partial class CustomerEditAddressPopup : Window
    {
        private long customerId;

        /// <summary>
        /// The customer and vendor constructors hide the address type controls; only the
        /// constructor taking isCustomerAddress shows them.
        /// </summary>
        public CustomerEditAddressPopup(Data.DataModels.CRM.Address address, long customerId, bool isAddCustomerOnFly = false)
        {
            InitializeComponent();
            this.AddressTypeText.Visibility = Visibility.Collapsed;
            this.AddressTypeCombo.Visibility = Visibility.Collapsed;
            viewModel = new CustomerEditAddressPopupViewModel(address, customerId, isAddCustomerOnFly);
            this.DataContext = viewModel;
        }

        public CustomerEditAddressPopup(Data.DataModels.CRM.Address address, long vendorId, string type)
        {
            InitializeComponent();
            this.AddressTypeText.Visibility = Visibility.Collapsed;
            this.AddressTypeCombo.Visibility = Visibility.Collapsed;
            viewModel = new CustomerEditAddressPopupViewModel(address, vendorId, type);
            this.DataContext = viewModel;
        }

        public CustomerEditAddressPopup(Data.DataModels.CRM.Address customerAddress, bool isCustomerAddress)
        {
            InitializeComponent();
            this.AddressTypeText.Visibility = Visibility.Visible;
            this.AddressTypeCombo.Visibility = Visibility.Visible;
            viewModel = new CustomerEditAddressPopupViewModel(customerAddress, isCustomerAddress);
            this.DataContext = viewModel;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public CustomerEditAddressPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as CustomerEditAddressPopupViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }
    }

    public partial class CustomerProfilePopup : Window
    {
        int currentpage;

        int totalpages = 1;
        int currentpagePlayingHistory;
        int totalpagesPlayingHistory = 1;
        object data;
        /// <summary>
        /// Only this constructor copies the page counters from the view model; the others leave
        /// both current pages at 0 and both totals at 1.
        /// </summary>
        public CustomerProfilePopup()
        {
            InitializeComponent();
            viewModel = new CustomerProfilePopupViewModel();
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
            currentpagePlayingHistory = viewModel.CurrentPagePlayingHistory;
            totalpagesPlayingHistory = viewModel.TotalPagesPlayingHistory;
        }

        public CustomerProfilePopup(Data.DataModels.Settings.Membership memb)
        {
            InitializeComponent();
            viewModel = new CustomerProfilePopupViewModel(memb);
            this.DataContext = viewModel;
        }

        public CustomerProfilePopup(object data)
        {
            this.data = data;
            InitializeComponent();
            viewModel = new CustomerProfilePopupViewModel(data);
            this.DataContext = viewModel;
        }

        public CustomerProfilePopupViewModel viewModel
        {
            get
            {
                return this.DataContext as CustomerProfilePopupViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Loads the next purchase history page when the grid reaches the bottom. A pending
        /// ShouldScrollToTop request is handled first: the flag is cleared, the view jumps to the
        /// top and no page loads on that event.
        /// </summary>
        private void purchaseHistoryGrid_ScrollChanged(object sender, RoutedEventArgs e)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(purchaseHistoryGrid);
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }
            Double scrollbarValue = scrollViewer.VerticalOffset;
            // The largest scroll offset: with an extent of 1200 and a viewport of 400 the next
            // page loads once VerticalOffset reaches 800. A negative value means the content fits
            // without scrolling, which also triggers a load.
            Double actualHeight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            if (actualHeight < 0 || scrollbarValue == actualHeight)
            {
                // Loading stops once CurrentPage reaches TotalPages; IsBusy is raised before
                // GetNextPage is called.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.IsBusy = true;
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
        }

        /// <summary>
        /// Uses the same paging rule with the playing history counters. Both grids share one
        /// ShouldScrollToTop flag, so whichever handler runs first consumes it.
        /// </summary>
        private void PlayingHistoryGrid_ScrollChanged(object sender, RoutedEventArgs e)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(playingHistoryDataGrid);
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }
            Double scrollbarValue = scrollViewer.VerticalOffset;
            Double actualHeight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            if (actualHeight < 0 || scrollbarValue == actualHeight)
            {
                if (viewModel.CurrentPagePlayingHistory < viewModel.TotalPagesPlayingHistory)
                {
                    viewModel.IsBusy = true;
                    viewModel.GetNextPagePlayingHistory();
                    currentpagePlayingHistory++;
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree: each child is checked, then its own descendants,
        /// before the next sibling. Returns the first match of the requested type, or null when
        /// there is none.
        /// </summary>
        static childItem GetVisualChild<childItem>(DependencyObject parent) where childItem : Visual
        {
            childItem child = default(childItem);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as childItem;
                if (child == null)
                {
                    child = GetVisualChild<childItem>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Builds the text as it would be after the keystroke by inserting the typed characters at
        /// the caret, and blocks the input when that text is not a plain decimal. The pattern
        /// accepts digits with at most one dot, such as "12", "12.", ".5" or "12.5". Typing a dot
        /// after "12.5" gives "12.5.", which fails, so Handled is set true and the dot is dropped.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
    }

    /// <summary>
    /// All fields are strings, including the amount, discount, user count and order date, so this
    /// class does no parsing or formatting.
    /// </summary>
    public class CustomerProfilePopupModel
    {
        public string MemberName { get; set; }
        public string MemberNo { get; set; }
        public string Description { get; set; }
        public string Amount { get; set; }
        public string Discount { get; set; }
        public string Frequency { get; set; }
        public string GroupName { get; set; }
        public string NoOfUsers { get; set; }
        public string OrderId { get; set; }
        public string OrderDate { get; set; }
        public string MemberId { get; set; }
        public string PaymentType { get; set; }
    }
}

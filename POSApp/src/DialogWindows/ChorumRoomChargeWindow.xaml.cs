using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Dialog window for Fennotra Chorum room charge posting
    /// </summary>
    public partial class ChorumRoomChargeWindow : Window, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Private fields

        private ChorumRoomChargeDialogResult result;

        private decimal totalAmount;

        private HotelGuest selectedGuest;

        private ObservableCollection<HotelGuest> searchResults;

        private POSOrder posOrder;

        private int? registerTabNumber;

        private bool isBusy = false;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the result of the dialog
        /// </summary>
        public ChorumRoomChargeDialogResult Result
        {
            get { return result; }
            private set { result = value; }
        }

        /// <summary>
        /// Gets or sets the total bill amount
        /// </summary>
        public decimal TotalAmount
        {
            get { return totalAmount; }
            // No change notification is raised here; LabelBillAmount is written once from the
            // constructor argument, so setting TotalAmount later does not update the label.
            set { totalAmount = value; }
        }

        /// <summary>
        /// Gets or sets the selected hotel guest
        /// </summary>
        public HotelGuest SelectedGuest
        {
            get { return selectedGuest; }
            set
            {
                selectedGuest = value;
                RaisePropertyChanged("SelectedGuest");
            }
        }

        /// <summary>
        /// Gets or sets the search results
        /// </summary>
        public ObservableCollection<HotelGuest> SearchResults
        {
            get { return searchResults; }
            set
            {
                searchResults = value;
                RaisePropertyChanged("SearchResults");
            }
        }

        /// <summary>
        /// Gets or sets the POS order
        /// </summary>
        public POSOrder POSOrder
        {
            get { return posOrder; }
            set
            {
                posOrder = value;
                RaisePropertyChanged("POSOrder");
            }
        }

        /// <summary>
        /// Gets or sets the register tab number
        /// </summary>
        public int? RegisterTabNumber
        {
            get { return registerTabNumber; }
            set
            {
                registerTabNumber = value;
                RaisePropertyChanged("RegisterTabNumber");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the window is busy
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ChorumRoomChargeWindow class
        /// </summary>
        public ChorumRoomChargeWindow(Decimal totalAmount, int aRegisterTabNumber, POSOrder aPOSOrder)
        {
            InitializeComponent();
            // The window is its own DataContext, so bindings resolve against these properties, and
            // the RaisePropertyChanged calls in the setters keep them refreshed.
            this.DataContext = this;
            this.POSOrder = aPOSOrder;
            this.RegisterTabNumber = aRegisterTabNumber;

            this.TotalAmount = totalAmount;
            // F2 always shows two decimals, so 12.5 becomes "Amount to Charge: $12.50" and 3.456
            // becomes "$3.46".
            this.LabelBillAmount.Content = "Amount to Charge: $" + totalAmount.ToString("F2");
            // Result stays Cancel unless OK succeeds with a guest selected, so closing the window
            // any other way, including the title bar, reports Cancel.
            this.Result = ChorumRoomChargeDialogResult.Cancel;
            this.SearchResults = new ObservableCollection<HotelGuest>();

            TextBoxSearchCriteria.Focus();
        }

    #endregion

    #region Event Handlers

        /// <summary>
        /// Handles the click event of the Search button
        /// </summary>
        private void Search_Click(object sender, RoutedEventArgs e)
        {
            PerformSearch();
        }

        /// <summary>
        /// Handles the text changed event of the search criteria text box
        /// </summary>
        private void TextBoxSearchCriteria_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clear error message when user starts typing
            HideError();
        }

        /// <summary>
        /// Handles the selection changed event of the Hotel Guest Search Data Grid
        /// </summary>
        private void HotelGuestSearchDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (HotelGuestSearchDataGrid.SelectedItem != null)
            {
                // The cast skips any selected row that is not a HotelGuest, which leaves the
                // previous selection in place.
                HotelGuest guest = HotelGuestSearchDataGrid.SelectedItem as HotelGuest;
                if (guest != null)
                {
                    SelectedGuest = guest;
                    // The lower grid always shows only the chosen guest, in a fresh one-item
                    // collection. Clearing the upper grid's selection does not clear
                    // SelectedGuest.
                    ObservableCollection<HotelGuest> selectedGuestCollection = new ObservableCollection<HotelGuest> { guest };
                    SelectedGuestDataGrid.ItemsSource = selectedGuestCollection;
                    HideError();
                }
            }
        }

        /// <summary>
        /// Handles the click event of the Ok button
        /// </summary>
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            ProcessRoomCharge();
        }

        /// <summary>
        /// Handles the click event of the Close button
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Result = ChorumRoomChargeDialogResult.Cancel;
            this.Close();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Performs the guest search
        /// </summary>
        private void PerformSearch()
        {
            // Hide error first
            HideError();

            // Validate search criteria
            if (string.IsNullOrWhiteSpace(TextBoxSearchCriteria.Text))
            {
                ShowError("Please enter search criteria.");
                TextBoxSearchCriteria.Focus();
                return;
            }

            // Get selected search field from dropdown
            var selectedItem = ComboBoxSearchField.SelectedItem as System.Windows.Controls.ComboBoxItem;
            // This is null when nothing is chosen in the dropdown, and the search is then sent
            // with a null field.
            string searchField = selectedItem?.Content.ToString();
            // Only leading and trailing spaces are removed, because whitespace-only input was
            // already rejected above.
            string searchValue = TextBoxSearchCriteria.Text.Trim();

            // Clear previous search results
            this.SearchResults = new ObservableCollection<HotelGuest>();
            this.IsBusy = true;

            try
            {
                // Get guests from Fennotra Chorum API
                ObservableCollection<HotelGuest> results = null;

                // A null SelectedCourse or Club throws here and is reported by the catch below.
                // The response is handled in a callback that posts every control and property
                // change to the UI dispatcher.
                POSApp.Data.Repository.POSDataAccess.GetFennotraChorumGuests(ApplicationData.Instance.SelectedCourse.Club.ClubId, searchValue, searchField, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<POSApp.Data.DataModels.FennotraChorumGuestResponse>(x.Content);
                            // A hit needs Status 1 and at least one record. Any other status, a
                            // null body or an empty list shows the not-found message and hides the
                            // grid.
                            if (response != null && response.Status == 1 && response.Record != null && response.Record.Count > 0)
                            {
                                results = new ObservableCollection<POSApp.Data.DataModels.HotelGuest>(response.Record);
                                // After the async call completes and results are processed
                                if (results != null && results.Count > 0)
                                {
                                    // Update the SearchResults observable collection
                                    this.SearchResults = results;

                                    // Explicitly set the ItemsSource to ensure the DataGrid updates
                                    this.HotelGuestSearchDataGrid.ItemsSource = this.SearchResults;
                                    this.HotelGuestSearchDataGrid.Visibility = Visibility.Visible;

                                    // Select the first result
                                    if (results.Count == 1)
                                    {
                                        // A single match is selected automatically, which fills
                                        // SelectedGuest and the lower grid through the selection
                                        // handler. With several matches, staff must pick one.
                                        this.HotelGuestSearchDataGrid.SelectedIndex = 0;
                                    }
                                }
                                else
                                {
                                    ShowError("No guests found matching the search criteria.");
                                    this.HotelGuestSearchDataGrid.Visibility = Visibility.Collapsed;

                                    // Clear the selection before setting empty list
                                    this.SearchResults = new ObservableCollection<HotelGuest>();
                                    this.HotelGuestSearchDataGrid.ItemsSource = null;
                                }
                            }
                            else
                            {
                                ShowError("No guests found matching the search criteria.");
                                this.HotelGuestSearchDataGrid.Visibility = Visibility.Collapsed;

                                // Clear the selection before setting empty list
                                this.SearchResults = new ObservableCollection<HotelGuest>();
                                this.HotelGuestSearchDataGrid.ItemsSource = null;
                            }

                            this.IsBusy = false;
                        }));

                        // Only a 200 response reaches the result handling. Any other status
                        // clears IsBusy, shows an error and clears the guest grid.
                        return;
                    }

                    // Handle error response
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ShowError("Error searching for guests: " + (x.ErrorMessage ?? x.StatusCode.ToString()));
                        this.HotelGuestSearchDataGrid.Visibility = Visibility.Collapsed;
                        this.SearchResults = new ObservableCollection<HotelGuest>();
                        this.HotelGuestSearchDataGrid.ItemsSource = null;
                        this.IsBusy = false;
                    }));
                });
            }
            catch (Exception ex)
            {
                // This catches exceptions raised while starting the request, such as a missing
                // course or club.
                ShowError("Error searching for guests: " + ex.Message);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Processes the room charge posting
        /// </summary>
        private void ProcessRoomCharge()
        {
            // Validate selection
            if (SelectedGuest == null)
            {
                // Without a guest the dialog stays open and Result remains Cancel.
                ShowError("Please search and select a guest before proceeding.");
                TextBoxSearchCriteria.Focus();
                return;
            }

            // Hide error
            HideError();

            // Set result and close
            this.Result = ChorumRoomChargeDialogResult.Ok;
            // Result is set before Close, so the caller reads Ok once the window has closed.
            this.Close();
        }

        /// <summary>
        /// Shows an error message
        /// </summary>
        private void ShowError(string message)
        {
            LabelErrorMessage.Content = message;
            LabelErrorMessage.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides the error message
        /// </summary>
        private void HideError()
        {
            LabelErrorMessage.Content = string.Empty;
            LabelErrorMessage.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}

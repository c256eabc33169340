/*
 * Lets the cashier pick a hotel room to charge, either through a SelectRoomDetails dialog or by
 * typing a room number that is looked up with POSDataAccess.Search. The chosen or first returned
 * record is stored in selectedRoom and shown in TSWdatagrid. Search results arrive in a callback,
 * and the grid and spinner updates there are queued onto the application dispatcher. The OK
 * command closes this window first and then opens a modal TSWTransactionProcessPopup, which stays
 * reachable through TransactionProcessPopup.
 */
using log4net;
using Microsoft.Practices.Prism.Commands;
using MTSCRANET;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Telerik.Windows.Controls;

using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for TSWPaymentOption.xaml
    /// </summary>

    [Export]
    public partial class TSWPaymentOption : Window, INotifyPropertyChanged
    {
        [Import]
        public TSWPaymentOptionViewModel viewModel
        {
            // Reads whatever was last put in DataContext; the constructor sets a new
            // TSWPaymentOptionViewModel there.
            get { return this.DataContext as TSWPaymentOptionViewModel; }
            set { this.DataContext = value; }
        }
        #region Property
        public ICommand OKButtonCommand { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            // Raises the event only when a handler is subscribed.
            if (this.PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        private EventHandler eventHandler { get; set; }
        #region "Private Properties"
        private TSWResponseBody selectedRoom;


        private TSWResponseBody selectedRoomDetails;


        private MTSCRA m_SCRA;

        private List<MTSCRA> m_SCRAList;
        #endregion
        private TSWPaymentOptionViewModel tSWPaymentOptionViewModel = new TSWPaymentOptionViewModel();

        #region Public Properties
        /// <summary>
        /// The setter raises a change for the name "selectedRoom". InitiateSearch and OnSearch
        /// write the field directly, so those writes raise no notification.
        /// </summary>
        public TSWResponseBody SelectedRoom
        {
            get { return selectedRoom; }
            set
            {
                selectedRoom = value;
                RaisePropertyChanged("selectedRoom");
            }
        }

        #endregion
        public TSWPaymentOption()
        {
            InitializeComponent();
            this.DataContext = new TSWPaymentOptionViewModel();
            // OKButtonCommand runs OKButton, which closes this window before opening the progress
            // popup.
            OKButtonCommand = new DelegateCommand(OKButton);
        }
        #endregion
        private void Search_Click(object sender, RoutedEventArgs e)
        {
            InitiateSearch(SearchTWS.Text);
        }
        public void StopSwipeDetection()
        {
            // Closes each device in m_SCRAList and does nothing when the list is null or empty.
            if (m_SCRAList != null && m_SCRAList.Count > 0)
            {
                m_SCRAList.ForEach(s => s.closeDevice());
            }
        }
        private void InitiateSearch(string aSearchString)
        {
            // Opens the room picker modally, seeded with the text box contents. Control returns
            // here only after the picker is closed.
            SelectRoomDetails _selectRoomDetails = new SelectRoomDetails(SearchTWS.Text);
            _selectRoomDetails.ShowDialog();
            if (_selectRoomDetails != null)
            {
                // When no room was picked, the null room number leaves the text box empty.
                this.SearchTWS.Text = _selectRoomDetails.SelectedRoomDetails?.roomNumber;
                if (_selectRoomDetails.SelectedRoomDetails != null)
                {
                    this.selectedRoom = _selectRoomDetails.SelectedRoomDetails;
                    List < TSWResponseBody > _selectedRoomDetails=new List<TSWResponseBody>();
                    _selectedRoomDetails.Add(this.selectedRoom);
                    // The grid is bound to a one-element list that holds only the picked room.
                    TSWdatagrid.ItemsSource = _selectedRoomDetails.ToList();
                }

            }
        }


        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Use_Click(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only input gets a prompt, and no search is made.
            if (string.IsNullOrWhiteSpace(SearchTWS.Text))
            {
                MessageBox.Show("Please Enter Room Number");
            }
            else
            {
                OnSearch(SearchTWS.Text);
            }
        }
        /// <summary>
        /// Shows the spinner, checks that the text parses as an int, and then requests page 1, up
        /// to 50 rows, with an empty last name for the club of the selected course. For example,
        /// "12A" fails the parse, so the spinner is hidden and a warning is shown. "12" passes, and
        /// the original string is sent.
        /// </summary>
        public void OnSearch(string _searchRoomNO)
        {
            try
            {
                refreshLogo.Visibility = Visibility.Visible;

                int RowsPerPage = 50;
                int PageNo = 1;
                long ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                string searchLastName = string.Empty;
                TSWResponseBody record = new TSWResponseBody();
                int roomNo;
                if (!int.TryParse(_searchRoomNO, out roomNo))
                {
                    refreshLogo.Visibility = Visibility.Collapsed;
                    MessageBox.Show("Please enter valid room number..!", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                POSDataAccess.Search(_searchRoomNO, searchLastName, ClubId, PageNo, RowsPerPage, (xx) =>
                {
                    // Only HTTP 200 is parsed. A TswRoomResponseData Status of 1 means success;
                    // any other Status shows the server's Message.
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {

                        TswRoomResponseData responseBody = JsonConvert.DeserializeObject<TswRoomResponseData>(xx.Content);
                        if (responseBody.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                // Record is turned back into text and deserialized a second time
                                // as TswRoomResponse, whose result list fills the grid.
                                var result = JsonConvert.DeserializeObject<TswRoomResponse>(responseBody.Record.ToString());
                                ObservableCollection<TSWResponseBody> s = new ObservableCollection<TSWResponseBody>(result.result);
                                TSWdatagrid.ItemsSource = s.ToList(); 
                                // When three rooms come back, the grid lists all three and
                                // selectedRoom becomes the first. An empty list hides the spinner
                                // and shows "Record not found".
                                if(s != null && s.Count > 0)
                                {
                                    selectedRoom = s[0];
                                }
                                refreshLogo.Visibility = Visibility.Collapsed;
                                if (s == null || s.Count() == 0)
                                {
                                    refreshLogo.Visibility = Visibility.Collapsed;
                                    MessageBox.Show("Record not found..!", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                            }));
                        }
                        else
                        {
                            MessageBox.Show(responseBody.Message);
                        }
                    }
                    else
                    {
                        // Any HTTP status other than OK shows a generic Telerik alert through the
                        // dispatcher.
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() => { RadWindow.Alert(@"Something went wrong"); }));
                    }
                });
            }
            catch (Exception ex)
            {
                // Shows exceptions raised while preparing or issuing the search in an error box
                // titled with the AppDisplayName setting.
                MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The progress notice shown while the room is charged; the register closes it when the
        /// answer arrives (OrderViewModel.PlaceOrderWithTswPay).
        /// </summary>
        public TSWTransactionProcessPopup TransactionProcessPopup { get; private set; }

        /// <summary>
        /// This window closes first. The progress popup then blocks in ShowDialog until it is
        /// closed.
        /// </summary>
        private void OKButton()
        {
            this.Close();
            // Assigned before ShowDialog blocks, so other code can reach the popup while it is
            // open.
            TransactionProcessPopup = new TSWTransactionProcessPopup();
            TransactionProcessPopup.ShowDialog();
        }
    }
}

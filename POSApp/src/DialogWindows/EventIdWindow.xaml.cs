/*
 * A dialog that asks the cashier for an event id and reports the outcome through Result and
 * EventId once it closes. The id can be typed in, or picked in a SearchEventWindow, which copies
 * the chosen event's ID into the text box. The constructor stores the order, the register tab and
 * the event aggregator, and presets Result to Cancel. Only a non-blank OK press changes Result; it
 * trims the text into EventId before closing. The key handlers let Enter move focus forward, so
 * Enter in the text box lands on the OK button instead of confirming at once.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for EventIdWindow.xaml
    /// </summary>
    [Export]
    public partial class EventIdWindow : Window
    {
        /// <summary>
        /// [Import] marks these three for MEF composition; the constructor also assigns
        /// eventAggregator itself from its argument.
        /// </summary>
        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }
        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator { get; set; }


        private EventIdDialogResult result;
        /// <summary>
        /// The caller reads this after ShowDialog returns; the private setter leaves the decision
        /// to this window's own handlers.
        /// </summary>
        public EventIdDialogResult Result
        {
            get { return result; }
            private set { result = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when something has subscribed, so setting these properties with no
        /// listener is a no-op beyond storing the value.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        string eventId;
        /// <summary>
        /// Only ButtonOk_Click sets this, so it holds a value only when Result is Ok.
        /// </summary>
        public string EventId
        {
            get { return eventId; }
            private set { eventId = value; }
        }

        private string aPIUserTokenValue = "";
        public string APIUserTokenValue
        {
            get { return aPIUserTokenValue; }
            set
            {
                aPIUserTokenValue = value;
                RaisePropertyChanged("APIUserTokenValue");
            }
        }

        #region API user token

        CustomerProfile _CustomerProfileDetails;
        public CustomerProfile CustomerProfileDetails
        {
            get
            {
                return _CustomerProfileDetails;
            }

            set
            {
                _CustomerProfileDetails = value;
                RaisePropertyChanged("CustomerProfileDetails");
            }
        }

        ObservableCollection<CourseCustomer> listRecord;
        public ObservableCollection<CourseCustomer> ListRecord
        {
            get { return listRecord; }
            set
            {
                listRecord = value;
                RaisePropertyChanged("ListRecord");
            }
        }

        POSOrder pOSOrder;
        public POSOrder POSOrder
        {
            get { return pOSOrder; }
            set
            {
                pOSOrder = value;
                RaisePropertyChanged("POSOrder");
            }
        }

        #endregion
        int? _RegisterTabNumber;
        public int? RegisterTabNumber
        {
            get
            {
                return _RegisterTabNumber;
            }
            set
            {
                _RegisterTabNumber = value;
                RaisePropertyChanged("RegisterTabNumber");
            }
        }

        public EventIdWindow(string searchText, IEventAggregator EventAggregator, int? aRegisterTabNumber, POSOrder aPOSOrder)
        {
            eventAggregator = EventAggregator;
            InitializeComponent();

            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;

            // Presetting Cancel means closing through the close button or the title bar reports
            // Cancel without any extra handler.
            Result = EventIdDialogResult.Cancel;
        }


        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            var eventId = TextBoxEventId.Text;
            // Blank or whitespace-only input, such as "   ", shows the message and keeps the
            // window open with Result still Cancel.
            if (string.IsNullOrWhiteSpace(eventId))
            {
                MessageBox.Show("Enter valid Event Id");
                return;
            }

            // Trimming turns " 42 " into "42" before the caller sees it.
            EventId = eventId.Trim();
            Result = EventIdDialogResult.Ok;

            this.Close();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            // The search dialog is modal; if it closes with no event picked, SelectedEvent is null
            // and the typed text is left as it was.
            var window = new SearchEventWindow(null, "");
            window.ShowDialog();
            if (window.SelectedEvent != null)
            {
                TextBoxEventId.Text = window.SelectedEvent?.ID.ToString();
            }
        }
        private void Search_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the search button only moves focus to the next control in tab order; the
            // event is not marked handled.
            if (sender is Button btn && e.Key == Key.Return)
            {
                btn.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        private void TextBoxEventId_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox)
            {
                // Enter in the id box moves focus to OK, so the next Enter activates that button
                // rather than the box submitting straight away.
                switch (e.Key)
                {
                    case Key.Return:
                        ButtonOk.Focus();
                        break;
                }
            }
        }

    }
}

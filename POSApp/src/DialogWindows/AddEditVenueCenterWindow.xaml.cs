/*
 * Code-behind for a dialog that adds or edits a venue-center booking. The constructor called from
 * code runs InitializeComponent, builds an AddEditVenueCenterViewModel with the window, the
 * imported service locator, the event aggregator and the parent VenueCenterViewModel, and makes it
 * the DataContext. The MEF importing constructor has an empty body. Buttons either close the
 * window or run the view model's add command.
 */
using MahApps.Metro.Controls;
using POSApp.ViewModels;
using System.Windows;
using System.ComponentModel.Composition;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Events;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class AddEditVenueCenterWindow : Window
    {
        #region MefImports
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        /// <summary>
        /// After the code constructor this field and the viewModel property refer to the same
        /// object, since DataContext is set to it.
        /// </summary>
        public AddEditVenueCenterViewModel addEditVenueCenterViewModel;

        public AddEditVenueCenterWindow(IEventAggregator eventAggregator, VenueCenterViewModel venueCenterViewModel)
        {
            InitializeComponent();
            addEditVenueCenterViewModel = new AddEditVenueCenterViewModel(this, ServiceLocator, eventAggregator, venueCenterViewModel);
            this.DataContext = addEditVenueCenterViewModel;
        }

        /// <summary>
        /// This constructor neither calls InitializeComponent nor sets DataContext, so a window
        /// built this way gets its view model only through the viewModel import.
        /// </summary>
        [ImportingConstructor]
        public AddEditVenueCenterWindow(IRegionManager Region, IServiceLocator Service, IEventAggregator Event, VenueCenterViewModel venueCenterViewModel)
        {
        }

        [System.ComponentModel.Composition.Import]
        public AddEditVenueCenterViewModel viewModel
        {
            // Returns null when DataContext is not an AddEditVenueCenterViewModel.
            get { return this.DataContext as AddEditVenueCenterViewModel; }
            set { this.DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void lstBox1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        private void lstBox1_PreviewKeyDown_1(object sender, System.Windows.Input.KeyEventArgs e)
        {
            
        }

        private void lstBox1_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {

        }

        private void RadTimePicker_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if(viewModel != null)
            {
                var resources = viewModel.SelectedReservationResourcesAndTypes;
            }
           
        }

        /// <summary>
        /// Saves the edited venue booking; "Reserve" is the mode after which the venue board is
        /// refreshed.
        /// </summary>
        private void btnEditBooking_Click(object sender, RoutedEventArgs e)
        {
            viewModel.AddVenueCenterCommand.Execute("Reserve");
        }

        private void RadRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window without saving, like CloseBtn_Click.
            Close();
        }
    }
}

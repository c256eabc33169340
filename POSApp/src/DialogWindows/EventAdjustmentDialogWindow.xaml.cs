/*
 * Hosts the event adjustment form. The constructor makes a new EventAdjustmentViewModel the
 * DataContext, and the viewModel property is only a typed view of DataContext. Saving awaits the
 * view model's OnEventAdjustment and closes the window only if IsClosePopup is then true.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using POSApp.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    public partial class EventAdjustmentDialogWindow : Window
    {
        private IEventAggregator eventAggregator;
        private BanquetEvent eventData;

        public EventAdjustmentDialogWindow(IEventAggregator eventAggregator, BanquetEvent eventData)
        {
            InitializeComponent();

            this.viewModel = new EventAdjustmentViewModel(this, eventAggregator, eventData);
            this.eventAggregator = eventAggregator;
            this.eventData = eventData;
        }

        /// <summary>
        /// Returns null if DataContext is ever set to something other than an
        /// EventAdjustmentViewModel, so the save handler depends on it staying the view model set
        /// in the constructor.
        /// </summary>
        public EventAdjustmentViewModel viewModel
        {
            get
            {
                return this.DataContext as EventAdjustmentViewModel;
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

        private async void SaveVoucherAdjustmentBtn_Click(object sender, RoutedEventArgs e)
        {
            await this.viewModel.OnEventAdjustment();
            if (this.viewModel.IsClosePopup)
            {
                this.Close();
            }
        }

    }
}

/*
 * Window for one punch card that binds PunchCardAddEditViewModel, built from this window, the
 * existing card and the event aggregator. It defines no click handlers of its own.
 */
using System.Windows;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Vouchers;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Shows a punch card with its type, rates and usage-strategy tabs.
    /// </summary>
    public partial class PunchCardAddEditView : Window
    {
        public PunchCardAddEditViewModel viewModel
        {
            get { return DataContext as PunchCardAddEditViewModel; }
            set { DataContext = value; }
        }

        public PunchCardAddEditView(PunchCard existingPunchCard, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new PunchCardAddEditViewModel(this, existingPunchCard, eventAggregator);
        }
    }
}

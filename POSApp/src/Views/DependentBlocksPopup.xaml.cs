using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.Views
{
    /// <summary>
    /// Lists and edits the blocks that booking one reservation resource puts on other resources
    /// or resource types.
    /// </summary>
    public partial class DependentBlocksPopup : Window
    {
        public DependentBlocksPopup(ReservationResource reservationResource, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new DependentBlocksPopupViewModel(this, reservationResource, eventAggregator);
        }

        public DependentBlocksPopupViewModel viewModel
        {
            get { return DataContext as DependentBlocksPopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for OnlineOrderingView.xaml
    /// </summary>
    [Export]
    public partial class OnlineOrderingView : UserControl
    {

        [Import]
        public OnlineOrderingViewModel viewModel
        {
            get { return DataContext as OnlineOrderingViewModel; }
            set { DataContext = value; }
        }

        public OnlineOrderingView()
        {
            InitializeComponent();

            // This instance is discarded; the DataContext comes only from the MEF import.
            new OnlineOrderingViewModel();
        }
        private void DayCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared; there is then no day to read.
            if (e.AddedItems.Count == 0)
                return;
            var selectedDay = (e.AddedItems[0] as ComboBoxItem);
            viewModel.SelectOrderDay = selectedDay.Content.ToString();
        }
    }
}

using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for OnDemandSetting.xaml
    /// </summary>
    public partial class OnDemandSetting : UserControl
    {
        /// <summary>
        /// The view model comes from MEF through the imported viewModel property, which sets the
        /// DataContext once composition has run.
        /// </summary>
        public OnDemandSetting()
        {
            InitializeComponent();
            OnDemandSettingViewModel onDemandSettingViewModel = new OnDemandSettingViewModel();
        }
        [Import]
        public OnDemandSettingViewModel viewModel
        {
            get
            {
                return this.DataContext as OnDemandSettingViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Copies the chosen day's text into the view model so it can set the on-demand ordering
        /// day.
        /// </summary>
        private void DayCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing to copy when no item was added; otherwise assumes the first added item is a
            // ComboBoxItem with non-null content.
            if (e.AddedItems.Count == 0)
                return;
            ComboBoxItem comboBoxItem = e.AddedItems[0] as ComboBoxItem;
            viewModel.SelectOrderDay = comboBoxItem.Content.ToString();
        }
    }
}

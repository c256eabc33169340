/*
 * Product summary report control with a day-of-week picker built inside a RadComboBox. Clicking a
 * day toggles that item's IsSelected flag, and the combo box's own selection is cleared each time,
 * so the days behave as separate checkboxes rather than one chosen item. Enter in the search box
 * runs the view model's search, and a helper walks up the visual tree to find the combo box that
 * holds a clicked day.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class ProductSummaryView : UserControl
    {
        public ProductSummaryView()
        {
            InitializeComponent();
        }

        [Import]
        public ProductSummaryViewModel viewModel
        {
            get => DataContext as ProductSummaryViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// Resetting SelectedItem stops the combo box from keeping a single selection; which days
        /// are chosen is held in each DayOfWeekItem instead.
        /// </summary>
        private void RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = sender as Telerik.Windows.Controls.RadComboBox;
            if (comboBox != null)
            {
                comboBox.SelectedItem = null;
            }
        }

        private void DayItem_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is StackPanel stackPanel && stackPanel.DataContext is ProductSummaryViewModel.DayOfWeekItem dayOfWeekItem)
            {
                dayOfWeekItem.IsSelected = !dayOfWeekItem.IsSelected;
                var parentComboBox = ((StackPanel)sender).FindParent<Telerik.Windows.Controls.RadComboBox>();
                if (parentComboBox != null)
                {
                    parentComboBox.SelectedItem = null;
                }
            }
        }

        private void WatermarkTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                var watermarkTextBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;

                // Update ViewModel's SearchText property with the current text in the text box
                viewModel.SearchText = watermarkTextBox.Text;

                // Perform the search logic here
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
    }

    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Climbs the VisualTreeHelper parents recursively and returns the nearest ancestor of type
        /// T, or null once the top of the tree is passed.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null)
                return null;

            if (parentObject is T parent)
                return parent;

            return FindParent<T>(parentObject);
        }
    }
}

/*
 * Code-behind for the exported archive-class list. The view model is set as DataContext before
 * InitializeComponent, so bindings resolve against it while the XAML loads.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ArchiveClassView.xaml
    /// </summary>
    /// 
    [Export]
    public partial class ArchiveClassView : UserControl
    {
        /// <summary>
        /// Remembers the split button whose drop-down was opened last, so the list handler can
        /// close it.
        /// </summary>
        RadSplitButton spltBtn;
        public ArchiveClassView()
        {
            this.DataContext = new ArchiveClassViewModel();
            InitializeComponent();
        }
        public ArchiveClassViewModel viewModel
        {
            get { return DataContext as ArchiveClassViewModel; }
        }

        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            spltBtn = sender as RadSplitButton;
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            spltBtn.IsOpen = false;
            var listBox = sender as ListBox;
            if (listBox.SelectedIndex == -1)
                return;
            // Resetting to -1 lets the same item be picked again. The reset raises
            // SelectionChanged once more, and the -1 check above ends that second call.
            listBox.SelectedIndex = -1;
        }
    }
}

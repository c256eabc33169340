/*
 * Tee-time information landing page, composed by MEF with its view model as data context. Its
 * previous and next buttons step the season list's selection one item at a time. After each step
 * they run the view model's section-changed command and scroll the selected item into view.
 */
using POSApp.Data;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TeeTimeInfoLandingPage.xaml
    /// </summary>
    [Export]
    public partial class TeeTimeInfoLandingPage : UserControl, IPartImportsSatisfiedNotification
    {
        public TeeTimeInfoLandingPage()
        {
            InitializeComponent();
        }

        [Import]
        public TeeTimeInfoLandingViewModel viewModel { get => DataContext as TeeTimeInfoLandingViewModel; set => DataContext = value; }

        public void OnImportsSatisfied()
        {

        }

        /// <summary>
        /// Moves back only when an item before the current one exists; at index 0, or with no
        /// selection (-1), the index stays and the command is not run.
        /// </summary>
        private void prevButton_Click(object sender, RoutedEventArgs e)
        {
            if (seasonlst.SelectedIndex > 0)
            {
                seasonlst.SelectedIndex -= 1;
                // Runs after the index changes, so the command sees the new selection rather than
                // the old one.
                viewModel.SectionChangedCommand.Execute(null);
            }
            // Runs even when the selection did not move, keeping the current item visible.
            seasonlst.ScrollIntoView(seasonlst.SelectedItem);
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // With 3 items the last index is 2, so index 2 stays put; with no selection (-1) the
            // first click selects index 0; an empty list gives -1 < -1, which is false.
            if (seasonlst.SelectedIndex < seasonlst.Items.Count - 1)
            {
                seasonlst.SelectedIndex += 1;
                viewModel.SectionChangedCommand.Execute(null);
            }
            seasonlst.ScrollIntoView(seasonlst.SelectedItem);
        }
    }
}

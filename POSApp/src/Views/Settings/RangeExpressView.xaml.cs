/*
 * Code-behind whose view model arrives through MEF into viewModel and lives as the DataContext.
 * The save button passes the view model's own field values and the current club ID back into its
 * save method.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for RangeExpressView.xaml
    /// </summary>
    public partial class RangeExpressView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public RangeExpressViewModel viewModel
        {
            get
            {
                return this.DataContext as RangeExpressViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public void OnImportsSatisfied()
        {

        }

        public RangeExpressView()
        {
            InitializeComponent();
        }

        private void SaveRangeExpress_click(object sender, RoutedEventArgs e)
        {
            // The club is read from the selected course at click time, so the settings are saved
            // under whichever club is active then.
            viewModel.SaveRangeExpressSettings(viewModel.NoOfUses, viewModel.ExpiryInDays,viewModel.Site,viewModel.TargetIP,viewModel.Port,ApplicationData.Instance.SelectedCourse.Club.ClubId);
        }
    }
}

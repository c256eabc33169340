/*
 * Exports a class-management view through MEF whose DataContext is the imported
 * ManageClassCenterViewModel, and sets rdBtn1 checked once imports are done.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ManageClassView.xaml
    /// </summary>
    [Export]
    public partial class ManageClassView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public ManageClassCenterViewModel viewModel
        {
            get
            {
                return DataContext as ManageClassCenterViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        public ManageClassView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// MEF calls this after setting the viewModel import, so rdBtn1 is checked with the view
        /// model already bound.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
    }
}

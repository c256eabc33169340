/*
 * MEF exports this view and injects an ArchiveEventCentersViewModel as its DataContext. Once every
 * import is set, it checks rdBtn1, so that initial selection happens only after the view model is
 * in place.
 */
namespace POSApp.Views.EventManager
{
    using POSApp.Controls;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;
    using POSApp.ViewModels.EventManager;

    /// <summary>
    /// Interaction logic for ArchiveEventCenterView.xaml
    /// </summary>
    [Export]
    public partial class ArchiveEventCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public ArchiveEventCentersViewModel viewModel
        {
            // Reads only through DataContext, so it yields null whenever DataContext holds
            // anything other than an ArchiveEventCentersViewModel.
            get => DataContext as ArchiveEventCentersViewModel;
            set
            {
                this.DataContext = value;
            }
        }
        public ArchiveEventCenterView()
        {
            this.InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
    }
}

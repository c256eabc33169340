using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;

namespace POSApp.Views
{
    /// <summary>
    /// The Membership screen of the top menu: the module's sections on the left, the chosen section's view
    /// in the MembersNavigationRegion.
    /// </summary>
    [Export]
    public partial class MembershipView : UserControl
    {
        public MembershipView()
        {
            InitializeComponent();
        }

        [Import]
        public MembershipViewModel viewModel
        {
            get { return DataContext as MembershipViewModel; }
            set { DataContext = value; }
        }

        private void MembershipView_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel?.ViewLoadedCommand.Execute(null);
        }

        private void SectionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded)
            {
                viewModel?.SectionChangedCommand.Execute(null);
            }
        }
    }
}

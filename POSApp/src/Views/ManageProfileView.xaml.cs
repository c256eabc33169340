/*
 * Control for managing one course user's profile. The constructor binds a new view model built
 * from that user, the caller's handler for refreshing the profile list, and this control itself.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;
using System;
using System.Windows.Controls;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for ManageProfileView.xaml
    /// </summary>
    public partial class ManageProfileView : UserControl
    {
        public ManageProfileViewModel viewModel
        {
            get { return this.DataContext as ManageProfileViewModel; }
            set { this.DataContext = value; }
        }

        public ManageProfileView(CourseUser user, EventHandler refreshProfileListEvent)
        {
            InitializeComponent();
            viewModel = new ManageProfileViewModel(user, refreshProfileListEvent, this);
        }
    }
}

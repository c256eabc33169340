/*
 * A window that shows a post through a ViewPostPopupViewModel created from the post passed to its
 * constructor, and closes when its close button is clicked.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.POSTS;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Post
{
    /// <summary>
    /// Interaction logic for ViewPostPopup.xaml
    /// </summary>
    public partial class ViewPostPopup : Window
    {
        public ViewPostPopup(Data.DataModels.POSTS.Post postObj)
        {
            InitializeComponent();
            this.DataContext = new ViewPostPopupViewModel(postObj);
        }
        /// <summary>
        /// An imported or assigned view model replaces the one the constructor set as DataContext.
        /// </summary>
        [System.ComponentModel.Composition.Import]
        public ViewPostPopupViewModel viewModel
        {
            // This returns null if the DataContext is not a ViewPostPopupViewModel.
            get { return this.DataContext as ViewPostPopupViewModel; }
            set { this.DataContext = value; }
        }

        private void ClosePostViewBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}

/*
 * A MEF-exported WPF view whose imported view model is kept only as its DataContext; once MEF has
 * supplied all imports, it marks rdBtn1 as checked.
 */
namespace POSApp.Views.Posts
{
    using POSApp.ViewModels.POSTS;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;

    [Export]
    public partial class PostsCentersView : UserControl,IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The getter reads back DataContext, so it returns null whenever DataContext holds
        /// something other than a PostsCentersViewModel.
        /// </summary>
        [Import]
        public POSApp.ViewModels.POSTS.PostsCentersViewModel viewModel
        {
            get { return this.DataContext as POSApp.ViewModels.POSTS.PostsCentersViewModel; }
            set { this.DataContext = value; }
        }

        public PostsCentersView()
        {
            InitializeComponent();
        }
        public void OnImportsSatisfied()
        {
            // MEF calls this after setting the viewModel import, so rdBtn1 is checked with the
            // DataContext already in place.
            rdBtn1.IsChecked = true;
        }
    }
}

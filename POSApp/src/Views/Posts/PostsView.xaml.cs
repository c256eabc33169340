/*
 * A MEF-exported view built on DataUserControl that passes its imported view model and its grid to
 * the base class fields viewModelbase and radgridviewBase.
 */
using POSApp.Controls;

namespace POSApp.Views.Posts
{
    using POSApp.ViewModels.POSTS;
    using System.ComponentModel.Composition;


    [Export]
    public partial class PostsView : DataUserControl
    {
        [Import]
        public PostsViewModel viewModel
        {
            get { return this.DataContext as PostsViewModel; }
            // Setting both keeps DataContext and the base class field pointing at the same
            // instance.
            set { this.DataContext = value; viewModelbase = value; }
        }
        public PostsView()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which is what creates radgridview.
            radgridviewBase = radgridview;
        }
    }
}

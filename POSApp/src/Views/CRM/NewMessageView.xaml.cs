/*
 * An MEF-exported grid view. It passes its radgridview and its imported NewMessageViewModel to the
 * DataUserControl base and binds that view model as its DataContext.
 */
namespace POSApp.Views.CRM
{
    using POSApp.Controls;
    using POSApp.ViewModels.CRM;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    [Export]
    public partial class NewMessageView : DataUserControl 
    {
        public NewMessageView()
        {
            InitializeComponent();
            radgridviewBase = radgridview;
        }

        [Import]

        public NewMessageViewModel viewModel
        {
            get { return this.DataContext as NewMessageViewModel; }
            set
            {
                // The base class gets the view model before it becomes the DataContext.
                viewModelbase = value;
                this.DataContext = value;
            }
        }

    }
}

/*
 * Sales-detail-by-department report control. MEF supplies the view model as its DataContext, and
 * pressing Enter in the search box copies the text into the view model, then runs its
 * SearchCommand.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.ScheduleView;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class SalesDetailByDepartmentView : UserControl
    {
        public SalesDetailByDepartmentView()
        {
            InitializeComponent();
        }

        [Import]
        public SalesDetailByDepartmentViewModel viewModel
        {
            get => DataContext as SalesDetailByDepartmentViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// Other keys are ignored; the text is copied first so that SearchCommand, which gets the
        /// view model as its parameter, works on the box's current contents.
        /// </summary>
        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var watermarkTextBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;

                // Update ViewModel's SearchText property with the current text in the text box
                viewModel.SearchText = watermarkTextBox.Text;

                // Perform the search logic here
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
    }
}

/*
 * A grouped report view exported through MEF. The imported view model is kept only as the
 * DataContext, and choosing from the group-by list passes the updated dropdown button to that view
 * model's grouping command.
 */
using System.ComponentModel.Composition;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using POSApp.Common;

using POSApp.ViewModels.Report;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class GLCodeReportView : UserControl
    {
        public GLCodeReportView()
        {
            InitializeComponent();
        }

        #region Properties

        [Import]
        public GLCodeReportViewModel viewModel
        {
            get
            {
                return this.DataContext as GLCodeReportViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        /// <summary>
        /// The caption must be set before Execute, because the command receives the dropdown button
        /// and may read its Content. The dropdown is then closed.
        /// </summary>
        private void ListBoxItem_Selected(object sender, RoutedEventArgs e)
        {
            RadDropDownButtonGroupBy.Content = ((ListBoxItem)sender).Content;
            viewModel.GroupBySelectionCommand.Execute(RadDropDownButtonGroupBy);
            this.RadDropDownButtonGroupBy.IsOpen = false;
        }
        #endregion
    }
}

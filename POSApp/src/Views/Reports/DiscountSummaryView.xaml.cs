/*
 * Shows the discount summary; the view model arrives by MEF import and is kept only as the
 * DataContext, which the getter reads back.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for DiscountSummaryView.xaml
    /// </summary>
    [Export]
    public partial class DiscountSummaryView : UserControl
    {
        /// <summary>
        /// The getter returns null whenever the DataContext holds anything other than a
        /// DiscountSummaryViewModel.
        /// </summary>
        [Import]
        public DiscountSummaryViewModel viewModel
        {
            get
            {
                return this.DataContext as DiscountSummaryViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public DiscountSummaryView()
        {
            InitializeComponent();
        }
       
    }
}

/*
 * Code-behind for a payroll summary control whose view model arrives by MEF import and becomes its
 * data context. It also holds paging counters and a generic helper that searches the visual tree
 * for the first descendant of a requested type.
 */
using POSApp.Common;
using POSApp.Data;
using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel.Composition;
using Xceed.Wpf.Toolkit;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PayrollSummeryView.xaml
    /// </summary>
    [Export]
    public partial class PayrollSummaryView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The paging counters start at page index 0 out of a single page.
        /// </summary>
        private int currentpage = 0;
        private int totalpages = 1;

        public PayrollSummaryView()
        {
            InitializeComponent();
        }

        [Import]
        public PayrollSummaryViewModel viewModel
        {
            get
            {
                return this.DataContext as PayrollSummaryViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Depth-first search: each child is tested, then its whole subtree, before the next
        /// sibling is examined. The first match in that order is returned, and null is returned
        /// when nothing in the tree matches.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = null;

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    // The recursion returns null for an empty subtree, so the loop continues with
                    // the next sibling.
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        public void OnImportsSatisfied()
        {
        }
    }
}

/*
 * A pricing schedule settings view exported through MEF; its only logic routes the imported view
 * model into DataContext, where the XAML bindings find it, and reads it back by cast.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for MultipleInventoryPricingScheduleView.xaml
    /// </summary>
    [Export]
    public partial class MultipleInventoryPricingScheduleView : UserControl
    {
        public MultipleInventoryPricingScheduleView()
        {
            InitializeComponent();
        }

        [Import]
        public MultipleInventoryPricingScheduleViewModel viewModel
        {
            // Null whenever DataContext holds a different type.
            get { return this.DataContext as MultipleInventoryPricingScheduleViewModel; }

            set { this.DataContext = value; }

        }
    }
}

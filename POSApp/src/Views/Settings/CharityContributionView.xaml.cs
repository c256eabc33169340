/*
 * Code-behind for a charity contribution settings control. It builds its own view model and sets
 * it as the data context before the XAML is loaded.
 */
using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CharityContributionView.xaml
    /// </summary>
    [Export]
    public partial class CharityContributionView : UserControl
    {
        public CharityContributionView()
        {
            // Because the data context is set before InitializeComponent, bindings resolve against
            // this view model as soon as the XAML elements are created.
            this.DataContext = new CharityContributionViewModel();
            InitializeComponent();
        }
    }

}

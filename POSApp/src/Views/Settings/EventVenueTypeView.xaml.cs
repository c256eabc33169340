/*
 * Code-behind for an event venue type list. The constructor creates a view model, and MEF may then
 * replace it through the viewModel property.
 */
using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for EventVenueType.xaml
    /// </summary>
    [Export]
    public partial class EventVenueType : UserControl
    {
        public EventVenueType()
        {
            InitializeComponent();
            this.DataContext = new EventVenueTypesListViewModel();
        }

        /// <summary>
        /// MEF sets this import after construction, so an imported instance overwrites the data
        /// context assigned in the constructor.
        /// </summary>
        [Import]
        public EventVenueTypesListViewModel viewModel
        {
            get { return this.DataContext as EventVenueTypesListViewModel; }
            set { this.DataContext = value; }
        }



    }
}

/*
 * A MEF-exported view bound to an imported EventVenueViewModel held as DataContext. When MEF
 * finishes composing it, OnImportsSatisfied checks the rdBtnVenuType radio button, so that option
 * is selected when the view first appears.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for EmptyView.xaml
    /// </summary>
    [Export]
    public partial class EmptyView : UserControl, IPartImportsSatisfiedNotification
    {
        #region Properties

        [Import]
        public EventVenueViewModel viewModel
        {
            get { return this.DataContext as EventVenueViewModel; }
            set { this.DataContext = value; }
        }
        #endregion
        #region Constructor
        public EmptyView()
        {
            InitializeComponent();
        }
        #endregion
        #region Public Methods
        public void OnImportsSatisfied()
        {
            rdBtnVenuType.IsChecked = true;
        }
        #endregion
    }
}

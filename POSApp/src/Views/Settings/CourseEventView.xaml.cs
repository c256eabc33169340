/*
 * A MEF-exported course event settings view whose DataContext is the CourseEventViewModel that MEF
 * imports through the viewModel property. The constructor only loads the XAML, and the
 * OnImportsSatisfied hook that runs after composition is empty, so all behaviour comes from the
 * view model and its bindings.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CourseEventView.xaml
    /// </summary>
    [Export]
    public partial class CourseEventView : UserControl, IPartImportsSatisfiedNotification
    {
        #region Properties
        [Import]
        public CourseEventViewModel viewModel
        {
            get { return this.DataContext as CourseEventViewModel; }
            set { this.DataContext = value; }
        }
        #endregion
        #region Constructor
        public CourseEventView()
        {
            InitializeComponent();
        }
        #endregion
        #region Public Methods
        public void OnImportsSatisfied()
        {
            
        }
        #endregion
    }
}

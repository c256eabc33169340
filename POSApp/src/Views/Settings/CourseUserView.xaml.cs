/*
 * A MEF-exported course user view built on DataUserControl rather than a plain UserControl.
 * Setting the imported CourseUserViewModel stores it both in the base class's viewModelbase member
 * and as DataContext. The constructor hands the XAML's radgridview to the base as radgridviewBase,
 * so the base works on the same view model and grid that this view shows.
 */
using Microsoft.Win32;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CourseUserView.xaml
    /// </summary>
    [Export]
    public partial class CourseUserView : DataUserControl, IPartImportsSatisfiedNotification
    {
        #region Properties
        [Import]
        public CourseUserViewModel viewModel
        {
            get { return this.DataContext as CourseUserViewModel; }
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }
        #endregion
        #region Constructor
        public CourseUserView()
        {
            InitializeComponent();
            this.radgridviewBase = radgridview;
        }

        #endregion
        #region Public Methods
        public void OnImportsSatisfied()
        {

        }
        #endregion
    }
}

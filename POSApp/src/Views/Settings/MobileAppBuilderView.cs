/*
 * Settings view built on DataUserControl. The imported view model is stored in the base field
 * viewModelbase and in DataContext. The constructor gives the base this view's grid through
 * radgridviewBase.
 */
using Microsoft.Win32;
using POSApp.Controls;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for MobileAppBuilderView.xaml
    /// </summary>
    [Export]
	public partial class MobileAppBuilderView : DataUserControl
    {
        [Import]
        public MobileAppBuilderViewModel viewModel
        {
            get { return DataContext as MobileAppBuilderViewModel; }
            set { 
                viewModelbase = value;
                DataContext = value; 
            }
        }

        public MobileAppBuilderView()
		{
			InitializeComponent();
            // Assigned after InitializeComponent, once the XAML has set the radgridview field.
            radgridviewBase = radgridview;
        }
    }
}

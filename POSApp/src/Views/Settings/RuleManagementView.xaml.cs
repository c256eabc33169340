/*
 * Rules settings view whose imported ManageRateCenterViewModel becomes its DataContext. Once MEF
 * has set the imports, it checks the first radio button.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;


namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for RulesManagementView.xaml
    /// </summary>
	[Export]
	public partial class RuleManagementView : UserControl, IPartImportsSatisfiedNotification
	{
		[Import]
        public ManageRateCenterViewModel viewModel
        {
            get { return DataContext as ManageRateCenterViewModel; }
            set { DataContext = value; }
        }

        public RuleManagementView()
		{
			InitializeComponent();
		   
		}

        public void OnImportsSatisfied()
        {
            // Done here rather than in the constructor, so the check happens after the view model
            // is in place.
            rdBtn1.IsChecked = true;
        }
    }
}

/*
 * WPF user control exported through MEF; the LightSpeedViewModel that MEF imports is stored as its
 * DataContext, so the XAML bindings resolve against that view model.
 */
namespace POSApp.Views.Settings
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    [Export]
    public partial class LightSpeedIntegrationView : System.Windows.Controls.UserControl, IPartImportsSatisfiedNotification
    {
	/// <summary>
	/// The property keeps no field of its own, and the getter returns null when DataContext holds
	/// an object of another type.
	/// </summary>
	[Import]
	public ViewModels.Settings.LightSpeedViewModel viewModel
	{
	    get { return this.DataContext as ViewModels.Settings.LightSpeedViewModel; }
	    set { this.DataContext = value; }
	}

	public LightSpeedIntegrationView()
	{
	    InitializeComponent();
	}

	public void OnImportsSatisfied()
	{
	   
	}
    }
}

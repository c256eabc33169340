namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Contract under which the rate selection and channel partner popups are exported.
    /// </summary>
    public class AddEditRackRateViewModel : ViewModelBase
    {
    }
}

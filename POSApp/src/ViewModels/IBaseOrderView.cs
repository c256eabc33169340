namespace POSApp.ViewModels
{
    /// <summary>
    /// The view an OrderViewModel drives.
    /// </summary>
    public interface IBaseOrderView
    {
        OrderViewModel viewModel { get; set; }
    }
}

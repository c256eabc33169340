namespace POSApp.ViewModels
{
    public class PrinterSettingViewModel : ViewModelBase
    {
    }
}

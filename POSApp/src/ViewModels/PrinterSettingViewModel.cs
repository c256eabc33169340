using POSApp.Printing;

namespace POSApp.ViewModels
{
    public class PrinterSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// The active printers of this terminal that the order screen prints to.
        /// </summary>
        public ObservableCollectionExt<Printer> Printers { get; set; }
    }
}

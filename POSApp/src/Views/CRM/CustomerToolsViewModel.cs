/*
 * Exported view model for the customer tools view, exposing one command that opens the
 * merge-customer dialog.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Views.CRM;

namespace POSApp.Views.CRM
{
    [Export(typeof(CustomerToolsViewModel))]
    public class CustomerToolsViewModel : ViewModelBase
    {
        #region Properties

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand OpenMergeCustomerPopupCommand { get; set; }

        #endregion

        /// <summary>
        /// MEF calls this constructor first and sets the imported properties afterward, so those
        /// properties are still null while the command is created here.
        /// </summary>
        [ImportingConstructor]
        public CustomerToolsViewModel()
        {
            OpenMergeCustomerPopupCommand = new DelegateCommand(OnMergeCustomerPopup);
        }


        /// <summary>
        /// Shows the dialog modally over the main window; ShowDialog blocks until the user closes
        /// it.
        /// </summary>
        public void OnMergeCustomerPopup()
        {
            MergeCustomerPopup mergeCustomerPopup = new MergeCustomerPopup();
            mergeCustomerPopup.Owner = System.Windows.Application.Current.MainWindow;
            mergeCustomerPopup.ShowDialog();

        }

    }
}

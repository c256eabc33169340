using System;
using System.ComponentModel.Composition;
using POSApp.DialogWindows.Customers;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The window this view model drives; set by the constructor.
        /// </summary>
        private AddCustomerPopUp addCustomerPopUp;

        public void OnImportsSatisfied()
        {
        }
    }
}

/*
 * A MEF-exported, non-shared view model with an empty importing constructor and an empty private
 * initializer, so each import creates a new instance that holds no state.
 */
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Models;
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Services;

namespace POSApp.ViewModels
{
    [Export(typeof(SynergyAccountingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SynergyAccountingViewModel : ViewModelBase
    {
        [ImportingConstructor]
        public SynergyAccountingViewModel()
        {
            
        }

        private void InitCommand()
        {
            
        }
    }
}

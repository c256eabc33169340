/*
 * Holds the state of the minimum-spend rule adjustment popup, which is just the selected action
 * item; MEF creates a new instance for each import.
 */
using Newtonsoft.Json;
using POSApp.DialogWindows;
using PusherClient;
using RestSharp;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    [Export(typeof(MinimumSpendRuleAdjustmentPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MinimumSpendRuleAdjustmentPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region - Properties -
        /// <summary>
        /// Stored through the base class's GetPropertyValue and SetPropertyValue rather than a
        /// backing field.
        /// </summary>
        public String SelectedActionItem { get => GetPropertyValue<String>(); set => SetPropertyValue(value); }
        #endregion
        public MinimumSpendRuleAdjustmentPopupViewModel()
        {
        }

        /// <summary>
        /// MEF calls this once imports are set; it does nothing here.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}

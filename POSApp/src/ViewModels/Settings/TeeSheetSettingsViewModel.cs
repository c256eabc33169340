/*
 * Holds a maximum number and a list of player validation entries for binding, and raises a change
 * notification when either property is assigned; it defines no commands or loading logic.
 */
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
namespace POSApp.ViewModels.Settings
{
    public class TeeSheetSettingsViewModel : ViewModelBase
    {

        #region Decloration
        private int _maxNumber;
        private System.Collections.ObjectModel.ObservableCollection<PlayerValidationModel> _playerValidationList;

        #endregion Decloration

        #region Properties
        public int MaxNumber { get { return _maxNumber; } set { _maxNumber = value; RaisePropertyChanged("MaxNumber"); } }
        /// <summary>
        /// The notification fires only when the whole collection is replaced; adding or removing
        /// items is reported by the ObservableCollection itself.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PlayerValidationModel> PlayerValidationList { get { return _playerValidationList; } set { _playerValidationList = value; RaisePropertyChanged("PlayerValidationList"); } }
        #endregion Properties

    }
}

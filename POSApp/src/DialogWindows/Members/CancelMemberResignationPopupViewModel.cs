/*
 * Backs a dialog offering three choices, Restore, Delete or RemainAsIs, for a set of class-type
 * billings. Each boolean selection property records its matching action string when it becomes
 * true, and the constructor starts the dialog on RemainAsIs. The OK command passes that string to
 * OkAction, and the cancel command calls CancelAction. Whoever assigns those two delegates decides
 * what happens next, including closing the window.
 */
using System;
using Microsoft.Practices.Prism.Commands;
using System.Windows;
using System.Windows.Input;
using POSApp.ViewModels;


namespace POSApp.DialogWindows.Members
{
    public class CancelMemberResignationPopupViewModel : ViewModelBase
    {
       
        /// <summary>
        /// Both commands forward to private handlers that only invoke the caller-supplied
        /// delegates, so the view model never closes a window itself.
        /// </summary>
        public CancelMemberResignationPopupViewModel()
        {
            this.OkCommand = new DelegateCommand<object>(this.ExecuteOk);
            this.CancelCommand = new DelegateCommand<object>(this.ExecuteCancel);

            // Selecting RemainAsIs here also sets the action string, so OK yields "RemainAsIs"
            // even if the user never touches a choice.
            IsRemainAsIsSelected = true;
        }
        public bool IsRestoreSelected 
        {
            get { return _isRestoreSelected; }
            set
            {
                // The equality guard skips redundant notifications. Setting a flag to false does
                // not change the action string, so the most recent flag set to true decides the
                // action.
                if (_isRestoreSelected != value)
                {
                    _isRestoreSelected = value;
                    RaisePropertyChanged("IsRestoreSelected");
                    if (value)
                    {
                        _classTypeBillingsAction = "Restore";
                    }
                }
            }
        }
        public bool IsDeleteSelected
        {
            get { return _isDeleteSelected; }
            set
            {
                if (_isDeleteSelected != value)
                {
                    _isDeleteSelected = value;
                    RaisePropertyChanged("IsDeleteSelected");
                    if (value)
                    {
                        _classTypeBillingsAction = "Delete";
                    }
                }
            }
        }
        public bool IsRemainAsIsSelected
        {
            get { return _isRemainAsIsSelected; }
            set
            {
                if (_isRemainAsIsSelected != value)
                {
                    _isRemainAsIsSelected = value;
                    RaisePropertyChanged("IsRemainAsIsSelected");
                    if (value)
                    {
                        _classTypeBillingsAction = "RemainAsIs";
                    }
                }
            }
        }

        /// <summary>
        /// Read-only. It changes only through the three selection setters and stays null only if
        /// none of them has been set true.
        /// </summary>
        public string ClassTypeBillingsAction
        {
            get { return _classTypeBillingsAction; }           
        }

        public DateTime CurrentClubDate
        {
            get { return _currentClubDate; }
            set
            {
                _currentClubDate = value;
                RaisePropertyChanged("CurrentClubDate");
            }
        }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public Action CancelAction { get; set; }

        public Action<string> OkAction { get; set; }

        public string UserName { get; set; } = "Member";      

        private DateTime _currentClubDate = DateTime.Today;        

        private bool _isRestoreSelected;

        private bool _isDeleteSelected;

        private bool _isRemainAsIsSelected;

        private string _classTypeBillingsAction;


        private void ExecuteOk(object obj)
        {
            // The callback receives one of "Restore", "Delete" or "RemainAsIs". Nothing happens if
            // OkAction is unassigned.
            OkAction?.Invoke(_classTypeBillingsAction);            
        }

        private void ExecuteCancel(object obj)
        {
            CancelAction?.Invoke();
        }

    }
}

/*
 * Backs a resignation dialog that collects a date, free-text notes and a bulk-expire flag. OK
 * first checks that a date is entered and that it is no earlier than the day before
 * CurrentClubDate, then passes all three values to OkAction. Cancel passes the current date and
 * notes to CancelAction without any check. Validation failures are reported through the base
 * class's HandleResponseMessage, and the callbacks are not invoked.
 */
using System;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.ViewModels;


namespace POSApp.DialogWindows.Members
{
    public class MemberResignationPopupViewModel: ViewModelBase
    {
        /// <summary>
        /// Nullable so the user can clear the date picker; the OK handler rejects a null value.
        /// </summary>
        private DateTime? _resignationDate = DateTime.Today;

        private string _resignationNotes;

        private bool _isBulkExpireClassTypes;


        public MemberResignationPopupViewModel()
        {
            this.OkCommand = new DelegateCommand<object>(this.ExecuteOk);
            this.CancelCommand = new DelegateCommand<object>(this.ExecuteCancel);
        }

        public string UserName { get; set; } = "Member";

        public DateTime? ResignationDate
        {
            get { return _resignationDate; }
            set
            {
                _resignationDate = value;
                RaisePropertyChanged("ResignationDate");
            }
        }

        public string ResignationNotes
        {
            get { return _resignationNotes; }
            set
            {
                _resignationNotes = value;
                RaisePropertyChanged("ResignationNotes");
            }
        }

        public bool IsBulkExpireClassTypes
        {
            get { return _isBulkExpireClassTypes; }
            set
            {
                _isBulkExpireClassTypes = value;
                RaisePropertyChanged("IsBulkExpireClassTypes");
            }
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

        public Action<DateTime?, string> CancelAction { get; set; }

        public Action<DateTime, string, bool> OkAction { get; set; }

        /// <summary>
        /// Defaults to today; callers can set it to the club's working date, which drives the lower
        /// bound in ExecuteOk.
        /// </summary>
        DateTime _currentClubDate = DateTime.Today;

        private void ExecuteOk(object obj)
        {
            if (!this.ResignationDate.HasValue)
            {
                base.HandleResponseMessage("Please enter resignation date", null);
                return;
            }

            // Time parts are stripped before comparing. For example, with CurrentClubDate on the
            // 10th, minDate is the 9th, so the 9th and later pass and the 8th is rejected.
            DateTime? resDate = ResignationDate?.Date;
            DateTime minDate = CurrentClubDate.Date.AddDays(-1);

            if (resDate < minDate)
            {
                base.HandleResponseMessage("Resignation date should be greater than or equal to yesterday.", null);
                return;
            }

            // The callback gets the original value, time portion included, not the stripped
            // resDate used only for validation.
            OkAction?.Invoke(_resignationDate.Value, ResignationNotes, IsBulkExpireClassTypes);            
        }

        private void ExecuteCancel(object obj)
        {
            // Unlike OK, the date may be null here.
            CancelAction?.Invoke(this._resignationDate, this.ResignationNotes);            
        }

    }
}

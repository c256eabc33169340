/*
 * Backs a room search form with two text criteria, a busy flag and an observable list of response
 * records to display. Each property raises a change notification on assignment. Nothing here runs
 * a search: the constructor only starts both criteria as empty strings, and the records and busy
 * flag are filled by whoever drives the form.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    [Export(typeof(SearchRoomDetailsViewModel))]
    public class SearchRoomDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts false; a view can bind a busy indicator to it.
        /// </summary>
        private bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged(nameof(IsBusy)); }
        }

        private string searchRoomNumber;

        public string SearchRoomNumber
        {
            get
            {
                return searchRoomNumber;
            }
            set
            {
                searchRoomNumber = value;
                RaisePropertyChanged("searchRoomNumber");
            }
        }

        private string searchLastName;

        public string SearchLastName
        {
            get
            {
                return searchLastName;
            }
            set
            {
                searchLastName = value;
                RaisePropertyChanged("searchLastName");
            }
        }

        private ObservableCollection<TSWResponseBody> listRecord;

        /// <summary>
        /// Replacing the whole collection raises ListRecord; adds and removes inside an
        /// ObservableCollection are reported by the collection itself.
        /// </summary>
        public ObservableCollection<TSWResponseBody> ListRecord
        {
            get
            {
                return listRecord;
            }
            set
            {
                listRecord = value;
                RaisePropertyChanged("ListRecord");
            }
        }



        private TSWResponseBody tSWResponseBody = new TSWResponseBody();

        /// <summary>
        /// MEF builds the part through this parameterless constructor.
        /// </summary>
        [ImportingConstructor]
        public SearchRoomDetailsViewModel()
        {
            SearchRoomNumber = string.Empty;
            // The last name is set through its field, so unlike the room number no notification is
            // raised here.
            searchLastName = string.Empty;
        }
    }
}

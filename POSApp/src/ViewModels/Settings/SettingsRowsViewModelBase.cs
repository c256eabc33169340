using System;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Common;
using POSApp.Data.DataModels;
using RestSharp;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// A settings popup that lists rows and saves or deletes them one at a time.
    /// </summary>
    public abstract class SettingsRowsViewModelBase : ViewModelBase
    {
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// The callback of a request: a 401 logs out; otherwise a response that FetchResponse
        /// returns is handed on. clearBusy is false for the deletes, which never set IsBusy.
        /// </summary>
        protected Action<IRestResponse> OnReply<T>(string operation, Action<T> handle, bool clearBusy = true) where T : class
        {
            return x =>
            {
                if (clearBusy)
                    IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<T>(operation);
                if (response != null)
                    handle(response);
            };
        }

        /// <summary>
        /// Shows the server message of a save or delete, then runs the follow-up on the UI thread.
        /// </summary>
        protected void ShowAndDispatch(BaseResponseBody response, Action followUp)
        {
            AlertManager.ShowAlert(response.Message);
            Application.Current.Dispatcher.BeginInvoke(followUp);
        }
    }
}

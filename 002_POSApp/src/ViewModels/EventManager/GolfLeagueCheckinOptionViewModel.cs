using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// The check-in options of a golf league golfer. A check-in paid through the register is
    /// saved by OnSaveLeagueCheckin once its order is paid; the orders being paid are kept in
    /// ProcessingOrders until then.
    /// </summary>
    [Export(typeof(GolfLeagueCheckinOptionViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GolfLeagueCheckinOptionViewModel : ViewModelBase
    {
        private readonly Window window;
        private List<object> checkinOptionList;
        private object selectedCheckinOption;
        private string leagueCheckinAmount;
        private bool isquickPay;

        public List<object> CheckinOptionList
        {
            get { return checkinOptionList; }
            set { checkinOptionList = value; RaisePropertyChanged("CheckinOptionList"); }
        }

        public object SelectedCheckinOption
        {
            get { return selectedCheckinOption; }
            set { selectedCheckinOption = value; RaisePropertyChanged("SelectedCheckinOption"); }
        }

        /// <summary>
        /// Amount charged for the check-in, as typed; the register converts it to a decimal.
        /// </summary>
        public string LeagueCheckinAmount
        {
            get { return leagueCheckinAmount; }
            set { leagueCheckinAmount = value; RaisePropertyChanged("LeagueCheckinAmount"); }
        }

        /// <summary>
        /// True when the check-in is paid at once instead of through the register's payment
        /// screen.
        /// </summary>
        public bool IsquickPay
        {
            get { return isquickPay; }
            set { isquickPay = value; RaisePropertyChanged("IsquickPay"); }
        }

        public List<POSOrder> ProcessingOrders { get; set; } = new List<POSOrder>();

        public ICommand SaveLeagueCheckinCommand { get; set; }

        public GolfLeagueCheckinOptionViewModel(Window window, List<object> checkinOptionList)
        {
            this.window = window;
            CheckinOptionList = checkinOptionList;
            SaveLeagueCheckinCommand = new DelegateCommand(OnSaveLeagueCheckin);
        }

        /// <summary>
        /// Saves the chosen check-in option and closes the window when the server accepts it.
        /// </summary>
        public void OnSaveLeagueCheckin()
        {
            POSDataAccess.SaveGolfLeagueCheckinsDetails(SelectedCheckinOption ?? CheckinOptionList, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        AlertManager.ShowAlert("League check-in saved");
                        window?.Close();
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                }));
            });
        }
    }
}

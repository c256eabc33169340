using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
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

        /// <summary>
        /// The golfer checking in, as the register's customer.
        /// </summary>
        public Customer Customer { get; set; }

        public IEventAggregator EventAggregator { get; set; }

        public ICommand GolferPayCommand { get; set; }

        public ICommand EventPayCommand { get; set; }

        public GolfLeagueCheckinOptionViewModel(Window window, List<object> checkinOptionList)
        {
            this.window = window;
            CheckinOptionList = checkinOptionList;
            GolferPayCommand = new DelegateCommand(OnGolferPay);
            EventPayCommand = new DelegateCommand(OnEventPay);
        }

        /// <summary>
        /// The golfer pays the typed amount at the register; the check-in is saved once that order
        /// is paid.
        /// </summary>
        private void OnGolferPay()
        {
            ApplicationData.Instance.OrderViewModel.EventGolferQuickDepositPayment(this, Customer, null, EventAggregator);
        }

        /// <summary>
        /// The check-in is paid from the event's deposit; the register takes the order at once
        /// when Quick Pay is ticked, else leaves it open on the POS screen.
        /// </summary>
        private void OnEventPay()
        {
            ApplicationData.Instance.OrderViewModel.GolfLeagueOptionCheckinWithRosterDepositPayment(this, Customer, null, EventAggregator, true);
            window?.Close();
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

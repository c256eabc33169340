using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Backs a league check-in popup of one event: the event, the tee booking date and the
    /// schedule the check-ins are for, the league's roster, and whether a checkbox change came
    /// from select-all or from the event.
    /// </summary>
    public abstract class LeagueCheckinPopupViewModelBase : ViewModelBase
    {
        private ObservableCollection<GF_Customer> roster;
        private bool isPrintRainCheck;

        public BanquetEvent Event { get; set; }

        public IEventAggregator EventAggregator { get; set; }

        public string TeeBookingDate { get; set; }

        public long? EventScheduleId { get; set; }

        public bool IsFromSelectAll { get; set; }

        public bool IsFromEvent { get; set; }

        /// <summary>
        /// The golfers of the league, as the event's roster lists them.
        /// </summary>
        public ObservableCollection<GF_Customer> Roster
        {
            get { return roster; }
            set { roster = value; RaisePropertyChanged("Roster"); }
        }

        /// <summary>
        /// The check-in is paid with a rain check to print; cleared once the rain-check vouchers are
        /// printed so a later payment does not print them again.
        /// </summary>
        public bool IsPrintRainCheck
        {
            get { return isPrintRainCheck; }
            set { isPrintRainCheck = value; RaisePropertyChanged("IsPrintRainCheck"); }
        }

        /// <summary>
        /// Raised once a check-in is handed to the register; the tee sheet reloads and closes the
        /// popup.
        /// </summary>
        public event EventHandler AfterEdit;

        protected LeagueCheckinPopupViewModelBase()
        {
        }

        protected LeagueCheckinPopupViewModelBase(BanquetEvent eventobj)
        {
            Event = eventobj;
            LoadRoster();
        }

        private void LoadRoster()
        {
            POSDataAccess.GetEventGolfersList(ApplicationData.Instance.SelectedCourse.ID, Event.ID, null, null, response =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        EventGolfersResponseBody result = JsonConvert.DeserializeObject<EventGolfersResponseBody>(response.Content);
                        Roster = new ObservableCollection<GF_Customer>(result.Record.Select(x => x.GF_Customer));
                    }));
                }
                else
                {
                    MessageBox.Show(response.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// The register's customer for a golfer of the roster.
        /// </summary>
        protected static Customer GetCustomer(GF_Customer golfer)
        {
            return new Customer
            {
                CustomerId = golfer.ID,
                FirstName = golfer.FirstName,
                LastName = golfer.LastName,
                MobileNo = golfer.MobileNo,
                Email = golfer.Email,
                Gender = golfer.Gender
            };
        }

        protected void RaiseAfterEdit()
        {
            AfterEdit?.Invoke(this, EventArgs.Empty);
        }
    }
}

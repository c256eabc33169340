/*
 * Adds or edits an activity league with the add-event popup's validation and save flow. An
 * existing league's title, dates and times are copied into the form, and the save goes to the
 * activity league endpoint.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using RestSharp;
using System;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Adds or edits an activity league.
    /// </summary>
    public class AddActivityLeagueManagerViewModel : AddEventPopupViewModel
    {
        private bool isOtherTabsEnable;
        private bool isPaymentMode;

        public event EventHandler AfterEditGolferDetails;

        public bool IsOtherTabsEnable
        {
            get { return isOtherTabsEnable; }
            set { isOtherTabsEnable = value; RaisePropertyChanged("IsOtherTabsEnable"); }
        }

        public bool IsPaymentMode
        {
            get { return isPaymentMode; }
            set { isPaymentMode = value; RaisePropertyChanged("IsPaymentMode"); }
        }

        /// <summary>
        /// With a null event, Eventobj stays null, so after a successful save the base raises
        /// AfterAdd as well as AfterEdit and sends ID 0.
        /// </summary>
        public AddActivityLeagueManagerViewModel(BanquetEvent eventobj, IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
            if (eventobj != null)
            {
                Eventobj = eventobj;
                EventTitle = eventobj.Title;
                EventStartDate = eventobj.StartDate;
                EventEndDate = eventobj.EndDate;
                EventStartTime = eventobj.StartTime;
                EventEndTime = eventobj.EndTime;
            }
        }

        /// <summary>
        /// Sends the base's parameter object (course, ID, title, dates, times) to
        /// SaveActivityLeagueManagerEvent instead of AddNewBanquetEvent.
        /// </summary>
        protected override void AddEvent(object parameter, Action<IRestResponse> callback)
        {
            POSDataAccess.SaveActivityLeagueManagerEvent(parameter, callback);
        }
    }
}

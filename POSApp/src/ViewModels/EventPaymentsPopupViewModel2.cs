/*
 * Takes a deposit or a final payment for a banquet, outing or league event and hands it to the
 * register as an order line. The event kind and payment kind passed to the constructor choose the
 * header text, how the amount is filled in and which save path runs. When a golfer is passed in,
 * the event is known up front. Otherwise, loading the view fills the events box from the server,
 * and picking an event fetches its balance and customer. Saving checks the selection and amount
 * and builds an OrderLineItem that wraps an EventItem. It then raises the matching success event,
 * publishes the item with its customer through the event aggregator and switches the top menu to
 * the POS tab.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.ViewModels.EventManager;
using POSApp.Views.EventManager;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Views;
using Microsoft.Win32;
using System.Linq;

using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
namespace POSApp.ViewModels
{
    /// <summary>
    /// One instance serves one popup, with its event and payment kinds fixed. Its public success
    /// events tell subscribers that a payment item has been handed on to the register.
    /// </summary>
    public class EventPaymentsPopupViewModel2 : ViewModelBase
    {
        #region Commands
        /// <summary>
        /// Runs LoadEvents, so the server fetch for the events box starts only when the view
        /// reports it has loaded. By then the constructor has already set the options and the
        /// golfer.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// Runs OnAddEventPayment with no can-execute check, so every validation happens inside the
        /// handler and is reported through message boxes.
        /// </summary>
        public ICommand AddEventPaymentCommand { get; set; }
        #endregion

        /// <summary>
        /// Raised by SaveDepositeEvent with a null sender and null arguments, just before the
        /// deposit item is published.
        /// </summary>
        public event EventHandler AfterPaymentSuccessfull;
        /// <summary>
        /// Raised by SaveFinalPaymentEvent with a null sender and null arguments, just before the
        /// final payment item is published.
        /// </summary>
        public event EventHandler AfterFinalPaymentSuccessfull;
        /// <summary>
        /// Both kinds are set once in the constructor. EventOption picks the loader and the header,
        /// and PaymentOption decides between deposit and final payment for loading, amount handling
        /// and saving.
        /// </summary>
        private EventsOption EventOption;
        private PaymentsOption PaymentOption;
        /// <summary>
        /// Carries the finished line item and its customer to the register, and switches the top
        /// menu tab after a save.
        /// </summary>
        private IEventAggregator eventaggrigator;
        private bool isVisibility;
        public bool IsVisibility
        {
            get { return isVisibility; }
            set
            {
                isVisibility = value;
                RaisePropertyChanged("isVisibility");
            }
        }

        private RegisterOtherEvent eventobj;
        public RegisterOtherEvent Eventobj
        {
            get { return eventobj; }
            set
            {
                eventobj = value;
                RaisePropertyChanged("Eventobj");
            }
        }

        private ObservableCollection<RegisterOtherEvent> eventsCollection;
        public ObservableCollection<RegisterOtherEvent> EventsCollection
        {
            get { return eventsCollection; }
            set
            {
                eventsCollection = value;
                RaisePropertyChanged("EventsCollection");
            }
        }

        /// <summary>
        /// This is a plain List, so bindings see a new roster only when the whole property is
        /// replaced, as GetEventGolferRosters does.
        /// </summary>
        private List<EventGolfer> rosterCollection;
        public List<EventGolfer> RosterCollection
        {
            get { return rosterCollection; }
            set
            {
                rosterCollection = value;
                RaisePropertyChanged("RosterCollection");
            }
        }

        /// <summary>
        /// GetEventGolfers appends the server roster to this collection, and SelectedEventGolfer is
        /// then picked from it.
        /// </summary>
        private ObservableCollection<EventGolfer> _EventGolfersData;

        public ObservableCollection<EventGolfer> EventGolfersData
        {
            get { return _EventGolfersData; }
            set
            {
                _EventGolfersData = value;
                this.RaisePropertyChanged("EventGolfersData");
            }
        }

        private RegisterOtherEvent selectedEventobj;

        public RegisterOtherEvent SelectedEventobj
        {
            get { return selectedEventobj; }
            set
            {
                selectedEventobj = value;

                // Any assignment, even null, enables the roster picker.
                IsEnabledRoster = true;
                RaisePropertyChanged("SelectedEventobj");
                // An event picked in the events box brings its balance and customer.
                if (CurrentEventObject == null && value != null)
                    GetEventDetails();
            }
        }

        private EventGolfer selectedRosterobj;

        public EventGolfer SelectedRosterobj
        {
            get { return selectedRosterobj; }
            set
            {
                selectedRosterobj = value;
                RaisePropertyChanged("SelectedRosterobj");

                // Update today's Amount with selected golfer Amount
                EventAmount = selectedRosterobj?.Outstandig ?? 0;
                // Copies the golfer's customer onto the selected event, so a later deposit or
                // final payment goes to that golfer. Clearing the roster choice clears the event's
                // customer as well. SelectedEventobj must already be set when a roster entry is
                // chosen.
                SelectedEventobj.Customer = selectedRosterobj?.GF_Customer;
            }
        }

        /// <summary>
        /// Fetches one event by the selected event's Id. It writes the server Id, the balance and
        /// the first customer back onto the same SelectedEventobj instance, so the item bound in
        /// the events box gains these values without being replaced.
        /// </summary>
        private void GetEventDetails()
        {
            POSDataAccess.EventDetails(SelectedEventobj.Id, new Action<IRestResponse>((xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The reply is deserialized and applied on the UI thread, because the fields
                    // written here feed bound properties.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var EventResponse = JsonConvert.DeserializeObject<OnlineEventResponseBody>(xx.Content);
                        CourseEvent EventwithParticipants = new CourseEvent();
                        EventwithParticipants = EventResponse.Record.Event;

                        // Customers.FirstOrDefault leaves Customer null when the event has no
                        // customers, and SaveDepositeEvent then falls back to the golfer's
                        // customer.
                        SelectedEventobj.Id = Convert.ToInt64(EventwithParticipants.ID);
                        SelectedEventobj.RemainBalance = EventwithParticipants.BalanceAmount;
                        SelectedEventobj.Customer = EventwithParticipants.Customers.FirstOrDefault();
                        IsEventFinalize = EventwithParticipants.IsEventFinalize;
                        // Only a final payment prefills the amount with the whole balance; a
                        // deposit keeps whatever amount was typed. For example, an event balance
                        // of 250 shows 250 as the amount to pay.
                        if (PaymentsOption.FinalPayment == PaymentOption)
                            EventAmount = EventwithParticipants.BalanceAmount;
                    }));
                }
                else
                {
                    // Any status other than OK, including Unauthorized, only shows this message.
                    // The selected event then stays without a fetched balance or customer.
                    MessageBox.Show("Something went wrong");
                }
            }));
        }


        private string headerText;
        public string HeaderText
        {
            get { return headerText; }
            set
            {
                headerText = value;
                RaisePropertyChanged("HeaderText");
            }
        }

        private string _EventsGolferName;

        public string EventsGolferName
        {
            get { return _EventsGolferName; }
            set
            {
                _EventsGolferName = value;
                this.RaisePropertyChanged("EventsGolferName");
            }
        }

        private bool isEnabledRoster;
        public bool IsEnabledRoster
        {
            get { return isEnabledRoster; }
            set
            {
                isEnabledRoster = value;
                RaisePropertyChanged("IsEnabledRoster");
            }
        }
        private decimal eventAmount;
        public decimal EventAmount
        {
            get { return eventAmount; }
            set
            {
                eventAmount = value;
                RaisePropertyChanged("EventAmount");
            }
        }
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        private bool isFinalPayment;
        public bool IsFinalPayment
        {
            get { return isFinalPayment; }
            set
            {
                isFinalPayment = value;
                RaisePropertyChanged("IsFinalPayment");
            }
        }

        private bool isEventFinalize;

        public bool IsEventFinalize
        {
            get { return isEventFinalize; }
            set
            {
                isEventFinalize = value;
                RaisePropertyChanged("IsEventFinalize");
            }
        }

        private bool _EventsComboBoxShow;
        public bool EventsComboBoxShow
        {
            get { return _EventsComboBoxShow; }
            set
            {
                _EventsComboBoxShow = value;
                RaisePropertyChanged("EventsComboBoxShow");
            }
        }

        /// <summary>
        /// Golfer handed to the constructor, or null. When it is set, GetEventsData builds the
        /// selection from it and the SelectedEventobj setter skips the server detail lookup.
        /// </summary>
        private EventGolfer _CurrentEventObject;
        public EventGolfer CurrentEventObject
        {
            get { return _CurrentEventObject; }
            set
            {
                _CurrentEventObject = value;
                RaisePropertyChanged("CurrentEventObject");
            }
        }

        private EventGolfer _SelectedEventGolfer;
        /// <summary>
        /// Selected Event Golfer Over the Calendar, After Selection Need to pass to the EventRoster View Model
        /// </summary>
        public EventGolfer SelectedEventGolfer
        {
            get { return _SelectedEventGolfer; }
            set
            {
                _SelectedEventGolfer = value;
                RaisePropertyChanged("SelectedEventGolfer");
            }
        }

        private EventRoster _SelectedRosterEvent;

        public EventRoster SelectedRosterEvent
        {
            get { return _SelectedRosterEvent; }
            set
            {
                _SelectedRosterEvent = value;
                RaisePropertyChanged("SelectedRosterEvent");
            }
        }


        #region This is Calender Properties for Multi Event Selection
        private ObservableCollection<POSApp.ViewModels.EventManager.CalendarEvent> calendarEvents;
        public ObservableCollection<POSApp.ViewModels.EventManager.CalendarEvent> CalendarEvents
        {
            get { return calendarEvents; }
            set
            {
                calendarEvents = value;
                RaisePropertyChanged("CalendarEvents");
            }
        }

        #endregion

        /// <summary>
        /// Collections start empty, so the view binds to real instances before any server reply
        /// arrives. Only a golf or activity league opened with a golfer hides the events box. Every
        /// other case shows it.
        /// </summary>
        public EventPaymentsPopupViewModel2(EventsOption eventOption, PaymentsOption paymentOption, IEventAggregator eventaggrigator, EventGolfer eventObject)
        {
            InitCommand();
            PaymentOption = paymentOption;
            EventOption = eventOption;
            this.eventaggrigator = eventaggrigator;
            // Mirrors the payment kind as a bindable flag.
            IsFinalPayment = paymentOption == PaymentsOption.FinalPayment;
            CurrentEventObject = eventObject;
            Eventobj = new RegisterOtherEvent() { };
            EventsCollection = new ObservableCollection<RegisterOtherEvent>();
            EventGolfersData = new ObservableCollection<EventGolfer>() { };
            RosterCollection = new List<EventGolfer>();
            if (eventOption == EventsOption.GolfLeague || eventOption == EventsOption.ActivityLeague)
            {
                if (eventObject != null)
                {
                    EventsComboBoxShow = false;
                    IsVisibility = false;
                    // A league golfer passed in must carry GF_Customer, because its FullName is
                    // read directly.
                    EventsGolferName = CurrentEventObject.GF_Customer.FullName;
                    // The golfer's outstanding amount becomes the starting amount for both deposit
                    // and final payment. For a final payment, GetEventsData later replaces it with
                    // the event balance.
                    EventAmount = Convert.ToDecimal(CurrentEventObject.Outstandig);
                }
                else
                {
                    EventsComboBoxShow = true;
                    IsVisibility = false;
                }
            }
            else
            {
                EventsComboBoxShow = true;
                IsVisibility = false;
            }
        }

        public void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            AddEventPaymentCommand = new DelegateCommand(this.OnAddEventPayment);
        }

        private bool canExecute()
        {
            if (SelectedEventobj != null && SelectedEventobj.RemainBalance > 0 && PaymentOption == PaymentsOption.FinalPayment)
            {
                return true;
            }
            else if (EventAmount > 0 && PaymentOption == PaymentsOption.Deposite)
            {
                return true;
            }
            return false;
        }
        private void ViewLoaded()
        {
            LoadEvents();
        }

        /// <summary>
        /// call a function depend on which user open a dialog from the Events-Pos menu.
        /// </summary>
        public void LoadEvents()
        {
            // Each of the six listed options sets a header and then goes through GetEventsData.
            // Any other option leaves the header empty and loads nothing.
            switch (EventOption)
            {
                case EventsOption.Banquet:
                    {
                        LoadBanquetEvents();
                        break;
                    }
                case EventsOption.GolfOuting:
                    {
                        LoadGolfOuting();
                        break;
                    }
                case EventsOption.GolfLeague:
                    {
                        LoadGolfLeagues();
                        break;
                    }
                case EventsOption.ActivityLeague:
                    {
                        LoadActivityLeagues();
                        break;
                    }
                case EventsOption.ActivityOuting:
                    {
                        LoadActivityOuting();
                        break;
                    }
                case EventsOption.ActivityLeagueDeposit:
                    {
                        LoadActivityLeagueDeposit();
                        break;
                    }

                default:
                    break;
            }
        }

        #region Event Options

        private void LoadBanquetEvents()
        {
            // Only the header differs between payment kinds here; the loading path is the same.
            if (PaymentsOption.FinalPayment == PaymentOption)
            {
                HeaderText = "BANQUET FINAL PAYMENTS";
            }
            else
            {
                HeaderText = "BANQUET DEPOSIT";
            }
            GetEventsData();
        }

        private void LoadGolfOuting()
        {
            if (PaymentsOption.FinalPayment == PaymentOption)
            {
                HeaderText = "GOLF OUTING FINAL PAYMENTS";
            }
            else
            {
                HeaderText = "GOLF OUTING DEPOSIT";
            }
            // Clearing the events box first means a reload shows an empty list until the server
            // reply replaces it. The banquet and league loaders leave the old list in place while
            // they fetch.
            EventsCollection = new ObservableCollection<RegisterOtherEvent>();
            GetEventsData();
        }

        private void LoadActivityOuting()
        {
            if (PaymentsOption.FinalPayment == PaymentOption)
            {
                HeaderText = "ACTIVITY OUTING FINAL PAYMENTS";
            }
            else
            {
                // The header wording depends on the running environment. Under CC25, this deposit
                // is labelled as private events.
                if (Data.DataModels.Helpers.CommonFunctions.GetEnvironment() == EnvironmentName.CC25.ToString())
                {
                    HeaderText = "PRIVATE EVENTS DEPOSIT";
                }
                else
                {
                    HeaderText = "ACTIVITY OUTING DEPOSIT";
                }
            }
            EventsCollection = new ObservableCollection<RegisterOtherEvent>();
            GetEventsData();
        }


        private void GetEventsData()
        {
            var startDate = DateTime.Now;
            if (EventOption == EventsOption.GolfLeague || EventOption == EventsOption.ActivityLeague)
            {
                if (CurrentEventObject != null)
                {
                    startDate = DateTime.Now > CurrentEventObject.GF_CourseEvents.EndDate ? Convert.ToDateTime(CurrentEventObject.GF_CourseEvents.EndDate) : DateTime.Now;
                }
            }
            // Opened from the register without a golfer, the events box offers the club's events
            // of this kind that are not finalized yet.
            if (CurrentEventObject == null)
            {
                GetNonFinalizeEvents(startDate);
                return;
            }
            // With a golfer, the selection is built locally from the golfer's course event.
            // TitleWithDate is the title, a hyphen and the start date as day, short month name and
            // year; a missing start date leaves a trailing hyphen. RemainBalance falls back to 0
            // when the event has no banquet profile.
            var eventDetails = new RegisterOtherEvent()
            {
                Id = CurrentEventObject.GF_CourseEvents.ID,
                Title = CurrentEventObject.GF_CourseEvents.Title,
                TitleWithDate = CurrentEventObject.GF_CourseEvents.Title + "-" + CurrentEventObject.GF_CourseEvents?.StartDate?.ToString("dd MMM yyyy"),
                RemainBalance = CurrentEventObject?.GF_CourseEvents?.EventBanquetProfile?.BalanceAmount ?? 0,
                Customer = CurrentEventObject.GF_Customer

            };
            if (PaymentsOption.FinalPayment == PaymentOption)
            {
                // For a final payment, this replaces the outstanding amount set in the constructor
                // with the event's banquet balance, or with 0 when there is no profile.
                EventAmount = CurrentEventObject?.GF_CourseEvents?.EventBanquetProfile?.BalanceAmount ?? 0;
            }
            // Assigning through the setter enables the roster picker. Because CurrentEventObject
            // is set, no server detail lookup follows.
            SelectedEventobj = eventDetails;
            SelectedEventGolfer = this != null ? CurrentEventObject : null;
        }

        /// <summary>
        /// Fills the events box with the club's events of this kind, from the given date on, that
        /// are not finalized yet.
        /// </summary>
        private void GetNonFinalizeEvents(DateTime startDate)
        {
            // The club comes from the selected course, the date is sent as year-month-day and the
            // event kind as the enum name. An Unauthorized reply logs the user out. Any status
            // other than OK or Unauthorized is ignored, which leaves the events box as it was.
            POSDataAccess.GetNonFinalizeEvents(ApplicationData.Instance.SelectedCourse.Club.ClubId, startDate.ToString("yyyy-MM-dd"), null, EventOption.ToString(), new Action<IRestResponse>((xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The reply is deserialized on the callback thread; only building the bound
                    // collection is handed to the dispatcher.
                    var response = JsonConvert.DeserializeObject<BanquetEventResponse>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Each item carries only its Id and titles. Balance and customer arrive
                        // later from GetEventDetails, once the user picks that event.
                        EventsCollection = new ObservableCollection<RegisterOtherEvent>(response.Record.Events.Select(x => new RegisterOtherEvent
                        {
                            Id = x.ID,
                            Title = x.Title,
                            TitleWithDate = x.Title + "-" + x.StartDate?.ToString("dd MMM yyyy")
                        }));
                    }));
                }
            }));
        }

        private void LoadGolfLeagues()
        {
            if (PaymentsOption.FinalPayment == PaymentOption)
            {
                HeaderText = "LEAGUE FINAL PAYMENTS";
            }
            else
            {
                HeaderText = "GOLF LEAGUE DEPOSIT";
            }
            GetEventsData();
        }

        private void LoadActivityLeagues()
        {
            if (PaymentsOption.FinalPayment == PaymentOption)
            {
                HeaderText = "LEAGUE FINAL PAYMENTS";
            }
            else
            {
                // As with activity outings, the deposit header wording depends on the CC25
                // environment.
                if (Data.DataModels.Helpers.CommonFunctions.GetEnvironment() == EnvironmentName.CC25.ToString())
                {
                    HeaderText = "LEAGUE DEPOSIT";
                }
                else
                {
                    HeaderText = "ACTIVITY LEAGUE DEPOSIT";
                }
            }
            GetEventsData();
        }

        private void LoadActivityLeagueDeposit()
        {
            if (PaymentsOption.FinalPayment == PaymentOption)
            {
                HeaderText = "LEAGUE FINAL PAYMENTS";
            }
            else
            {
                HeaderText = "ACTIVITY LEAGUE DEPOSIT";
            }

            GetEventsData();
        }
        #endregion
        /// <summary>
        /// Add Event Payment called-means comes here for event payment.
        /// </summary>
        private void OnAddEventPayment()
        {
            // The guards run in order, and the first failure shows its message and stops the save.
            if (SelectedEventobj == null)
            {
                MessageBox.Show("Please Select Event");
                return;
            }

            if (EventAmount <= 0 && PaymentsOption.Deposite == PaymentOption)
            {
                MessageBox.Show("Enter amount to be deposited.");
                return;
            }

            // This check rejects only negative balances, so a zero balance passes and is stopped
            // by SaveFinalPaymentEvent with its own message. A balance of -5 shows this message; a
            // balance of 0 shows the outstanding-balance one.
            if (SelectedEventobj != null && SelectedEventobj.RemainBalance < 0 && PaymentsOption.FinalPayment == PaymentOption)
            {
                MessageBox.Show("Final payment should be greater than zero");
                return;
            }

            // Every listed event option sends deposits to SaveDepositeEvent and final payments to
            // SaveFinalPaymentEvent. A combination outside these pairs does nothing.
            if (EventsOption.Banquet == EventOption && PaymentsOption.Deposite == PaymentOption)
            {
                SaveDepositeEvent();
            }
            else if (EventsOption.Banquet == EventOption && PaymentsOption.FinalPayment == PaymentOption)
            {
                SaveFinalPaymentEvent();
            }
            else if (EventsOption.GolfOuting == EventOption && PaymentsOption.Deposite == PaymentOption)
            {
                SaveDepositeEvent();
            }
            else if (EventsOption.GolfOuting == EventOption && PaymentsOption.FinalPayment == PaymentOption)
            {
                SaveFinalPaymentEvent();
            }
            else if (EventsOption.GolfLeague == EventOption && PaymentsOption.Deposite == PaymentOption)
            {
                SaveDepositeEvent();
            }
            else if (EventsOption.GolfLeague == EventOption && PaymentsOption.FinalPayment == PaymentOption)
            {
                SaveFinalPaymentEvent();
            }
            else if (EventsOption.ActivityLeague == EventOption && PaymentsOption.Deposite == PaymentOption)
            {
                SaveDepositeEvent();
            }
            else if (EventsOption.ActivityLeague == EventOption && PaymentsOption.FinalPayment == PaymentOption)
            {
                SaveFinalPaymentEvent();
            }
            else if (EventsOption.ActivityOuting == EventOption && PaymentsOption.Deposite == PaymentOption)
            {
                SaveDepositeEvent();
            }
            else if (EventsOption.ActivityOuting == EventOption && PaymentsOption.FinalPayment == PaymentOption)
            {
                SaveFinalPaymentEvent();
            }
            else if (EventsOption.ActivityLeagueDeposit == EventOption && PaymentsOption.Deposite == PaymentOption)
            {
                SaveDepositeEvent();
            }
            else if (EventsOption.ActivityLeagueDeposit == EventOption && PaymentsOption.FinalPayment == PaymentOption)
            {
                SaveFinalPaymentEvent();
            }

        }
        private void SaveFinalPaymentEvent()
        {
            // This repeats the caller's null check, so the method stays guarded when it is called
            // on its own.
            if (SelectedEventobj == null)
            {
                MessageBox.Show("Please select a Event!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (SelectedEventobj.RemainBalance <= 0)
            {
                MessageBox.Show("Outstanding balance should be greater than $ 0", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // Every price field on the line holds the entered EventAmount, with no tax or
            // discount, while the EventItem records the whole RemainBalance. For example, a
            // balance of 300 with 120 entered gives a line of 120 that holds an item of 300. The
            // line Id is 0, unlike a deposit line.
            OrderLineItem selectedOrderLineItem = new OrderLineItem
            {
                Id = 0,
                Title = SelectedEventobj.Title,
                ItemType = "GF_EventTransaction",
                Quantity = 1,
                CostPrice = EventAmount ,
                UnitListPrice = EventAmount,
                UnitPrice = EventAmount,
                DiscountAmount = 0,
                Amount = EventAmount ,
                TaxAmount = 0,
                Item = new EventItem
                {
                    Id=0,
                    CourseEventId = SelectedEventobj.Id,
                    PaymentType = "Final Payment",
                    Amount=SelectedEventobj.RemainBalance
                }
            };

            // Subscribers hear of success before the item is published to the register.
            if (AfterFinalPaymentSuccessfull != null)
                AfterFinalPaymentSuccessfull(null, null);
            var GolfEventPaymentEvent = eventaggrigator.GetEvent<GolfEventPayment>();
            // Prism returns one event instance per type, so the customer set here is read by
            // handlers together with the published item. A null customer is passed on unchanged.
            GolfEventPaymentEvent.Customer = SelectedEventobj.Customer;
            GolfEventPaymentEvent.Publish(selectedOrderLineItem);
            // The top menu switches to the POS tab only after the item has been published.
            eventaggrigator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
        }

        private void SaveDepositeEvent()
        {
            if (SelectedEventobj == null)
            {
                MessageBox.Show("Please select a Event!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // This repeats the deposit amount check from OnAddEventPayment for direct calls.
            if (EventAmount <= 0)
            {
                MessageBox.Show("Invalid Amount!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            // Unlike a final payment, the deposit line uses the event's Id as its own Id. All
            // price fields hold the entered amount.
            OrderLineItem selectedOrderLineItem = new OrderLineItem
            {
                Id = SelectedEventobj.Id,
                Title = SelectedEventobj.Title,
                ItemType = "GF_EventTransaction",
                Quantity = 1,
                CostPrice = this.EventAmount ,
                UnitListPrice = EventAmount,
                UnitPrice = EventAmount,
                DiscountAmount = 0,
                Amount = EventAmount ,
                TaxAmount = 0
            };

            // The roster may have been selected over the calendar view or over the combobox.
            if(SelectedRosterobj!=null)
            {
                // A roster golfer picked in this popup takes precedence over the golfer the popup
                // was opened for, and the deposit is tied to that golfer's Id.
                selectedOrderLineItem.Item = new EventItem
                {
                    Id = 0,
                    CourseEventId = SelectedEventobj.Id,
                    PaymentType = PaymentsOption.Deposite.ToString(),
                    Amount = EventAmount,
                    EventGolferID = selectedRosterobj.Id
                    // this will mark the Deposit item with the Event Golfer Id in EventItems table.
                    //this will help for Back filling off Deposit item with its respective rostering. 
                    //mean the Event appointment Deposit mark.
                };
            }
            else
            {
                selectedOrderLineItem.Item = new EventItem
                {
                    Id = 0,
                    CourseEventId = SelectedEventobj.Id,
                    PaymentType = PaymentsOption.Deposite.ToString(),
                    Amount = EventAmount,
                    EventGolferID = CurrentEventObject?.Id //this will set Null for Deposit created from POS->Events->Deposit; since no event golfer id to be passed from here
                    // this will mark the Deposit item with the Event Golfer Id in EventItems table.
                    //this will help for Back filling off Deposit item with its respective rostering. 
                    //mean the Event appointment Deposit mark.
                };
            }

            // The success event is raised before the item is published.
            if (AfterPaymentSuccessfull != null)
                AfterPaymentSuccessfull(null, null);
            var GolfEventPaymentEvent = eventaggrigator.GetEvent<GolfEventPayment>();
            // The customer falls back to the opening golfer's customer when the selected event has
            // none, for example when GetEventDetails found no customers for the event.
            GolfEventPaymentEvent.Customer = SelectedEventobj.Customer ?? CurrentEventObject?.GF_Customer;
            GolfEventPaymentEvent.Publish(selectedOrderLineItem);
            eventaggrigator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
        }

        #region Event Roster
        /// <summary>
        /// Loads the roster for the opening golfer's event and appends the reply to
        /// EventGolfersData instead of replacing it. It then selects the entry whose Id matches
        /// that golfer, or null if there is none. CurrentEventObject must be set before this is
        /// called.
        /// </summary>
        public void GetEventGolfers()
        {
            POSDataAccess.GetEventGolfersList(ApplicationData.Instance.SelectedCourse.ID, CurrentEventObject.EventId, 1, null, new Action<IRestResponse>((xx) =>
            {
                // An Unauthorized reply logs the user out. Any other status apart from OK is
                // ignored.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var EventGolfers = new EventGolfersResponseBody();
                    EventGolfers = JsonConvert.DeserializeObject<EventGolfersResponseBody>(xx.Content);

                    if (EventGolfers.Record.Count > 0)
                        EventGolfersData.AddRange(EventGolfers.Record);

                    // The lookup matches on the event golfer Id, not on the event Id used in the
                    // request.
                    if (EventGolfersData.Count > 0)
                        SelectedEventGolfer = EventGolfersData.FirstOrDefault(s => s.Id == CurrentEventObject.Id);
                }
            }));
        }

        /// <summary>
        /// Loads the roster for the event chosen in the events box and replaces RosterCollection as
        /// a whole. SelectedEventobj must be set first. Statuses other than OK and Unauthorized
        /// leave the roster unchanged.
        /// </summary>
        public void GetEventGolferRosters()
        {
            POSDataAccess.GetEventGolfersList(ApplicationData.Instance.SelectedCourse.ID, SelectedEventobj.Id, 1, null, new Action<IRestResponse>((xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var EventGolfers = new EventGolfersResponseBody();
                    EventGolfers = JsonConvert.DeserializeObject<EventGolfersResponseBody>(xx.Content);
                    // Assigning through the property raises the change notification, which is what
                    // refreshes the roster picker bound to this list.
                    RosterCollection = EventGolfers.Record;
                }
            }));
        }

        #endregion
    }
}

/*
 * Loads and edits order tracking for an activity or outing event. Selecting the order-tracking
 * view fetches the event's tracked orders and the club's terminal locations, then merges those
 * locations with the event's saved tracking links so each location carries a selection flag and,
 * where linked, the saved link Id. Checking or unchecking a location adds or deletes that link on
 * the server, and a successful add reloads the merged list. Server calls answer through callbacks,
 * and changes to bound collections are posted to the UI dispatcher. An Unauthorized response logs
 * the user out, and opening an order shows its receipt dialog.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using MvvmValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Extensions;
using POSApp.ViewModels.CRM;
using POSApp.Views;
using Rh.DateRange.Picker;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Drawing.Printing;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels.EventManager
{
	public partial class ActivityOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
	{
		/// <summary>
		/// Every club terminal location, one entry each, with IsSelected set from whether the event
		/// already had a saved link when the list was last merged.
		/// </summary>
		public ObservableCollection<EventTrackingTerminalLocation> TerminalLocations
		{
			get { return GetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>("TerminalLocations"); }
			set { SetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>(value, "TerminalLocations"); }
		}

		/// <summary>
		/// The event's saved links exactly as the server returned them; after the merge every entry
		/// in it is flagged as selected.
		/// </summary>
		public ObservableCollection<EventTrackingTerminalLocation> EventTrackingTerminalLocationList
		{
			get { return GetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>("EventTrackingTerminalLocationList"); }
			set { SetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>(value, "EventTrackingTerminalLocationList"); }
		}

		/// <summary>
		/// A separate collection holding the same saved links as EventTrackingTerminalLocationList.
		/// </summary>
		public ObservableCollection<EventTrackingTerminalLocation> SelectedTerminalLocations
		{
			get { return GetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>("SelectedTerminalLocations"); }
			set { SetPropertyValue<ObservableCollection<EventTrackingTerminalLocation>>(value, "SelectedTerminalLocations"); }
		}

		public ICommand LoadEventOrderTrackingCommand
		{
			get;
			set;
		}


		public ICommand CheckedEventTrackingSelectionCommand
		{
			get;
			set;
		}

		public ICommand OpenEventTrackingOrderReceiptCommand
		{
			get;
			set;
		}

		private bool isOrderTrackingSelected;
		/// <summary>
		/// Each assignment of true reloads both orders and terminal locations, even if the value
		/// was already true; false only stores the flag and leaves loaded data in place.
		/// </summary>
		public bool IsOrderTrackingSelected
		{
			get { return isOrderTrackingSelected; }
			set
			{
				isOrderTrackingSelected = value;
				if (isOrderTrackingSelected == true)
				{
					LoadEventOrderTracking();
					PopulateTerminalLocations();
				}
				this.RaisePropertyChanged(nameof(IsOrderTrackingSelected));
			}
		}


        /// <summary>
        /// Fetches the tracked orders for the selected club and this event; deserialization and
        /// collection assignment run inside the dispatcher because the callback may not be on the
        /// UI thread.
        /// </summary>
        private void LoadEventOrderTracking()
        {
            POSDataAccess.TrackOrdersWithEventId(ApplicationData.Instance.SelectedCourse.Club.ClubId, Eventobj.ID, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(
               DispatcherPriority.Normal,
               new Action(delegate
               {
                   var obj = JsonConvert.DeserializeObject<EventTrackingOrderResponseBody>(xx.Content);
                   if (obj.Record != null)
                   {
                       obj.Record.ForEach(e =>
                       {
                           // A missing PaidAt falls back to the current UTC time, and each value
                           // is then treated as UTC and shifted to local time for display.
                           e.PaidAt = TimeZone.CurrentTimeZone.ToLocalTime(e.PaidAt ?? DateTime.UtcNow);
                       });
                       this.OrderTrackingList = new ObservableCollection<EventTrackingOrderData>(obj.Record);
                       // A null or empty Totals converts to an empty string and gives 0; otherwise
                       // the text is parsed, for example "125.50" becomes 125.50.
                       this.TotalEventTrackingAmount = Convert.ToString(obj.Totals) != "" ? Convert.ToDecimal(obj.Totals) : 0;
                   }
                   else
                       this.OrderTrackingList = new ObservableCollection<EventTrackingOrderData>();
               }));
                }
                else
                {
                    // Unauthorized is handled first, so only other non-OK statuses reach this
                    // message handler.
                    HandleResponseMessage(xx.ErrorMessage);
                }
            });
        }



        /// <summary>
        /// TerminalLocations is replaced by an empty collection before the request, so the bound
        /// list is empty while loading; a non-OK response or a missing record or location list
        /// leaves it empty.
        /// </summary>
        private void PopulateTerminalLocations()
		{
			TerminalLocations = new ObservableCollection<EventTrackingTerminalLocation>();

			POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
			{

				if (xx.StatusCode == HttpStatusCode.OK)
				{
					// Deserialization happens on the callback thread; only the copy and the merge
					// are posted to the dispatcher.
					var terminalResponse = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);

					if (terminalResponse.Record != null)
					{
						Application.Current.Dispatcher.BeginInvoke(
							DispatcherPriority.Normal,
							new Action(delegate
							{
								var terminalLocationsList = terminalResponse.Record.TerminalLocations == null ? null
									: new List<Data.DataModels.Settings.TerminalLocation>(terminalResponse.Record.TerminalLocations);
								if (terminalLocationsList != null)
								{
									GetEventTrackingTerminalLocationList(terminalLocationsList);
								}
							}));
					}
				}
			});
		}

		/// <summary>
		/// Requests the event's saved links and builds one TerminalLocations entry per club
		/// location passed in, appending to the collection that PopulateTerminalLocations has just
		/// reset.
		/// </summary>
		private void GetEventTrackingTerminalLocationList(List<TerminalLocation> terminalLocationsList)
		{
			long? clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
			long eventId = Eventobj.ID;

			IsBusy = true;

			POSDataAccess.GetEventTrackingTerminalLocation(clubId, eventId, (x) =>
			{
				IsBusy = false;

				if (x.StatusCode == HttpStatusCode.Unauthorized)
				{
					LogoutonUnAuthorizedAccess();
					IsBusy = false;
					return;
				}

				if (x.StatusCode == HttpStatusCode.OK)
				{
					var response = JsonConvert.DeserializeObject<EventTrackingResponseBody>(x.Content);
					if (response.Status == 1)
					{
						if (response.Record != null)
						{
							Application.Current.Dispatcher.BeginInvoke(
								DispatcherPriority.Normal,
								new Action(delegate
								{
									if (response.Record.EventTrackingTerminalLocations != null)
									{
										EventTrackingTerminalLocationList = new ObservableCollection<EventTrackingTerminalLocation>(
											response.Record.EventTrackingTerminalLocations.ToList());
										foreach (var terminalData in terminalLocationsList)
										{
											// Locations are matched to saved links by
											// TerminalLocationId. With club locations 1, 2 and 3
											// and one saved link for location 2, three entries are
											// added and only location 2 is selected and carries
											// the link Id.
											var data = EventTrackingTerminalLocationList.Where(a => a.TerminalLocationId == terminalData.Id).FirstOrDefault();

											EventTrackingTerminalLocation eventTrackingTerminalLocation = new EventTrackingTerminalLocation();

											eventTrackingTerminalLocation.ClubId = terminalData.ClubId;
											eventTrackingTerminalLocation.EventId = eventobj.ID;
											eventTrackingTerminalLocation.TerminalLocation = terminalData;
											eventTrackingTerminalLocation.TerminalLocationId = terminalData.Id;

											if (data != null)
											{
												eventTrackingTerminalLocation.Id = data.Id;
												eventTrackingTerminalLocation.IsSelected = true;
											}
											else
											{
												eventTrackingTerminalLocation.IsSelected = false;
											}

											// Nothing here clears the collection, so running the
											// merge twice without a fresh reset would list each
											// location twice.
											TerminalLocations.Add(eventTrackingTerminalLocation);

										}

										EventTrackingTerminalLocationList.ForEach(a =>
										{
											a.IsSelected = true;
										});

										SelectedTerminalLocations = new ObservableCollection<EventTrackingTerminalLocation>(
											EventTrackingTerminalLocationList);

										IsBusy = false;
									}
								}));
						}
					}
				}

				// Runs as soon as the callback returns, so the busy flag is cleared before the
				// dispatched merge has run.
				IsBusy = false;
			});
		}

		/// <summary>
		/// Reads IsSelected after the checkbox has already changed it: true creates the link for
		/// this location, false deletes it.
		/// </summary>
		private void CheckedEventTrackingSelection(EventTrackingTerminalLocation eventTrackingTerminalLocationData)
		{
			if (eventTrackingTerminalLocationData.IsSelected == true)
			{
				OnAddEventTrackingTerminalLocation(eventTrackingTerminalLocationData);

			}
			else
			{
				// Deletion identifies the link by the entry's Id, which is only filled for
				// locations that had a saved link at the last merge.
				OnRemoveEventTrackingTerminalLocation(eventTrackingTerminalLocationData);

			}
		}

		private void OnAddEventTrackingTerminalLocation(EventTrackingTerminalLocation eventTrackingTerminalLocationData)
		{
			IsBusy = true;

			POSDataAccess.AddEventTrackingTerminalLocation(eventTrackingTerminalLocationData, (xx) =>
			{
				IsBusy = false;

				if (xx.StatusCode == HttpStatusCode.Unauthorized)
				{
					LogoutonUnAuthorizedAccess();
					return;
				}

				if (xx.StatusCode == HttpStatusCode.OK)
				{
					var response = JsonConvert.DeserializeObject<EventTrackingResponseBody>(xx.Content);

					if (response.Status == 1)
					{
						AlertManager.ShowAlert(response.Message);
						// The list is reloaded so the new row carries its saved Id.
						Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(PopulateTerminalLocations));
					}
				}
				else
				{
					// Any status other than OK or Unauthorized gets this generic message, while an
					// OK reply whose Status is not 1 shows nothing.
					MessageBox.Show("Something went wrong");
				}
			});
		}

		private void OnRemoveEventTrackingTerminalLocation(EventTrackingTerminalLocation eventTrackingTerminalLocationData)
		{
			// The list is not reloaded after a delete. Non-OK replies and a Status other than 1
			// produce no message.
			POSDataAccess.DeleteEventTrackingTerminalLocation(eventTrackingTerminalLocationData.Id, (x) =>
			{
				IsBusy = false;

				if (x.StatusCode == HttpStatusCode.Unauthorized)
				{
					LogoutonUnAuthorizedAccess();
					return;
				}

				if (x.StatusCode == HttpStatusCode.OK)
				{
					var response = JsonConvert.DeserializeObject<EventTrackingResponseBody>(x.Content);

					if (response.Status == 1)
					{
						AlertManager.ShowAlert(response.Message);
					}
				}
			});
		}

		/// <summary>
		/// Does nothing unless the receipt list setting is Show. An OrderId of zero or less shows a
		/// message instead of the receipt, and the receipt opens as a modal dialog owned by the
		/// event window.
		/// </summary>
		private void OpenEventTrackingOrderReceiptDetails(EventTrackingOrderData eventTrackingOrderData)
		{
			if ((ReceiptListType)ApplicationData.Instance.ShowReceipts != ReceiptListType.Show) { return; }
			if (eventTrackingOrderData.OrderId > 0)
			{
				new ReceiptPopupView(eventTrackingOrderData.OrderId, EventAggregator)
				{
					Owner = activityOutingAddNewEventWindow
				}.ShowDialog();
			}
			else
			{
				MessageBox.Show("This Order does not associate Ledger.");
			}
		}

	}
}

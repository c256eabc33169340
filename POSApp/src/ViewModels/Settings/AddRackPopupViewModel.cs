/*
 * Backs a popup that lists the schedules of one rack rate and lets the user add, edit and delete
 * them. The rack rate passed to the constructor supplies the ID used for every load and for new
 * schedules. ViewLoadedCommand starts the first load. Add and edit open a modal schedule dialog,
 * and its After_UpdateNotes event triggers a fresh load. A delete removes the row locally only
 * after the server confirms it. Server replies are JSON where Status 1 counts as success, and list
 * changes are posted to the WPF dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using MvvmValidation;
using System.Resources;
using POSApp.Views.Settings;
using POSApp.DialogWindows.Settings;

namespace POSApp.ViewModels.Settings
{
    public class AddRackPopupViewModel : ViewModelBase
    {
        #region Private Fields
        /// <summary>
        /// Loads replace this collection wholesale, so the setter's change notification is what
        /// rebinds the view; only a delete edits it in place.
        /// </summary>
        private ObservableCollection<RackRateSchedule> _RackRateScheduleList;
        public ObservableCollection<RackRateSchedule> RackRateScheduleList
        {
            get { return (_RackRateScheduleList); }
            set
            {
                _RackRateScheduleList = value;
                RaisePropertyChanged("RackRateScheduleList");
            }
        }

        private bool IsClassRate = false;
        /// <summary>
        /// Set while a delete request is pending and cleared as soon as any reply arrives, whatever
        /// its status.
        /// </summary>
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>("IsBusy"); }
            set { SetPropertyValue<bool>(value, "IsBusy"); }
        }
        /// <summary>
        /// Holds the most recently opened schedule dialog; each add or edit overwrites it with a
        /// new window.
        /// </summary>
        EditRackRateScheduleView newScheduleView;

        [Import]
		public IEventAggregator EventAggregator { get; set; }
		public ICommand ViewLoadedCommand { get; set; }
        public ICommand DeleteRackRateScheduleCommand { get; set; }
        public ICommand AddScheduleCommand { get; set; }
        public ICommand EditScheduleCommand { get; set; }
        /// <summary>
        /// Loads and AddSchedule read its ID, so it must be non-null before the view loads.
        /// </summary>
        public RACKRate RackRateObj { get; set; }
        #endregion

        #region Constructors
        private void RunOnMainThread(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }
        [ImportingConstructor]
        public AddRackPopupViewModel(RACKRate rackRate)
        {
            RackRateObj = rackRate;
            ViewLoadedCommand = new DelegateCommand(ViewLoadedHandler);
            DeleteRackRateScheduleCommand = new DelegateCommand<RackRateSchedule>(DeleteRackRateSchedule);
            AddScheduleCommand = new DelegateCommand(AddSchedule);
            EditScheduleCommand = new DelegateCommand<RackRateSchedule>(EditSchedule);

        }

        private void ViewLoadedHandler()
        {
            PopulateRackRateData(RackRateObj.ID);
        }
        /// <summary>
        /// Opens a blank schedule tied to the current rack rate in create mode; ShowDialog blocks
        /// until the dialog closes.
        /// </summary>
        private void AddSchedule()
        {
            bool IsEdit = false;
            RackRateSchedule rackRateSchedule = new RackRateSchedule();
            rackRateSchedule.RackRateId = RackRateObj.ID;
            newScheduleView = new EditRackRateScheduleView(rackRateSchedule, IsEdit, EventAggregator);
            newScheduleView.Owner = Application.Current.MainWindow;
            newScheduleView.viewModel.After_UpdateNotes += After_UpdateNotes;
            newScheduleView.ShowDialog();
        }

        /// <summary>
        /// Passes the chosen row to the dialog with edit mode on, so the dialog works on that
        /// existing schedule.
        /// </summary>
        private void EditSchedule(RackRateSchedule item)
        {
            bool IsEdit = true;
            newScheduleView = new EditRackRateScheduleView(item, IsEdit, EventAggregator);
            newScheduleView.Owner = Application.Current.MainWindow;
            newScheduleView.viewModel.After_UpdateNotes += After_UpdateNotes;
            newScheduleView.ShowDialog();
        }
        void After_UpdateNotes(object sender, EventArgs e)
        {
            PopulateRackRateData(RackRateObj.ID);
        }

        #endregion
        #region Delete Rack Rate

        /// <summary>
        /// Answering No sends nothing. On an OK reply with Status 1 the row is removed without a
        /// reload; any other Status only shows the server's message, and non-OK replies just clear
        /// IsBusy.
        /// </summary>
        private void DeleteRackRateSchedule(RackRateSchedule item)
        {
            var result = MessageBox.Show("Are you sure you want to remove this rack rate schedule?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (result == MessageBoxResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteRACKRateSchedule(item.ID, (response) =>
                {
                    this.IsBusy = false;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var earlierResponse = JsonConvert.DeserializeObject<RackRateScheduleResponse>(response.Content);
                        if (earlierResponse.Status != 1)
                        {
                            AlertManager.ShowAlert(earlierResponse.Message);
                        }
                        else
                        {
                            AlertManager.ShowAlert(earlierResponse.Message);
                            // The bound collection is changed on the UI thread, so the removal is
                            // queued through the dispatcher.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                RackRateScheduleList.Remove(item);
                            }));
                        }
                    }
                });
            }
        }
        #endregion
		#region API call to populate schedule list
		/// <summary>
		/// Unauthorized logs the user out and stops, and other non-OK codes leave the list
		/// untouched. On OK, a null reply, a Status other than 1 or a null Record all give an empty
		/// list, so a failed load clears the grid instead of keeping stale rows.
		/// </summary>
		public void PopulateRackRateData(long id)
        {
            POSDataAccess.GetRackRateSchedule(id, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var earlierResponse = JsonConvert.DeserializeObject<RackRateScheduleResponse>(response.Content);
                        if (earlierResponse != null && earlierResponse.Status == 1 && earlierResponse.Record != null)
                        {
                            RackRateScheduleList = new ObservableCollection<RackRateSchedule>(earlierResponse.Record);
                        }
                        else
                        {
                            RackRateScheduleList = new ObservableCollection<RackRateSchedule>();
                        }
                    }));
                }
            });
        }
		#endregion
	}

}

/*
 * Backs a popup that lists the schedules of one class rule and lets the user add, edit and delete
 * them. The ClassRuleInfo given to the constructor supplies the ID for loads and for new
 * schedules. ViewLoadedCommand triggers the first load. The modal add/edit dialog and a confirmed
 * delete both end in a full reload from the server rather than a local edit. A JSON Status of 1
 * marks success, and the list is replaced on the WPF dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
namespace POSApp.ViewModels.Settings
{
    public class ScheduleClassRatePopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Only PopulateClassRateData assigns this, always with a new collection, so bindings rely
        /// on the setter's change notification.
        /// </summary>
        private ObservableCollection<ClassRateSchedule> _ClassRateScheduleList;
        public ObservableCollection<ClassRateSchedule> ClassRateScheduleList
        {
            get { return _ClassRateScheduleList; }
            set
            {
                _ClassRateScheduleList = value;
                RaisePropertyChanged("ClassRateScheduleList");
            }
        }
        /// <summary>
        /// True only while a delete request waits for its reply; loads do not set it.
        /// </summary>
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>("IsBusy"); }
            set { SetPropertyValue<bool>(value, "IsBusy"); }
        }

        private void RunOnMainThread(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        [Import]
		public IEventAggregator EventAggregator { get; set; }
		public ICommand ViewLoadedCommand { get; set; }
        public ICommand DeleteClassRateScheduleCommand { get; set; }
		public ICommand AddScheduleCommand { get; set; }
		public ICommand EditScheduleCommand { get; set; }

        /// <summary>
        /// Set in the constructor; its ID keys every load and every new schedule.
        /// </summary>
        public ClassRuleInfo ClassRateObj { get; set; }
        /// <summary>
        /// Holds the most recently opened dialog; each add or edit replaces it and subscribes to
        /// its view model's After_UpdateNotes.
        /// </summary>
        AddEditClassRateScheduleView newScheduleView;
        [ImportingConstructor]

        public ScheduleClassRatePopupViewModel(ClassRuleInfo classRuleInfo)
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoadedHandler);
            DeleteClassRateScheduleCommand = new DelegateCommand<ClassRateSchedule>(DeleteClassRateSchedule);
            AddScheduleCommand = new DelegateCommand(AddSchedule);
            EditScheduleCommand = new DelegateCommand<ClassRateSchedule>(EditSchedule);
            ClassRateObj = classRuleInfo;
        }

        private void ViewLoadedHandler()
        {
            PopulateClassRateData(ClassRateObj.ID);
        }
        /// <summary>
        /// Creates an empty schedule bound to the current class rule and opens it in create mode;
        /// ShowDialog blocks until the window closes.
        /// </summary>
        private void AddSchedule()
        {
            bool IsEdit = false;
            ClassRateSchedule classRateSchedule = new ClassRateSchedule();
            classRateSchedule.ClassRuleId = ClassRateObj.ID;

            newScheduleView = new AddEditClassRateScheduleView(classRateSchedule, IsEdit, EventAggregator);
            newScheduleView.Owner = Application.Current.MainWindow;
            newScheduleView.viewModel.After_UpdateNotes += After_UpdateNotes;
            newScheduleView.ShowDialog();
        }

        /// <summary>
        /// Opens the selected row in edit mode; a raised After_UpdateNotes reloads the list.
        /// </summary>
        private void EditSchedule(ClassRateSchedule item)
        {
            bool IsEdit = true;
            newScheduleView = new AddEditClassRateScheduleView(item, IsEdit, EventAggregator);
            newScheduleView.Owner = Application.Current.MainWindow;
            newScheduleView.viewModel.After_UpdateNotes += After_UpdateNotes;
            newScheduleView.ShowDialog();
        }
        void After_UpdateNotes(object sender, EventArgs e)
        {
            PopulateClassRateData(ClassRateObj.ID);
        }

        #region Delete Class Rate

		/// <summary>
		/// Nothing is sent unless the user answers Yes. After an OK reply, Status 1 shows the
		/// message and reloads the whole list instead of removing the row, so the grid matches the
		/// server. Other Status values only show the message, and non-OK replies just clear IsBusy.
		/// </summary>
		private void DeleteClassRateSchedule(ClassRateSchedule item)
        {
			var result = MessageBox.Show("Are you sure you want to remove this class rate schedule?", "Delete Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (result == MessageBoxResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteClassRateSchedule(item.ID, (response) =>
                {
                    this.IsBusy = false;
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Parsing, alerts and the follow-up reload all start from inside this
                        // UI-thread call.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
							var earlierResponse = JsonConvert.DeserializeObject<ClassRateScheduleResponse>(response.Content);
                            if (earlierResponse.Status == 1 )
                            {
                                AlertManager.ShowAlert(earlierResponse.Message);
                                PopulateClassRateData(ClassRateObj.ID);
                            }
                            else
                            {
                                AlertManager.ShowAlert(earlierResponse.Message);
                            }
                        }));
						
                    }
                });
            }
        }
        #endregion

		#region API call to populate schedule list
        /// <summary>
        /// This method is used to populate class rate schedule data based  on different rules
        /// </summary>
        public void PopulateClassRateData(long id)
		{
			// Unauthorized logs out and returns, and other non-OK codes change nothing. On OK, a
			// missing reply, a non-1 Status or a null Record leaves an empty list rather than the
			// previous rows.
			POSDataAccess.GetClassRateSchedule(id, (response) =>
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
						var earlierResponse = JsonConvert.DeserializeObject<ClassRateScheduleResponse>(response.Content);
						if (earlierResponse != null && earlierResponse.Status == 1 && earlierResponse.Record != null)
						{
							ClassRateScheduleList = new ObservableCollection<ClassRateSchedule>(earlierResponse.Record);
						}
						else
						{
							ClassRateScheduleList = new ObservableCollection<ClassRateSchedule>();
						}
					}));
				}
			});
		}
		#endregion
	}

}

/*
 * Backs the add/edit dialog for a class rate schedule. The constructor either copies an existing
 * ClassRateSchedule into bindable properties or seeds today's date for a new one, then wires the
 * commands. Saving runs OnAddSchedule, which validates the form and sends the values to
 * POSDataAccess.UpdateNewClassRuleSchedule. On a successful response it shows the server message,
 * closes the view passed to the constructor and raises After_UpdateNotes so the opener can reload.
 * The record identifiers sent with the save come from the object passed in, not from the editable
 * properties.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System.Printing;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditClassRateScheduleViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditClassRateScheduleViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Record being edited. OnAddSchedule reads its ID and ClassRuleId in both add and edit
        /// mode, so it must be non-null when saving.
        /// </summary>
        ClassRateSchedule classRateSchedule;
        /// <summary>
        /// Dialog window this view model drives; OnClose closes it after a successful save or when
        /// the close command runs.
        /// </summary>
        private DialogWindows.Settings.AddEditClassRateScheduleView addEditClassRateScheduleView;
        /// <summary>
        /// Fixed at construction. It chooses between copying the record's values and seeding
        /// defaults, and it picks the title text.
        /// </summary>
        private bool isEdit;

        #endregion

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #region Public Variables

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CloseScheduleCommand { get; set; }
        public ICommand AddEditScheduleCommand { get; set; }
        #endregion
        /// <summary>
        /// Raised with a null sender and null args after a successful save, once the dialog has
        /// already been closed.
        /// </summary>
        public event EventHandler After_UpdateNotes;

        private bool isSaveEnable;
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }

        public long ID { get; set; }
        public long ClubId { get; set; }
        public long CourseID { get; set; }
        
        public long? ClassRuleId { get; set; }

        private decimal rate;
        public decimal Rate
        {
            get { return rate; }
            set
            {
                rate = value;
                RaisePropertyChanged("Rate");
            }
        }
        /// <summary>
        /// The day flags are stored through the base class's keyed property bag. OnAddSchedule
        /// refuses to send unless at least one of the seven is true.
        /// </summary>
        public bool Monday
        {
            get { return this.GetPropertyValue<bool>("Monday"); }
            set { this.SetPropertyValue(value, "Monday"); }
        }
        public bool Tuesday
        {
            get { return this.GetPropertyValue<bool>("Tuesday"); }
            set { this.SetPropertyValue(value, "Tuesday"); }
        }
        public bool Wednesday
        {
            get { return this.GetPropertyValue<bool>("Wednesday"); }
            set { this.SetPropertyValue(value, "Wednesday"); }
        }
        public bool Thursday
        {
            get { return this.GetPropertyValue<bool>("Thursday"); }
            set { this.SetPropertyValue(value, "Thursday"); }
        }
        public bool Friday
        {
            get { return this.GetPropertyValue<bool>("Friday"); }
            set { this.SetPropertyValue(value, "Friday"); }
        }
        public bool Saturday
        {
            get { return this.GetPropertyValue<bool>("Saturday"); }
            set { this.SetPropertyValue(value, "Saturday"); }
        }
        public bool Sunday
        {
            get { return this.GetPropertyValue<bool>("Sunday"); }
            set { this.SetPropertyValue(value, "Sunday"); }
        }
        /// <summary>
        /// StartTime and EndTime are compared as times of day, and OnAddSchedule requires EndTime
        /// to be strictly later. For example, a 09:00 to 09:00 window is rejected.
        /// </summary>
        public TimeSpan StartTime
        {
            get { return this.GetPropertyValue<TimeSpan>("StartTime"); }
            set { this.SetPropertyValue(value, "StartTime"); }
        }
        public TimeSpan EndTime
        {
            get { return this.GetPropertyValue<TimeSpan>("EndTime"); }
            set { this.SetPropertyValue(value, "EndTime"); }
        }
        public int? StartMonth
        {
            get { return this.GetPropertyValue<int?>("StartMonth"); }
            set { this.SetPropertyValue(value, "StartMonth"); }
        }
        public int? StartDay
        {
            get { return this.GetPropertyValue<int?>("StartDay"); }
            set { this.SetPropertyValue(value, "StartDay"); }
        }
        public int? EndMonth
        {
            get { return this.GetPropertyValue<int?>("EndMonth"); }
            set { this.SetPropertyValue(value, "EndMonth"); }
        }
        public int? EndDay
        {
            get { return this.GetPropertyValue<int?>("EndDay"); }
            set { this.SetPropertyValue(value, "EndDay"); }
        }


        /// <summary>
        /// Nullable so either bound can be left empty; the end-before-start check in OnAddSchedule
        /// runs only when both have values.
        /// </summary>
        private DateTime? startDate;
        public DateTime? StartDate
        {
            get
            {
               return startDate;
            }
            set
            {
                
                startDate = value;
                RaisePropertyChanged("Rate");
            }
        }

        private DateTime? endDate;
        public DateTime? EndDate
        {
            get
            {
                return endDate;
            }
            set
            {
                
                endDate = value;
                RaisePropertyChanged("Rate");
            }
        }
        

        public string ClassRuleScheduleTitle
        {
            get { return this.GetPropertyValue<string>("ClassRuleScheduleTitle"); }
            set { this.SetPropertyValue(value, "ClassRuleScheduleTitle"); }
        }

        /// <summary>
        /// In edit mode the rate, day flags, dates and times are copied from obj. In add mode only
        /// the title and both dates are set. Start and end default to today with the time part
        /// removed, so equal dates pass validation.
        /// </summary>
        [ImportingConstructor]
        public AddEditClassRateScheduleViewModel(DialogWindows.Settings.AddEditClassRateScheduleView AddEditClassRateScheduleView,ClassRateSchedule obj,bool isEdit,
            IEventAggregator eventAggregator)
        {
            this.addEditClassRateScheduleView = AddEditClassRateScheduleView;
            this.classRateSchedule = obj;
            this.isEdit = isEdit;

            if (isEdit)
            {
                ClassRuleScheduleTitle = "EDIT Class Rule Schedule";

                this.ClassRuleId = this.classRateSchedule.ClassRuleId;
                this.Rate = this.classRateSchedule.Rate;
                this.Monday = this.classRateSchedule.Monday;
                this.Tuesday = this.classRateSchedule.Tuesday;
                this.Wednesday = this.classRateSchedule.Wednesday;
                this.Thursday = this.classRateSchedule.Thursday;
                this.Friday = this.classRateSchedule.Friday;
                this.Saturday = this.classRateSchedule.Saturday;
                this.Sunday = this.classRateSchedule.Sunday;
                this.StartDate = classRateSchedule.StartDate;
                this.EndDate = classRateSchedule.EndDate;
                this.StartTime = this.classRateSchedule.StartTime;
                this.EndTime = this.classRateSchedule.EndTime;
            }
            else
            {
                ClassRuleScheduleTitle = "ADD Class Rule Schedule";
                this.StartDate = DateTime.Now.Date;
                this.EndDate = DateTime.Now.Date;
            }
            // Commands are created after the fields are filled; ViewLoadedCommand is bound to a
            // handler whose body is empty.
            this.ViewLoadedCommand = new DelegateCommand(ViewLoadedHandler);
            CloseScheduleCommand = new DelegateCommand(OnClose);
            AddEditScheduleCommand = new DelegateCommand(OnAddSchedule);
        }

        private void ViewLoadedHandler()
        {

        }

        private void OnAddSchedule()
        {
            // Checks run in a fixed order and stop at the first failure with a single alert, and
            // nothing is sent unless all four pass. A rate of zero passes; only a negative value
            // is rejected here.
            if (Rate < 0)
            {
                AlertManager.ShowAlert("Rate is Required");
            }
            else if (!Monday && !Tuesday && !Wednesday && !Thursday
                && !Friday && !Saturday && !Sunday)
            {
                AlertManager.ShowAlert("Day of the Week is invalid");
            }
            else if (EndDate.HasValue && StartDate.HasValue && EndDate.Value < StartDate.Value)
            {
                // Equal dates are allowed, for example start and end both today, which is the
                // add-mode default.
                AlertManager.ShowAlert("EndDate should be greater than or equal to StartDate");
            }
            else if (this.EndTime <= this.StartTime)
            {
                AlertManager.ShowAlert("EndTime should be greater than StartTime");
            }
            else
            {
                // Club and course come from the current application selection rather than from the
                // ClubId and CourseID properties.
                long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                try
                {
                    // Values are passed by position in an object array, so the order of entries is
                    // part of the contract with UpdateNewClassRuleSchedule. The outcome is handled
                    // in the callback rather than returned.
                    POSDataAccess.UpdateNewClassRuleSchedule(new object[]
                    {
                        ApplicationData.Instance.SelectedCourse.ID,
                        clubId,
                        classRateSchedule.ClassRuleId,
                        classRateSchedule.ID,
                        Rate,
                        Monday,
                        Tuesday,
                        Wednesday,
                        Thursday,
                        Friday,
                        Saturday,
                        Sunday,
                        this.StartDate,
                        this.EndDate,
                        this.StartTime,
                        this.EndTime
                    }, new Action<IRestResponse>((xx) =>
                    {
                        // Only an HTTP 200 reaches the body check; any other status produces no
                        // alert and leaves the dialog open.
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {

                            // Handling is queued on the WPF dispatcher because it shows alerts and
                            // closes a window, both of which belong to the UI thread.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {

                                ClassRatesScheduleResponse response = JsonConvert.DeserializeObject<ClassRatesScheduleResponse>(xx.Content);

                                // A Status of 1 in the body marks success; any other value shows
                                // the server's message and keeps the dialog open for correction.
                                if (response.Status == 1)
                                {
                                    AlertManager.ShowAlert(response.Message);
                                    // The dialog closes before After_UpdateNotes is raised, so
                                    // handlers run with the window already gone.
                                    OnClose();
                                    After_UpdateNotes?.Invoke(null, null);
                                }
                                else
                                {
                                    AlertManager.ShowAlert(response.Message);
                                }
                            }));

                        }
                    }));
                }
                catch (Exception ex)
                {
                    // Exceptions thrown from the call are reported with their message text through
                    // the base class's HandleResponseMessage.
                    HandleResponseMessage(ex.Message);
                }
            }
        }

        private void OnClose()
        {
            this.addEditClassRateScheduleView.Close();
        }
    }
}

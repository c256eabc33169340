/*
 * Runs the add/edit dialog for a lottery schedule. The constructor loads the course's active class
 * types and, when given an existing LotterySystemInfo, backs it up and enters edit mode; otherwise
 * OnLoad seeds a new schedule with defaults. Picking a class type attaches it to
 * Lottery.LotteryClassTypes or revives a soft-deleted entry, while deleting only flags an entry
 * and reloads the pick list. After each change SelectedClassTypes is rebuilt from the non-deleted
 * entries, and ClassTypes offers only unattached types. Save validates the fields, posts the
 * schedule with its class types and closes the popup on success, while Close restores the backup
 * in edit mode.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Forms;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(LotterySystemAddEditViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LotterySystemAddEditViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Schedule passed in by the caller; null means a new schedule is being added.
        /// </summary>
        LotterySystemInfo lotterySystemInfo;
        /// <summary>
        /// Dialog window hosting this view model; it is closed after a successful save and by
        /// OnClose.
        /// </summary>
        private POSApp.DialogWindows.Settings.LotterySystemAddEditPopup lotterySystemAddEditPopup;

        #region properties
        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }
        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator { get; set; }
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }
        public LotterySystemInfo Lottery
        {
            get { return GetPropertyValue<LotterySystemInfo>(nameof(Lottery)); }
            set { SetPropertyValue<LotterySystemInfo>(value, nameof(Lottery)); }
        }
       
        public bool IsEditModeOn
        {
            get { return GetPropertyValue<bool>(nameof(IsEditModeOn)); }
            set { SetPropertyValue<bool>(value, nameof(IsEditModeOn)); }
        }
        public ObservableCollection<ClassType> ClassTypes
        {
            get { return GetPropertyValue<ObservableCollection<ClassType>>(nameof(ClassTypes)); }
            set { SetPropertyValue<ObservableCollection<ClassType>>(value, nameof(ClassTypes)); }
        }

        /// <summary>
        /// Non-deleted class types attached to the schedule. Each change assigns a fresh list, so
        /// the setter's change notice makes bound grids rebind.
        /// </summary>
        List<LotteryClassType> selectedClassTypes;
        public List<LotteryClassType> SelectedClassTypes
        {
            get
            {
                return selectedClassTypes;
            }
            set
            {
                selectedClassTypes = value;
                RaisePropertyChanged(nameof(SelectedClassTypes));

            }
        }
        private ClassType selectedClassType;
        public ClassType SelectedClassType
        {
            get
            {
                return selectedClassType;
            }
            // Choosing a class type attaches it at once through OnClassType; setting null only
            // clears the selection.
            set
            {
                selectedClassType = value;

                if (SelectedClassType != null)
                {
                    OnClassType();
                }
                RaisePropertyChanged(nameof(SelectedClassType));

            }
        }
        bool isEnabled;
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }
     
        public System.Windows.Input.ICommand SaveCommand { get; }
        public System.Windows.Input.ICommand CloseViewCommand { get; }
        public System.Windows.Input.ICommand ViewLoadCommand { get; }
        public System.Windows.Input.ICommand DeleteCommand { get; }

        #endregion

        #region Constructor
        /// <summary>
        /// With a null lotterySystemInfo, Lottery stays unset until OnLoad creates one.
        /// GetClassSetting is started before edit mode is entered; its result is applied through
        /// the dispatcher, where it reads SelectedClassTypes as it stands when that queued work
        /// runs.
        /// </summary>
        [ImportingConstructor]
        public LotterySystemAddEditViewModel(POSApp.DialogWindows.Settings.LotterySystemAddEditPopup lotterySystemAddEditPopupViewModel, LotterySystemInfo lotterySystemInfo, Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator)
        {
            this.lotterySystemInfo = lotterySystemInfo;
            lotterySystemAddEditPopup = lotterySystemAddEditPopupViewModel;
            this.EventAggregator = eventAggregator;
            SaveCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(Savelotteryschedule);
            CloseViewCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnClose);
            ViewLoadCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnLoad);
            DeleteCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<LotteryClassType>(DeleteLotteryClass);

            ClassTypes = new ObservableCollection<ClassType>();
            GetClassSetting();
            if (lotterySystemInfo != null)
            {
                Lottery = lotterySystemInfo;
                OnEditLotterySchedule();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fills defaults only when no schedule exists, so a schedule passed to the constructor is
        /// kept. The defaults turn on all seven weekdays, set both dates to the current UTC time
        /// and set a 06:00 to 19:00 window.
        /// </summary>
        public void OnLoad()
        {
            if (Lottery == null)
            {
                Lottery = new LotterySystemInfo
                {
                    Monday=true,
                    Tuesday=true,
                    Wednesday=true,
                    Thursday=true,
                    Friday=true,
                    Saturday=true,
                    Sunday=true,
                    StartDate = DateTime.UtcNow,
                    EndDate = DateTime.UtcNow,
                    StartTime = TimeSpan.FromHours(6),
                    EndTime = TimeSpan.FromHours(19)

                };
            }
        }
        private void GetClassSetting()
        {
            // Reads the selected course from ApplicationData, which must already be set.
            long correntCourseId = ApplicationData.Instance.SelectedCourse.ID;
            Boolean isActive = true;
            Data.Repository.POSDataAccess.GetClassTypeSettings(correntCourseId,isActive, xx =>
            {
                try
                {
                    // Non-OK responses are passed over here, leaving ClassTypes as it was.
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {

                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.ClassTypeResponse>(xx.Content);
                                // Rebuilt from the full active list, after which types already
                                // attached to the schedule are taken out, so the picker offers
                                // only unattached ones. For example, 5 active types with 2
                                // attached leave 3.
                                ClassTypes = new ObservableCollection<ClassType>(response.Record.Settings);
                                // to fix data rebind issue to the grids
                                if (SelectedClassTypes != null)
                                {
                                    foreach (var item in SelectedClassTypes)
                                    {
                                        var itemToRemove = ClassTypes.FirstOrDefault(x => x.ID == item.ID);
                                        // If an attached type is not in the active list,
                                        // FirstOrDefault yields null and Remove takes nothing out.
                                        ClassTypes.Remove(itemToRemove);
                                    }
                                }
                                

                            }
                            catch (Exception ex)
                            {
                                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }


                        }));
                    }

                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            });

        }
        /// <summary>
        /// Checks run in order and stop at the first failure with one alert, and nothing is sent
        /// until all of them pass.
        /// </summary>
        private void Savelotteryschedule()
        {
            if (Lottery == null) return;
            if (String.IsNullOrWhiteSpace(Lottery.LotteryName))
            {
                AlertManager.ShowAlert("Please enter valid Lottery Name");
                return;
            }
            if (SelectedClassTypes == null || SelectedClassTypes.Count == 0)
            {
                AlertManager.ShowAlert("Class Type is required");
                return;
            }
            if (!Lottery.StartDate.HasValue)
            {
                AlertManager.ShowAlert("Please select Start Date");
                return;
            }
            if (!Lottery.EndDate.HasValue)
            {
                AlertManager.ShowAlert("Please select End Date");
                return;
            }
            // Equal dates pass, giving a one-day range, whereas the times below must differ: 06:00
            // to 06:00 is rejected.
            if (Lottery.EndDate < Lottery.StartDate)
            {
                AlertManager.ShowAlert("EndDate should be greater than or equal to StartDate");
                return;
            }
            if (Lottery.EndTime<= Lottery.StartTime)
            {
                AlertManager.ShowAlert("EndTime should be greater than StartTime");
                return;
            }
            // Zero counts as missing, the same as null.
            if (Lottery.BookingWindowStart==null||Lottery.BookingWindowStart==0)
            {
                AlertManager.ShowAlert("Please enter a valid Booking Window Start");
                return;
            }
           
            // End may be at most Start, e.g. start 7 with end 2 passes, while start 2 with end 7
            // is rejected.
            if (Lottery.BookingWindowEnd > Lottery.BookingWindowStart)
            {
                AlertManager.ShowAlert("Booking Window Start should be greater than Booking Window End");
                return;
            }
            if (String.IsNullOrWhiteSpace(Lottery.WeekDisplayText))
            {
                AlertManager.ShowAlert("Day of the Week is invaild");
                return;
            }
            Lottery.ModifiedDate = DateTime.UtcNow;
            long currentCourseID = ApplicationData.Instance.SelectedCourse.ID;
            long currentClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            // Anonymous payload using the server's field names. Times are formatted as hh:mm, so 6
            // hours becomes "06:00" and 19 hours "19:00"; this format drops any day part of a
            // TimeSpan.
            var request = new
            {
                Id = Lottery.ID,
                CourseId = currentCourseID,
                ClubId = currentClubID,
                LotteryName = string.IsNullOrWhiteSpace(Lottery.LotteryName)?null:Lottery.LotteryName,
                StartMonth = Lottery.StartMonth,
                EndMonth = Lottery.EndMonth,
                StartDay = Lottery.StartDay,
                EndDay = Lottery.EndDay,
                StartTime = Lottery.StartTime.ToString(@"hh\:mm"),
                EndTime = Lottery.EndTime.ToString(@"hh\:mm"),
                BookingWindowStart = Lottery.BookingWindowStart,
                BookingWindowEnd = Lottery.BookingWindowEnd,
                Monday = Lottery.Monday,
                Tuesday = Lottery.Tuesday,
                Wednesday = Lottery.Wednesday,
                Thursday = Lottery.Thursday,
                Friday = Lottery.Friday,
                Saturday = Lottery.Saturday,
                Sunday = Lottery.Sunday,

            };
            // LotteryClassTypes is sent beside request and still contains soft-deleted entries
            // flagged IsDeleted.
            POSApp.Data.Repository.POSDataAccess.SaveLotteryData(new { request, Lottery.LotteryClassTypes }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<GetLotterySystemModel>(xx.Content);
                    // A Status other than 1 is a rejection by the server: its message is shown and
                    // the popup stays open.
                    if (response.Status != 1)
                    {
                        AlertManager.ShowAlert(response.Message);
                        return;
                    }
                    // UI work is queued on the dispatcher because the callback may not run on the
                    // UI thread. The row is set back to read-only before the popup closes.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Lottery.IsReadOnlyModeRow = true;
                        AlertManager.ShowAlert(response.Message);
                        lotterySystemAddEditPopup.Close();
                    }));

                }
            });

        }
        /// <summary>
        /// The backup is taken before any edit so that OnClose can call Reset to undo unsaved
        /// changes.
        /// </summary>
        void OnEditLotterySchedule()
        {
            IsEditModeOn = true;
            Lottery.Backup();
            //filter isdeleted lotteryClassTypes
           SelectedClassTypes= Lottery.LotteryClassTypes.Where(x => x.IsDeleted == false).ToList();

        }

        /// <summary>
        /// Nested DTOs, with LotteryClassTypesReponse wrapping a list of LotteryClassTypes in the
        /// Status/Message envelope.
        /// </summary>
        public class LotteryClassTypes
        {
            public long ID { get; set; }
            public long CourseId { get; set; }
            public long LotteryScheduleId { get; set; }
            public string ClassTypeName { get; set; }
            public bool IsDeleted { get; set; }

        }
        public  class LotteryClassTypesReponse
        {
            public int Status { get; set; }
            public string Message { get; set; }
            public List<LotteryClassTypes> Record { get; set; }
        }
        public  class LotteryClassTypesBindingData
        {
            public long ID { get; set; }
            public string ClassType { get; set; }
        }
        /// <summary>
        /// Needs Lottery to be set. A type that is already attached but soft-deleted is revived in
        /// place rather than added twice; otherwise a new entry with IsDeleted false is appended.
        /// The chosen type then leaves ClassTypes so it cannot be picked twice.
        /// </summary>
        private void OnClassType()
        {
            SelectedClassTypes = new List<LotteryClassType> { };
            var classType = new LotteryClassType { ID= SelectedClassType.ID, ClassTypeName = SelectedClassType.ClassTypeName ,IsDeleted=false};
            // The first pick on a schedule without class types creates the list.
            if(Lottery.LotteryClassTypes == null)
            {
                Lottery.LotteryClassTypes = new List<LotteryClassType>();
            }
            if (Lottery.LotteryClassTypes.Any(x => x.ID == SelectedClassType.ID && x.IsDeleted == true))
            {
                Lottery.LotteryClassTypes.FirstOrDefault(x => x.ID == SelectedClassType.ID).IsDeleted=false;
            }
            else
            {
                Lottery.LotteryClassTypes.Add(classType);
            }
            // for lottery seasons
            SelectedClassTypes =  Lottery.LotteryClassTypes.Where(x => x.IsDeleted == false).ToList();
            ClassTypes.Remove(SelectedClassType);
        }
        /// <summary>
        /// In edit mode, Reset restores the backup taken in OnEditLotterySchedule and drops unsaved
        /// changes; a new schedule is just left behind with the closed window.
        /// </summary>
        void OnClose()
        {
            if (this.IsEditModeOn)
                this.Lottery.Reset();
            lotterySystemAddEditPopup.Close();
        }
        #endregion
        /// <summary>
        /// Soft delete: the entry stays in LotteryClassTypes with IsDeleted true, so a save sends
        /// it. GetClassSetting then reloads the pick list, making the type selectable again, and
        /// picking it revives the same entry. Matching is by ID, and an unknown ID does nothing.
        /// </summary>
        private void DeleteLotteryClass(LotteryClassType obj)
        {
            var lessonToDelete = Lottery.LotteryClassTypes.FirstOrDefault(c => c.ID == obj.ID);
            if (lessonToDelete != null)
            {
                lessonToDelete.IsDeleted = true;
                SelectedClassTypes = new List<LotteryClassType>();
                SelectedClassTypes =   Lottery.LotteryClassTypes.Where(x => x.IsDeleted == false).ToList();
                GetClassSetting();
            }
        }

        public void OnImportsSatisfied()
        {
        }
    }
}

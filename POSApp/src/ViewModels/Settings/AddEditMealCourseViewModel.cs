/*
 * Drives the popup that adds or edits one meal course for the selected club. The constructor picks
 * the mode from whether a MealCoursing is passed. Edit keeps that record, sets IsEditModeOn and
 * backs it up, while add starts from a new MealCoursing with IsEnabled on. SaveMealCourseCommand
 * runs SaveMealCourse, which checks the title and posts a copy of the course through
 * POSDataAccess. On a status of 1 it publishes EventRateRefresh, shows the server message and
 * closes the EditMealCourseView. The callback clears IsBusy before handing a 200 response to the
 * UI dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels;
using POSApp.DialogWindows.Settings;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Popup view model for adding or editing one meal course.
    /// </summary>
    [Export(typeof(AddEditMealCourseViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditMealCourseViewModel : ViewModelBase
    {
        #region Properties

        #region Import

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }


		/// <summary>
		/// Read in the save callback to publish EventRateRefresh, so it must be set by then. The
		/// constructor assigns it directly.
		/// </summary>
		[Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion
        public ICommand ViewLoadedCommand { get; set; }        
        public ICommand AddCourseCommand { get; set; }
        public ICommand SaveMealCourseCommand { get; set; }
        
        public ICommand SaveCommand { get; set; }

        private string _ScreenTitle;
        public string ScreenTitle
        {
            get => _ScreenTitle;
            set
            {
                _ScreenTitle = value;
                RaisePropertyChanged(nameof(ScreenTitle));
            }
        }

        private bool isReadOnlyModeRow;
        public bool IsReadOnlyModeRow
        {
            get => isReadOnlyModeRow;
            set
            {
                isReadOnlyModeRow = value;
                RaisePropertyChanged(nameof(IsReadOnlyModeRow));
            }
        }

        /// <summary>
        /// True from just before the update request until its callback runs, whatever the status.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public int? DisplaySequence
        {
            get => GetPropertyValue<int?>();
            set => SetPropertyValue(value);
        }

        /// <summary>
        /// Set true only in add mode. An edited course leaves it at its default of false.
        /// </summary>
        private bool isEnabled;
        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Set only by OnEdit, so it stays false in add mode.
        /// </summary>
        public bool IsEditModeOn
        {
            get => GetPropertyValue<bool>();
            set => SetPropertyValue(value);
        }

        /// <summary>
        /// The record the view edits. Save reads Title, DisplaySequence and ID from it, so values
        /// must be placed on this object to be sent.
        /// </summary>
        public MealCoursing MealCourse
        {
            get => GetPropertyValue<MealCoursing>();
            set => SetPropertyValue(value);
        }

        public ObservableCollection<MealCoursing> MealCourses
        {
            get => GetPropertyValue<ObservableCollection<MealCoursing>>();
            set => SetPropertyValue(value);
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Closed on the UI thread only after a status of 1. Failures leave it open.
        /// </summary>
        EditMealCourseView EditMealCourseView;
        [ImportingConstructor]
        public AddEditMealCourseViewModel(EditMealCourseView editMealCourseView, MealCoursing mealcourse, IEventAggregator eventAggregator)
        {
            EditMealCourseView = editMealCourseView;
            // The constructor argument overwrites any value set by the import.
            EventAggregator = eventAggregator;
            // Edit mode keeps the caller's instance. If the view binds to its fields, changes show
            // on that object even when the save fails or is never made.
            if (mealcourse != null)
            {
                ScreenTitle = "EDIT MEAL COURSE VIEW";
                MealCourse = mealcourse;
                OnEdit();
            }
            else
            {
                ScreenTitle = "ADD MEAL COURSE VIEW";
                MealCourse = new MealCoursing();
                IsEnabled = true;
            }
            
            // Only SaveMealCourseCommand is created; the dialog's Save runs it.
            InitCommand();
        }

        #endregion

        #region Methods
        private void InitCommand()
        {
            SaveMealCourseCommand = new DelegateCommand(SaveMealCourse);
        }

        /// <summary>
        /// Returns as soon as the request is started. The outcome is handled in the callback, which
        /// clears IsBusy and, for a 200 response, parses the body on the UI dispatcher.
        /// </summary>
        public void SaveMealCourse()
        {
            // Only the title is checked; a null DisplaySequence is sent as is.
            if (string.IsNullOrWhiteSpace(MealCourse.Title))
            {
                // A null or whitespace title stops the save here, so no request is sent and IsBusy
                // is never set.
                AlertManager.ShowAlert("Please enter valid MealCourse.");
                return;
            }

            // A copy is sent with both timestamps set to the current UTC time, even for an edit.
            var payment = new MealCoursing
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Title = MealCourse.Title,
                DisplaySequence = MealCourse.DisplaySequence,
                CreatedAt = DateTime.UtcNow,
                UpdatedAt = DateTime.UtcNow,
                IsReadOnlyModeRow = false,               
                ID = MealCourse.ID
            };
            IsBusy = true;

            // The copy, not MealCourse, is what gets sent to the server.
            POSDataAccess.UpdateMealCoursing(payment, (xx =>
            {
                // IsBusy is cleared for every status; non-200 responses give no message and the
                // popup stays open.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The response is read through UpdateTeeTimeIntervalResponse; only Status,
                        // Message and Record.ID are used.
                        var response = JsonConvert.DeserializeObject<UpdateTeeTimeIntervalResponse>(xx.Content);
                        // Any status other than 1 shows the server message and leaves the popup
                        // open for another try.
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                        }
                        else
                        {
                            // Marks the row read-only once the server has accepted the save.
                            IsReadOnlyModeRow = true;
                            // The new ID goes onto the sent copy only, not onto the bound
                            // MealCourse.
                            payment.ID = response.Record.ID;
                            // The published event lets other screens reload before this popup
                            // closes.
                            EventAggregator.GetEvent<EventRateRefresh>().Publish(true);
                            AlertManager.ShowAlert(response.Message);
							EditMealCourseView.Close();
						}
                    }));
                }
            }));
        }
        private void OnEdit()
        {
            IsEditModeOn = true;
            // Snapshot of the course taken as edit mode begins, before any field changes.
            MealCourse.Backup();
        }


        #endregion
    }
}

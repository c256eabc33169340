/*
 * Holds the selected club's meal course list and the commands its view binds to. OnLoaded, a
 * delete with status 1, and the closing of an add or edit dialog can each lead to Get, which
 * requests the club's courses and fills MealCourse. Add and edit open EditMealCourseView as a
 * modal dialog that shares the imported EventAggregator, then read that dialog's view model once
 * it closes. Item additions are queued to the dispatcher through RunOnMainThread. IsBusy is set
 * before each request and cleared first thing in its callback.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;

using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

using RestSharp;

using POSApp.Common;
using POSApp.DialogWindows.Settings;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Lists meal courses and lets staff add, edit and delete them. After every change the whole
    /// list is reloaded from the server.
    /// </summary>
    [Export(typeof(MealCoursesViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MealCoursesViewModel : ViewModelBase
    {
        #region Imports

        /// <summary>
        /// MEF fills this import, and both the add and the edit dialog receive it in their
        /// constructors.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        #region Fields

        private bool isBusy;
        private string title;

        /// <summary>
        /// Each command is assigned once, in InitCommand, which the constructor calls.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public ICommand AddCommand { get; set; }

        public ICommand ViewEditCommand { get; set; }

        #endregion

        #region Properties
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                this.isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        #endregion

        #region Model Properties

        public int? DisplaySequence
        {
            get { return GetPropertyValue<int?>(); }
            set { SetPropertyValue(value); }
        }

        #endregion

        #region Collection Properties

        /// <summary>
        /// The list the view shows. Get replaces the whole collection on each reload, so any
        /// binding follows the new instance through SetPropertyValue's change notification.
        /// </summary>
        public ObservableCollection<MealCoursing> MealCourse
        {
            get { return GetPropertyValue<ObservableCollection<MealCoursing>>(); }
            set { SetPropertyValue(value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// MEF builds the view model through this parameterless constructor. Because of NonShared,
        /// every import gets its own instance with its own list.
        /// </summary>
        [ImportingConstructor]
        public MealCoursesViewModel()
        {
            this.InitCommand();
        }

        #endregion

        #region Command Methods

        void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(this.OnLoaded);
            // The delete and edit commands are generic on MealCoursing, so the view must pass the
            // row item as the command parameter.
            this.DeleteCommand = new DelegateCommand<MealCoursing>(this.OnDelete);
            this.AddCommand = new DelegateCommand(this.OnAddMealCourse);
            this.ViewEditCommand = new DelegateCommand<MealCoursing>(this.Edit);

        }

       
        /// <summary>
        /// Runs each time the view raises its loaded command, so reopening the view reloads the
        /// list from the server.
        /// </summary>
        private void OnLoaded()
        {
            this.Get();
        }
        /// <summary>
        /// BeginInvoke only queues the action and returns at once, so the action runs later on the
        /// UI thread, after the caller has moved on.
        /// </summary>
        private void RunOnMainThread(Action action)
        {
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        #endregion

        #region On Edit/Remove Click

        private void OnDelete(MealCoursing item)
        {
            // The item is removed only after the user answers Yes in a WinForms confirmation box.
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the course? ",
                    "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) ==
                System.Windows.Forms.DialogResult.Yes)
            {
                this.IsBusy = true;
                // The request carries only the item's ID. The callback clears IsBusy before
                // looking at the status, so the busy state ends on every outcome.
                POSDataAccess.DeleteMealCoursing(item.ID, xx =>
                {
                    this.IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        ObjectResponseBody response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                        // Any status other than 1 is shown as a failure, and the list is not
                        // reloaded.
                        if(response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message, null, 2000);
                            return;
                        }
                        // Get sets IsBusy back to true, so the reload shows as busy while the
                        // success alert is displayed.
                        this.Get();
                        AlertManager.ShowAlert(response.Message, null, 2000);
                    }
                    else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
            }

        }

        private void OnAddMealCourse()
        {
            try
            {
                // Add passes null where Edit passes the selected item, and it sets no Owner on the
                // dialog.
                EditMealCourseView dialog = new EditMealCourseView(null, this.EventAggregator);
                // The title is set after construction and before ShowDialog, so it is in place
                // when the dialog first appears.
                dialog.viewModel.ScreenTitle = "ADD MEAL COURSE";
                var isDialogResponseSuccess = dialog.ShowDialog();
                // The list is reloaded only when the dialog closes with a false result and its
                // view model is in read-only row mode.
                if ((isDialogResponseSuccess == false)
                    && dialog.viewModel.IsReadOnlyModeRow)
                {
                    this.Get();
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while creating or showing the dialog is reported here
                // instead of reaching the command.
                HandleExceptionErrorMessage(true, ex);

            }
        }

        void Edit(MealCoursing item)
        {
            // Here the dialog gets the main window as its Owner.
            EditMealCourseView dialog = new EditMealCourseView(item, this.EventAggregator)
            {
                Owner = Application.Current.MainWindow
            };
            dialog.ShowDialog();
            // Here the dialog result is ignored, and read-only row mode alone decides whether to
            // reload.
            if (dialog.viewModel.IsReadOnlyModeRow)
            {
                this.Get();
            }
        }
        #endregion

        #region Get Meal Course

        private void Get()
        {
            this.IsBusy = true;
            // The callback clears IsBusy first. A non-200 response is otherwise ignored, leaving
            // the current list and showing no alert.
            POSDataAccess.GetMealCoursing(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                this.IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The collection is replaced before Status is checked, so a failed load leaves
                    // the list empty.
                    this.MealCourse = new ObservableCollection<MealCoursing>();
                    var response = JsonConvert.DeserializeObject<MealCoursingResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        AlertManager.ShowAlert(response.Message, null, 2000);
                        return;
                    }
                    // Items are added through the dispatcher because the collection is bound to
                    // the view. The replacement on the line above is not dispatched.
                    this.RunOnMainThread(() =>
                    {
                        // The records are copied to a list and added one at a time, so the bound
                        // view sees one collection change per course.
                        response.Record.AsEnumerable().ToList().ForEach(item =>
                        {
                            this.MealCourse.Add(item);
                        });
                    });
                }
            });
        }

    }

    #endregion
}

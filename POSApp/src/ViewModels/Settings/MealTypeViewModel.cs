/*
 * Lists the club's service types (event type meals) in an unpaged grid and opens popups to add,
 * edit or delete them. ExecuteDataLoad requests the club's records and hands them to DataSource,
 * setting the spinner and view state for each outcome. Add and edit share
 * AddEditEventTypeMealPopupView and both subscribe After_Update, so a change in the popup reloads
 * the list from the first page. Delete asks for confirmation, calls the server and reloads on
 * success.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Views.Settings;
using POSApp.ViewModels.Report;
using Telerik.Windows.Controls;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using POSApp.Data.DataModels;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(MealTypeViewModel))]
    public class MealTypeViewModel : DataGridViewModelBase
    {

        public ICommand AddEventTypeMealCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public MealTypeViewModel()
        {
            InitCommand();
         }
        public void InitCommand()
        {
            // The whole list arrives in one request, so paging is off for this grid.
            isPaged = false;
            AddEventTypeMealCommand = new DelegateCommand(OnAddEventTypeMeal);
            DeleteCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(OnDelete);
           
        }
      
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The request is stored in CurrentDataLoadRequestHandle. An aborted request ends in
            // the Aborted branch below, which shows the view without an error message.
            CurrentDataLoadRequestHandle = POSDataAccess.GetEventTypeMeals(clubId, xx =>
            {
                //hide spinner
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // An unauthorized response logs the user out before any content is read.
                    LogoutonUnAuthorizedAccess();
                    SpinnerVisibility = Visibility.Collapsed;
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        SpinnerVisibility = Visibility.Collapsed;
                    }));

                    // Record.EventTypeMealRecord fills the grid, with rows held as plain objects
                    // in DataSource.
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<EventTypeMealResponseBody>(xx.Content);
                    DataSource = new ObservableCollection<object>(response.Record.EventTypeMealRecord);
                    ShowViewComponents();
                    return;
                }
                else if (xx.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                {
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                    return;
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    SpinnerVisibility = Visibility.Collapsed;
                    return;
                }
            });
        }

        private void OnAddEventTypeMeal(object obj)
        {
            try
            {
                var Window = new AddEditEventTypeMealPopupView(null, EventAggregator);
                // A null item is passed for a new entry, and only this path sets the screen title.
                Window.viewModel.ScreenTitle = "ADD SERVICE TYPE";
                Window.Owner = Application.Current.MainWindow;
                Window.viewModel.AfterUpdate += new EventHandler(After_Update);
                Window.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }

        /// <summary>
        /// The grid row is copied by serializing it to JSON and back into an EventTypeMeal. The
        /// popup therefore edits a separate object, and the grid changes only when After_Update
        /// reloads it. Only properties with matching names carry across.
        /// </summary>
        public override void OnViewEdit(object item)
        {
            var ser = new JavaScriptSerializer();
            var json = ser.Serialize(item);
            var deserialized = ser.Deserialize<POSApp.Data.DataModels.Settings.EventTypeMeal>(json);
            var Window = new AddEditEventTypeMealPopupView(deserialized, EventAggregator);
            Window.Owner = Application.Current.MainWindow;
            Window.viewModel.AfterUpdate += new EventHandler(After_Update);
            Window.ShowDialog();
        }

        private void After_Update(object sender, EventArgs e)
        {
            this.LoadFirstPageWithCurrentParams();
        }

        /// <summary>
        /// Makes the same JSON copy as OnViewEdit, used here only for its Id; nothing is sent
        /// unless the user answers Yes.
        /// </summary>
        private void OnDelete(object item)
        {
            var ser = new JavaScriptSerializer();
            var json = ser.Serialize(item);
            var deserialized = ser.Deserialize<POSApp.Data.DataModels.Settings.EventTypeMeal>(json);

            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the Service Type? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                SpinnerVisibility = Visibility.Visible;
                POSApp.Data.Repository.POSDataAccess.DeleteEventTypeMeal(deserialized.Id, xx =>
                {
                    // The spinner is hidden before the status checks, so it clears on every
                    // outcome.
                    SpinnerVisibility = Visibility.Collapsed;
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                        // A Status other than 1 means the server refused: its message is shown and
                        // the list is not reloaded.
                        if (response.Status != 1)
                        {
                            AlertManager.ShowAlert(response.Message);
                            return;
                         }
                        // The success message is shown with a duration of 2000, and then the list
                        // reloads from the first page.
                        AlertManager.ShowAlert(response.Message, duration: 2000);
                        this.LoadFirstPageWithCurrentParams();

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
    }
}

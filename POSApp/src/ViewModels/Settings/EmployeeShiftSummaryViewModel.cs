/*
 * Two constructors pick the request: one by time log entry id, the other by today's date and the
 * employee's id. Both start the request at once and hand the response to the same OnSummaryLoaded.
 * That handler clears IsBusy, logs out on a 401 and reports other failures. On success it sets
 * ShiftSummary on the UI thread, where the view and PrintCommand read it.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using System;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Shows the shift summary of one employee: one time log entry when its id is given,
    /// otherwise the employee's shift of today.
    /// </summary>
    public class EmployeeShiftSummaryViewModel : ViewModelBase
    {
        /// <summary>
        /// The employee the summary belongs to, kept for the view; only the day-based constructor
        /// reads its ID.
        /// </summary>
        public CourseUser SelectedEmployee
        {
            get { return GetPropertyValue<CourseUser>(); }
            set { SetPropertyValue(value); }
        }
        public EmployeeShiftSummary ShiftSummary
        {
            get { return GetPropertyValue<EmployeeShiftSummary>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Prints the loaded summary as the shift close-out report.
        /// </summary>
        public System.Windows.Input.ICommand PrintCommand => new Microsoft.Practices.Prism.Commands.DelegateCommand(() => new PrintReciept(ShiftSummary));

        public EmployeeShiftSummaryViewModel(long employeeTimeLogEntryId, CourseUser selectedEmployee)
        {
            SelectedEmployee = selectedEmployee;
            IsBusy = true;
            POSDataAccess.GetEmployeeShiftsummary(ApplicationData.Instance.SelectedCourse.Club.ClubId, employeeTimeLogEntryId, OnSummaryLoaded);
        }

        public EmployeeShiftSummaryViewModel(CourseUser selectedEmployee)
        {
            SelectedEmployee = selectedEmployee;
            IsBusy = true;
            // Sends today's local date in yyyy-MM-dd form, and converts the employee ID to a
            // 64-bit integer for the request.
            POSDataAccess.GetEmployeeShiftsummaryForDay(ApplicationData.Instance.SelectedCourse.Club.ClubId, DateTime.Today.ToString("yyyy-MM-dd"), Convert.ToInt64(selectedEmployee.ID), OnSummaryLoaded);
        }

        /// <summary>
        /// A failed call leaves ShiftSummary at its previous value, which is null until a load
        /// succeeds.
        /// </summary>
        private void OnSummaryLoaded(RestSharp.IRestResponse xx)
        {
            IsBusy = false;
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            if (xx.StatusCode != HttpStatusCode.OK)
            {
                HandleUnprocessableResponseErrorMessage(true, xx);
                return;
            }
            var response = JsonConvert.DeserializeObject<EmployeeshftsummaryResponseBody>(xx.Content);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShiftSummary = response.Record;
            }));
        }
    }
}

/*
 * Loads every user of the selected club and applies the search filter on the client, so a change
 * of SearchText takes effect only on the next ExecuteDataLoad. The spinner is shown while the call
 * runs and hidden on each of the three outcomes. The filtered users go into DataSource as plain
 * objects for the base grid.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels.Report;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the course users grid: the club's users, filtered by the search text on name and
    /// email.
    /// </summary>
    [Export(typeof(CourseUserViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CourseUserViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// A double-clicked user opens the editor of that user's additional roles.
        /// </summary>
        public override void OnViewEdit(object obj)
        {
            // The clicked row is cast to CourseUser, and the editor opens modally over the main
            // window.
            var window = new AdminUsersAdditionalRoles(obj as CourseUser) { Owner = Application.Current.MainWindow };
            window.ShowDialog();
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    SpinnerVisibility = Visibility.Collapsed;
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    HandleUnprocessableResponseErrorMessage(true, xx);
                    SpinnerVisibility = Visibility.Collapsed;
                    return;
                }
                var response = JsonConvert.DeserializeObject<CourseUsersResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A null Record counts as no users, so the grid is emptied rather than left as
                    // before.
                    var users = (response.Record ?? new System.Collections.Generic.List<CourseUser>()).AsEnumerable();
                    if (!string.IsNullOrWhiteSpace(SearchText))
                    {
                        // Lowercasing both sides makes the match case-insensitive: searching "ANN"
                        // matches a first name "Joanne" or a last name "Hanna". Missing names and
                        // emails count as empty text, so they never match a non-blank search.
                        var text = SearchText.ToLower();
                        users = users.Where(u => (u.FirstName ?? "").ToLower().Contains(text) || (u.LastName ?? "").ToLower().Contains(text) || (u.Email ?? "").ToLower().Contains(text));
                    }
                    DataSource = new ObservableCollection<object>(users);
                    SpinnerVisibility = Visibility.Collapsed;
                }));
            });
        }
    }
}

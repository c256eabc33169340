/*
 * The constructor builds a read-only list of label/value rows and binds it to the list view. The
 * rows are the environment from the application's version string, the selected club's id, and each
 * course of that club with a non-zero id and a name. A button copies one row to the clipboard.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels;
using System.Collections.Generic;
using System.Linq;
using System;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class PlayersFirstTabView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// One row of the list. The copy handler expects the clicked button's Tag to hold one of
        /// these.
        /// </summary>
        public class User
        {
            public string Name { get; set; }
            public string Data { get; set; }
        }
        /// <summary>
        /// Plain property with no change notification. It is true only while the constructor builds
        /// the list.
        /// </summary>
        private bool _isBusy = false;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; }
        }

        public PlayersFirstTabView()
        {
            InitializeComponent();
            IsBusy = true;

            // Single throws unless exactly one club in the management company has the selected
            // club id.
            List<IdNamePair<string, string>> CourseNames = ApplicationData.Instance.ManagementCompany.Clubs.Single(p => p.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).Courses
                .Select(p => new IdNamePair<string, string>(p.ID, p.COURSE_NAME)).ToList();
            // The environment is the text after the first '@' in the lower-cased version, e.g.
            // "1.2@Prod" gives "prod". A version with no '@' makes env[1] throw.
            var env = ApplicationData.Instance.CurrentVersion.ToLower().Split('@');

            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            List<User> list = new List<User>();
            list.Add(new User { Name = "Greenside Environment", Data = env[1] });
            list.Add(new User { Name = "Greenside Clubhouse ID", Data = clubId.ToString() });

            for (int i = 0; i < CourseNames.Count; i++)
            {
                // Convert.ToInt32 throws on a non-numeric course id. Rows are added only for id
                // not 0 and a non-empty name.
                long CourseId = Convert.ToInt32(CourseNames[i].ID);
                if (CourseId != 0 && !String.IsNullOrEmpty(CourseNames[i].Name))
                {

                    string CourseName = CourseNames[i].Name;

                    list.Add(new User { Name = CourseName, Data = CourseId.ToString() });
                }
            }



            if (CourseNames.Count == 1 && String.IsNullOrEmpty(CourseNames[0].Name) && Convert.ToInt32(CourseNames[0].ID) == 0)
            {
                list.RemoveAt(list.Count - 1);
            }

            lvDataBinding.ItemsSource = list;

            IsBusy = false;
        }

        public void OnImportsSatisfied()
        {
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                var user = button.Tag as User;
                if (user != null)
                {
                    try
                    {
                        // Copies the row as "Name: Data". Clipboard access can throw, e.g. when
                        // another process holds the clipboard, so the failure is shown instead.
                        Clipboard.SetText(user.Name + ": " + user.Data);
                        MessageBox.Show("Data copied to clipboard!");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error copying data: " + ex.Message);
                    }
                }
            }
        }
    }
}

/*
 * Builds the list of portal links a settings screen shows, and opens them or pops up menus on
 * request. The constructor reads the selected club, its management company's course list, the
 * client key and a portal-login setting from ApplicationData and RestConfig, then fills one User
 * row per link and binds the list once. Most links end in a letter key from encode_key, made from
 * a course ID for tee-time rows and from the selected club's ID otherwise. The button handlers
 * each open a context menu from the view's resources next to the clicked button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using POSApp.Config;
using POSApp.Data;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class FrameView : UserControl
	{
		public FrameView()
		{
			InitializeComponent();

            #region IFrameBanner

            List<User> userCollection = new List<User>();

            // Single throws if no club, or more than one, in the management company has the
            // selected club's ClubId. Each course is reduced to its ID and name for the row loop
            // below.
            var courselist = (
                                    ApplicationData.Instance.ManagementCompany.Clubs.Single(p => p.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).Courses
                              ).Select(p => new { ID = p.ID , Name = p.COURSE_NAME }).ToList();

            string clientKey = RestConfig.ClientKey;

            Int64 clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            Int64 mcoId = ApplicationData.Instance.ManagementCompany.Id;

            // When true, the customer-login and management-company rows further down are left out;
            // the member-login row is added either way.
            bool blockPortalLogin =  ( Convert.ToBoolean(ApplicationData.Instance.Settings.DisableNonMemberAccessOnCustomerPortal) ? true : false);

            // Tee-time rows come first, one per course, in the order the club's course collection
            // yields them.
            for (int i = 0; i < courselist.Count; i++)
            {
                int courseid = Convert.ToInt32(courselist[i].ID);
                string courseName = courselist[i].Name;
                // A course whose ID converts to 0 gets no row.
                if (courseid != 0)
                {
                    // The key here comes from the course ID rather than the club ID, so each
                    // course's tee-time link differs.
                    userCollection.Add(new User()
                    {
                        url = "https://iframes-"+ clientKey + ".portal.example/webapi/view/" + encode_key(true,courseid), Name = "Tee Time", urlForDisplay = "https://iframes-" + clientKey + ".portal.example/webapi/view/" + encode_key(true, courseid) ,coursename = courseName
                    });
                }
            }

            // From here on, every encode_key() call uses its defaults, so all these keyed links
            // share the key of the selected club.
            userCollection.Add(new User()
            {
                url = "https://iframes-" + clientKey + ".portal.example/events/view/" + encode_key(), urlForDisplay = "https://iframes-" + clientKey + ".portal.example/events/view/" + encode_key(), Name = "Event",coursename ="-"
            });

            // Login rows put the raw club ID in the query string rather than an encoded key.
            userCollection.Add(new User()
            {
                url = "https://"+ clientKey + ".portal.example/login?clubid="+clubId, urlForDisplay = "https://" + clientKey + ".portal.example/login?clubid=" + clubId, Name = "Membership",coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://support.portal.example/portal/kb/guides", urlForDisplay = "https://support.portal.example/portal/kb/guides", Name = "Help",coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://iframes-" + clientKey + ".portal.example/posts/view/" + encode_key(), urlForDisplay = "https://iframes-" + clientKey + ".portal.example/posts/view/" + encode_key(), Name = "Bulletin Board", coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://iframes-" + clientKey + ".portal.example/vouchers/lookup/" + encode_key(), urlForDisplay = "https://iframes-" + clientKey + ".portal.example/vouchers/lookup/" + encode_key(), Name = "Voucher Lookup", coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://iframes-" + clientKey + ".portal.example/vouchers/sale/" + encode_key(), urlForDisplay = "https://iframes-" + clientKey + ".portal.example/vouchers/sale/" + encode_key(), Name = "Voucher Sales", coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://iframes-" + clientKey + ".portal.example/membership_sales/view/" + encode_key(), urlForDisplay = "https://iframes-" + clientKey + ".portal.example/membership_sales/view/" + encode_key(), Name = "Membership Sales", coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://iframes-" + clientKey + ".portal.example/activities/view/" + encode_key(), urlForDisplay = "https://iframes-" + clientKey + ".portal.example/activities/view/" + encode_key(), Name = "Activities", coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://iframes-" + clientKey + ".portal.example/punchcards/view/" + encode_key(), urlForDisplay = "https://iframes-" + clientKey + ".portal.example/punchcards/view/" + encode_key(), Name = "Punch Cards", coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://iframes-" + clientKey + ".portal.example/MyTeeTimes/view/" + encode_key(), urlForDisplay = "https://iframes-" + clientKey + ".portal.example/MyTeeTimes/view/" + encode_key(), Name = "My Tee Times", coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://iframes-" + clientKey + ".portal.example/MyActivities/view/" + encode_key(), urlForDisplay = "https://iframes-" + clientKey + ".portal.example/MyActivities/view/" + encode_key(), Name = "My Activities", coursename = "-"
            });

            userCollection.Add(new User()
            {
                url = "https://" + clientKey + ".portal.example/login?clubid=" + clubId, urlForDisplay = "https://" + clientKey + ".portal.example/login?clubid=" + clubId, Name = "Customer Portal - Member login", coursename = "-"
            });

            // The customer-login row is added only when the portal-login block setting is off.
            if (!blockPortalLogin)
            {
                userCollection.Add(new User()
                {
                    url = "https://" + clientKey + ".portal.example/customer-login?clubid=" + clubId, urlForDisplay = "https://" + clientKey + ".portal.example/customer-login?clubid=" + clubId, Name = "Customer Portal - Customer login", coursename = "-"
                });
            }

            // Needs a nonzero management company ID as well as the block setting off; either one
            // failing drops this row.
            if (mcoId != 0 && !blockPortalLogin)
            {
                userCollection.Add(new User()
                {
                    url = "https://" + clientKey + ".portal.example/mco-login?mcoId=" + mcoId, urlForDisplay = "https://" + clientKey + ".portal.example/mco-login?mcoId=" + mcoId, Name = "MCO Customer Portal", coursename = "-"
                });
            }

            // The list is bound once, in the constructor, and is a plain List, so rows do not
            // change if the course list or settings change afterwards.
            lvDataBinding.ItemsSource = userCollection;

            #endregion
        }        

        /// <summary>
        /// The attributes designates the property should be imported by the framework
        /// setting the DataContext to the corresponsing oject
        /// </summary>
        [Import]
		public FrameViewModel viewModel
		{
			// Returns null when DataContext holds anything other than a FrameViewModel.
			get { return this.DataContext as FrameViewModel; }
			set { this.DataContext = value; }
		}

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Hands the link's absolute URI to Process.Start; marking the event handled stops it
            // routing further.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Turns a number into a lowercase key: take the course ID when clubcourse is true, else
        /// the selected club's ID, add 10000099, reverse the decimal digits and map each digit 0 to
        /// 9 onto the letters a to j. Example: club ID 1 gives 10000100, reversed "00100001", key
        /// "aabaaaab".
        /// </summary>
        public string encode_key(bool clubcourse = false,int couseid = 0)
        {
            int clubnumber = 0;
            if (clubcourse)
            {
                clubnumber = couseid;
            }
            else
            {
                // Convert.ToInt32 throws OverflowException if the Int64 ClubId is outside the int
                // range.
                clubnumber = Convert.ToInt32(ApplicationData.Instance.SelectedCourse.Club.ClubId);
            }
            string returnString = "";
            // For any ID from 0 up, the sum has at least eight digits, so the key is never shorter
            // than eight letters.
            int locationKey = clubnumber + 10000099;
            string reverselocationKey = "";

            string normalText = locationKey.ToString();

            // Walks the digit string from the last character to the first, so the key starts with
            // the ones digit.
            for (int i = (normalText.Length - 1); i >= 0; i--)
            {
                reverselocationKey += normalText[i];
            }
            string insertString = reverselocationKey.ToString();
            // Only the first ten entries are ever read, since each index below is a single decimal
            // digit.
            char[] uniqueCodes = new char[26];
            uniqueCodes[0] = 'a';
            uniqueCodes[1] = 'b';
            uniqueCodes[2] = 'c';
            uniqueCodes[3] = 'd';
            uniqueCodes[4] = 'e';
            uniqueCodes[5] = 'f';
            uniqueCodes[6] = 'g';
            uniqueCodes[7] = 'h';
            uniqueCodes[8] = 'i';
            uniqueCodes[9] = 'j';
            uniqueCodes[10] = 'k';
            uniqueCodes[11] = 'l';
            uniqueCodes[12] = 'm';
            uniqueCodes[13] = 'n';
            uniqueCodes[14] = 'o';
            uniqueCodes[15] = 'p';
            uniqueCodes[16] = 'q';
            uniqueCodes[17] = 'r';
            uniqueCodes[18] = 's';
            uniqueCodes[19] = 't';
            uniqueCodes[20] = 'u';
            uniqueCodes[21] = 'v';
            uniqueCodes[22] = 'w';
            uniqueCodes[23] = 'x';
            uniqueCodes[24] = 'y';
            uniqueCodes[25] = 'z';
            for (int i = 0; i < insertString.Length; i++)
            {
                // If locationKey were negative, the first character taken would be '-', and
                // Convert.ToInt32 on it throws FormatException.
                string charNumber = insertString.Substring(i, 1);
                returnString += uniqueCodes[Convert.ToInt32(charNumber)].ToString();
            }
            return returnString;
        }

        private void txtSearchBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void Refersh_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Marks the click handled, then anchors the "cmButton" resource menu to the clicked button
        /// and opens it. FindResource throws if the key is not found, and the cast gives null if
        /// the resource is not a ContextMenu.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var button = sender as Button;
            var contextMenu = this.FindResource("cmButton") as ContextMenu;

            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Follows the same steps as Button_Click, using the "cmCustomerButton" menu.
        /// </summary>
        private void Customer_Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var button = sender as Button;
            var contextMenu = this.FindResource("cmCustomerButton") as ContextMenu;

            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }

        /// <summary>
        /// Follows the same steps as Button_Click, using the "cmMemberButton" menu.
        /// </summary>
        private void Member_Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var button = sender as Button;
            var contextMenu = this.FindResource("cmMemberButton") as ContextMenu;

            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }

        #region IFrameBanner

        /// <summary>
        /// One row of the link list. The constructor always gives url and urlForDisplay the same
        /// string, and sets coursename to "-" on every row that is not a tee-time row.
        /// </summary>
        public class User
        {
            public string url { get; set; }
            public string urlForDisplay { get; set; }
            public string Name { get; set; }

            public string coursename { get; set; }
        }

        #endregion
    }
}

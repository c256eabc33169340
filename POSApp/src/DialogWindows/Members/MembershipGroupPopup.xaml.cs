/*
 * Shows a membership group window whose state lives in a MembershipGroupPopupViewModel built from
 * the membership passed in, and closes itself once that view model reports a success. The search
 * box narrows the view model's MembershipList into CourseMemberShipList by first name, last name
 * or email, ignoring case. Filtering starts at three characters, and clearing the box restores the
 * full list. The file also holds a case-sensitive item filter and a blocking JSON GET helper that
 * sends the configured API headers.
 */
using MTLIB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels.Members;
using RestSharp;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for MembershipGroupPopup.xaml
    /// </summary>
    public partial class MembershipGroupPopup : Window
    {
        public JArray ListRecord = new JArray();
        public JArray ListSearch = new JArray();
        public JArray ListFilter = new JArray();
        int currentPage = 0;
        int totalPage = 0;
        private Data.DataModels.Settings.Membership user;

        public Data.DataModels.Settings.Membership User
        {
            get { return user; }
            set { user = value; }
        }
        private int pageSize = 15;


        public MembershipGroupPopup(Data.DataModels.Settings.Membership user)
        {
            User = user;
            InitializeComponent();
            viewModel = new MembershipGroupPopupViewModel(user);
            this.DataContext = viewModel;
            // The handler closes the window only when IsSuccess is set, so a failed attempt keeps
            // the window open.
            viewModel.AfterSuccess += ViewModel_AfterSuccess;
        }

        private void ViewModel_AfterSuccess(object sender, System.EventArgs e)
        {
            if (viewModel.IsSuccess)
            {
                this.Close();
            }
        }

        public MembershipGroupPopupViewModel viewModel { get; set; }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtSearchBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Filtering starts at three characters, so "jo" changes nothing and "joh" filters. One
            // or two characters leave whatever list was last shown.
            if (txtSearchBox.Text.Length >= 3 && txtSearchBox.Text != "")
            {
                // Null emails are replaced in place on the view model's items so the Email
                // Contains call below does not throw on them.
                foreach (var item in viewModel.MembershipList)
                {
                    if (item.Email == null)
                    {
                        item.Email = string.Empty;
                    }
                }

                // Both sides are lowered, so typing "SMI" matches "Smith" in any of the three
                // fields.
                List<CourseMemberShip> MemberShipList = (from x in viewModel.MembershipList
                                                         where x.FirstName.ToLower().Contains(txtSearchBox.Text.ToLower()) || x.LastName.ToLower().Contains(txtSearchBox.Text.ToLower()) || x.Email.ToLower().Contains(txtSearchBox.Text.ToLower())
                                                         select x).ToList();
                viewModel.CourseMemberShipList = new System.Collections.ObjectModel.ObservableCollection<CourseMemberShip>(MemberShipList);
            }
            // Only a fully empty box restores the unfiltered list; deleting down to one or two
            // characters does not.
            if (string.IsNullOrEmpty(txtSearchBox.Text))
            {
                viewModel.CourseMemberShipList = new System.Collections.ObjectModel.ObservableCollection<CourseMemberShip>(viewModel.MembershipList);
            }
        }

        /// <summary>
        /// The matching is case-sensitive against the text as typed and its upper-case form, so
        /// "jo" matches "john" or "JOHN" but not "John". The membership id is checked only as
        /// typed. Each branch that is entered returns true.
        /// </summary>
        bool MembershipFilter(object item)
        {
            var t = item as CourseMemberShip;
            var searchValue = txtSearchBox.Text;
            var searchValue1 = txtSearchBox.Text.ToUpper();

            if (t.FirstName.Contains(searchValue))
                return t.FirstName.Contains(searchValue);

            if (t.FirstName.Contains(searchValue1))
                return t.FirstName.Contains(searchValue1);

            if (t.Email.Contains(searchValue))
                return t.Email.Contains(searchValue);

            if (t.Email.Contains(searchValue1))
                return t.Email.Contains(searchValue1);

            if (t.MemberShipId.Contains(searchValue))
                return t.MemberShipId.Contains(searchValue);

            return false;
        }

        /// <summary>
        /// A new HttpClient is built per call from RestConfig.EndPoint with the three configured
        /// headers and a JSON Accept header. RequestURI is resolved against that base, and .Result
        /// blocks the calling thread until the response arrives.
        /// </summary>
        private static System.Net.Http.HttpResponseMessage ClientGetRequest(string RequestURI)
        {
            var URI = string.Empty;
            var client = new System.Net.Http.HttpClient();
            client.BaseAddress = new System.Uri(RestConfig.EndPoint);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            client.DefaultRequestHeaders.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            client.DefaultRequestHeaders.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            URI = RequestURI;
            return client.GetAsync(URI).Result;
        }


    }
}

/*
 * Shows a club's customer tags in a paged grid and offers add, edit and delete. Construction turns
 * paging on and starts the first page load. ExecuteDataLoad appends each page returned by
 * GetClubCustomerTags to DataSource on the UI dispatcher. The add and edit dialogs receive
 * RefreshEvent, whose handler Refresh calls LoadFirstPageWithCurrentParams, and delete calls the
 * same method once the server replies.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.ViewModels.Report;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(TagManagementSettingViewModel))]
    public class TagManagementSettingViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Refresh is subscribed in the constructor before any dialog opens, so the delegate handed
        /// to the dialogs already includes it; passing the event hands over its invocation list as
        /// it stands at that moment.
        /// </summary>
        public event EventHandler RefreshEvent;
        public ICommand EditTagCommand { get; set; }
        public ICommand DeleteTagCommand { get; set; }
        public ICommand AddTagCommand { get; set; }

        [ImportingConstructor]
        public TagManagementSettingViewModel()
        {
            isPaged = true;
            
            this.InitCommand();
            this.RefreshEvent += this.Refresh;
        }
        private void InitCommand()
        {
            isPaged = true;
            // The first load starts during construction, before the command properties below are
            // assigned.
            ExecuteDataLoad();
            AddTagCommand = new DelegateCommand(OnAdd);
            EditTagCommand = new DelegateCommand<object>(OnEdit);
            DeleteTagCommand = new DelegateCommand<object>(OnDelete);

        }

        public override void ExecuteDataLoad()
        {
            // The anonymous request takes its property names from the members it reads: ClubId,
            // APISearchText, pageToLoad and PageSize.
            var dataLoadRequest = new { ApplicationData.Instance.SelectedCourse.Club.ClubId, APISearchText, pageToLoad, PageSize };
            try
            {
                SpinnerVisibility = Visibility.Visible;
                Data.Repository.POSDataAccess.GetClubCustomerTags(dataLoadRequest, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<ClubCustomerTagsListResponse>(xx.Content);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Rows are appended to any existing DataSource rather than replacing
                            // it, and DataSource is created when still null. On a Status other
                            // than 1, nothing is added and CurrentPage and TotalPages keep their
                            // previous values.
                            if (result.Status == 1)
                            {
                                var collection = new ObservableCollection<object>(result.Record.ClubCustomerTagslistData.ToList());
                                if (this.DataSource == null)
                                {
                                    this.DataSource = new ObservableCollection<object>();
                                }
                                this.DataSource.AddRange((IEnumerable<object>)collection);
                                this.CurrentPage = result.Page;
                                this.TotalPages = result.TotalPages;
                            }
                            // The view components are shown and the spinner hidden whatever the
                            // Status, so a reply with a failed Status still ends the busy display.
                            this.ShowViewComponents();
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else
                    {
                        SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "EllaRex", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void OnAdd()
        {
            try
            {
                // The dialog receives no tag and the current RefreshEvent delegate. Close runs
                // only after the modal ShowDialog call has returned.
                AddEditClubCustomerTags addEditClubCustomerTags = new AddEditClubCustomerTags(null, this.RefreshEvent);
                addEditClubCustomerTags.AddEditCustomerTagTitle.Text = "ADD CUSTOMER TAGS";
                addEditClubCustomerTags.Owner = System.Windows.Application.Current.MainWindow;
                addEditClubCustomerTags.ShowDialog();
                addEditClubCustomerTags.Close();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        private void OnEdit(object obj)
        {
            try
            {
                // A parameter that is not CustomerTags becomes null through the as cast, the same
                // value the add path passes.
                AddEditClubCustomerTags addEditClubCustomerTags = new AddEditClubCustomerTags(obj as CustomerTags, RefreshEvent);
                addEditClubCustomerTags.AddEditCustomerTagTitle.Text = "EDIT CUSTOMER TAGS";
                addEditClubCustomerTags.Owner = Application.Current.MainWindow;
                addEditClubCustomerTags.ShowDialog();
                addEditClubCustomerTags.Close();
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        public void OnDelete(object obj)
        {
            if (System.Windows.MessageBox.Show("Are you sure you want to delete ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question,MessageBoxResult.No) == MessageBoxResult.Yes)
            {
                // The parameter must be CustomerTags; otherwise the cast yields null and reading
                // Id throws NullReferenceException before any request is sent.
                Data.Repository.POSDataAccess.DeleteClubCustomerTags((obj as CustomerTags).Id, response =>
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var jobject = JObject.Parse(response.Content);
                        long status = long.Parse(jobject.SelectToken("Status").Value<JValue>().ToString());
                        var message = jobject.SelectToken("Message").Value<JValue>().ToString();

                        // The server's Message is shown and the first page reloaded whatever
                        // Status value came back.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                            AlertManager.ShowAlert(message);
                            this.LoadFirstPageWithCurrentParams();
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
        }

        /// <summary>
        /// This is the handler for RefreshEvent; it ignores its sender and arguments.
        /// </summary>
        public void Refresh(object sender, EventArgs e)
        {
            this.LoadFirstPageWithCurrentParams();
        }
    }
}

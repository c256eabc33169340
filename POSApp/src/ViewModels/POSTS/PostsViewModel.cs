/*
 * Loads the current club's posts from the server one page per request and shows them in the
 * inherited data grid. ExecuteDataLoad sends the search, sort and page settings, then adds each
 * returned post to DataSource on the UI thread. It also copies the page numbers from the reply.
 * OnViewEdit opens a modal popup for a post, and the popup's callback runs RefreshRecordsCommand
 * so the grid reloads after an edit.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.POSTS;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Post;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels.POSTS
{
    /// <summary>
    /// The club's posts, loaded page by page; opening a row edits the post.
    /// </summary>
    [Export(typeof(PostsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PostsViewModel : DataGridViewModelBase
    {
        public PostsViewModel()
        {
            // Turns paging on for the base grid; every request then carries PageSize and
            // pageToLoad.
            this.isPaged = true;
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // A null or empty APISearchText is sent as an empty string, so the search field never
            // goes out as null.
            var args = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                searchtext = !string.IsNullOrEmpty(APISearchText) ? APISearchText : string.Empty,
                sorting = Sorting,
                order = Order,
                itemsPerPage = PageSize,
                page = pageToLoad
            };
            CurrentDataLoadRequestHandle = POSDataAccess.GetPostsListByClub(args, x =>
            {
                // A 401 logs out and returns at once, before the dispatcher block, so the
                // spinner-hiding steps below are skipped for that reply.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<PostsListResponse>(x.Content);
                        // Both an OK status and Status 1 with a non-null post list are needed. For
                        // any other reply no rows are added and the page numbers stay as they
                        // were.
                        if (response.Status == 1 && response.Record?.Posts != null)
                        {
                            // Posts are appended and the collection is not cleared here, so rows
                            // already in DataSource stay in front of the new page.
                            if (DataSource == null)
                            {
                                DataSource = new ObservableCollection<object>();
                            }
                            foreach (var post in response.Record.Posts)
                            {
                                DataSource.Add(post);
                            }
                            this.CurrentPage = response.Record.Page;
                            this.TotalPages = response.Record.TotalPages;
                        }
                    }
                    // Runs for every reply that reaches the dispatcher, failed ones included, so a
                    // 500 still shows the view and hides the spinner.
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }));
            });
        }

        public override void OnViewEdit(object obj)
        {
            // No row (the Add button) opens an empty post, which the popup saves as a new one.
            var post = obj as Post;
            // A row that is not a Post gives a null post. ShowDialog blocks until the popup
            // closes, and the refresh runs when the popup raises its callback.
            var addPostPopup = new AddPostPopup(post, (s, e) => RefreshRecordsCommand.Execute(null))
            {
                Owner = Application.Current.MainWindow
            };
            addPostPopup.ShowDialog();
        }
    }
}

/*
 * Loads the club's online membership applications into the grid, filtered by SearchText, and
 * accepts one through AcceptApplicationCommand. Replies are read with JObject rather than typed
 * models, so rows stay JObjects and their fields are read by name. Accepting an application posts
 * its Id, shows the server's message and reloads the list from page 1.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.ViewModels.Report;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// Pages through the online membership applications of the club and accepts them.
    /// </summary>
    [Export(typeof(MembershipApplicationsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MembershipApplicationsViewModel : DataGridViewModelBase
    {
        public ICommand AcceptApplicationCommand { get; set; }

        [ImportingConstructor]
        public MembershipApplicationsViewModel()
        {
            this.isPaged = true;
            AcceptApplicationCommand = new DelegateCommand<object>(OnAcceptApplication);
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // The search text is part of every page request, including the reload after an
            // acceptance, so the current filter is kept.
            var body = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchText = this.SearchText,
                Page = pageToLoad,
                PageSize = pageSize,
            };
            POSDataAccess.GetApplicationList(body, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JObject.Parse(xx.Content);
                        // A missing Status, or any value other than 1, leaves the rows and paging
                        // untouched.
                        if ((int?)result["Status"] == 1)
                        {
                            if (DataSource == null || this.pageToLoad == 1)
                            {
                                DataSource = new ObservableCollection<object>();
                            }
                            // Record may be absent or not an array. The page then adds no rows,
                            // but the paging is still updated.
                            var records = result["Record"] as JArray;
                            if (records != null)
                            {
                                DataSource.AddRange(records.Cast<object>());
                            }
                            // A missing Page falls back to the requested page, and a missing
                            // TotalPages to 0.
                            this.CurrentPage = (int?)result["Page"] ?? pageToLoad;
                            TotalPages = (int?)result["TotalPages"] ?? 0;
                        }
                    }
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }));
            });
        }

        void OnAcceptApplication(object application)
        {
            // Rows are the JObjects added by ExecuteDataLoad; anything else, or a row without an
            // Id key, is ignored.
            var id = (application as JObject)?["Id"];
            if (id == null)
                return;
            POSDataAccess.AcceptMembershipApplication(new { Id = (long)id }, xx =>
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JObject.Parse(xx.Content);
                        // The message is shown and the list is reloaded whatever Status the reply
                        // holds.
                        AlertManager.ShowAlert((string)result["Message"]);
                        LoadFirstPageWithCurrentParams();
                    }
                    else
                    {
                        HandleResponseMessage("Something went wrong");
                    }
                }));
            });
        }
    }
}

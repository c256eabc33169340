/*
 * Loads the club's LightSpeed sales into the shared grid, one page per ExecuteDataLoad call,
 * sorted by timeStamp. The reply is read on the UI dispatcher, where each page's rows are appended
 * to DataSource and the paging properties are set. An Unauthorized reply logs out before anything
 * else happens.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.LightSpeed;
using POSApp.Data.Repository;
using POSApp.ViewModels.Report;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The club's LightSpeed sales, newest first, loaded a page at a time. LightSpeed pages by
    /// offset, so each page asks for the rows after those already shown; a short page is the last.
    /// </summary>
    [Export(typeof(LsSalesViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LsSalesViewModel : DataGridViewModelBase
    {
        public LsSalesViewModel()
        {
            this.isPaged = true;
        }

        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;
            // pageToLoad starts at 1, so page 1 asks for offset 0; with PageSize 20, page 3 asks
            // for the rows from offset 40.
            int offset = (pageToLoad - 1) * PageSize;
            POSDataAccess.GetLsSalesdata(ApplicationData.Instance.SelectedCourse.Club.ClubId, PageSize, offset, "timeStamp", 1, string.Empty, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // The bound collection and the paging properties are changed on the UI dispatcher.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<LsSalesResponse>(x.Content);
                        if (response.Status == 1 && response.Record != null)
                        {
                            if (DataSource == null)
                            {
                                DataSource = new ObservableCollection<object>();
                            }
                            foreach (var sale in response.Record)
                            {
                                DataSource.Add(sale);
                            }
                            CurrentPage = pageToLoad;
                            // The reply carries no total, so a full page assumes one more exists.
                            // With PageSize 20, page 2 returning 20 rows sets TotalPages to 3,
                            // while 7 rows sets it to 2 and makes page 2 the last.
                            TotalPages = response.Record.Count < PageSize ? pageToLoad : pageToLoad + 1;
                        }
                    }
                    // Runs whatever the status, so a failed or empty load still shows the view and
                    // hides the spinner.
                    ShowViewComponents();
                    SpinnerVisibility = Visibility.Collapsed;
                }));
            });
        }
    }
}

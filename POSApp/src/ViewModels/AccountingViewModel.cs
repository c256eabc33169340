/*
 * Drives an embedded web view for the club's Aptech integration. When the view's loaded command
 * fires, it asks the server for the club's integration record and picks a login base URL. It then
 * polls on a background task for an access token. With a token it opens the auto-login page and
 * reports the token as used; on any failure it falls back to the plain login page. _aptechLoginUrl
 * is shared state: it starts from app settings and may be replaced by server data before any URL
 * is built from it.
 */
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Dynamic;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels
{
    [Export(typeof(AccountingViewModel))]
    public class AccountingViewModel : ViewModelBase
    {
        private Uri _webViewSource;

        public Uri WebViewSource
        {
            get { return _webViewSource; }
            set
            {
                _webViewSource = value;
                RaisePropertyChanged("WebViewSource");
            }
        }
        /// <summary>
        /// Backing field for IsBusy; the setter also drives both visibility properties, so the
        /// spinner and the web view are always shown opposite to each other.
        /// </summary>
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;

                // Notify the UI to show or hide the spinner
                SpinnerVisibility = isBusy ? Visibility.Visible : Visibility.Collapsed;
                WebViewVisibility = isBusy ? Visibility.Collapsed : Visibility.Visible;

                RaisePropertyChanged("IsBusy");
            }
        }
        private long adminUserId;
        public long AdminUserId
        {
            get { return adminUserId; }
            set
            {
                adminUserId = value;
                RaisePropertyChanged("adminUserId");
            }
        }

        private string _accessToken;
        public string AccessToken
        {
            get { return _accessToken; }
            set
            {
                _accessToken = value;
                RaisePropertyChanged("AccessToken");
            }
        }

        private Aptech aptechRec;

        public Aptech AptechRec
        {
            get { return aptechRec; }
            set
            {
                aptechRec = value;
                RaisePropertyChanged("AptechRec");
            }
        }
        private Visibility _spinnerVisibility = Visibility.Collapsed;
        /// <summary>
        /// Initial login base URL from the AptechLoginUrl app setting; GetAptechIntegrationDetails
        /// may overwrite it, and every login or auto-login URL is built from its current value.
        /// </summary>
        private string _aptechLoginUrl = ConfigurationManager.AppSettings["AptechLoginUrl"];

        public Visibility SpinnerVisibility
        {
            get { return _spinnerVisibility; }
            set
            {
                _spinnerVisibility = value;
                RaisePropertyChanged("SpinnerVisibility");
            }
        }
        private Visibility _webViewVisibility;

        public Visibility WebViewVisibility
        {
            get { return _webViewVisibility; }
            set
            {
                _webViewVisibility = value;
                RaisePropertyChanged("WebViewVisibility");
            }
        }
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Requires ApplicationData.Instance to already hold a CurrentUser and a SelectedCourse
        /// with a Club, since both are read here.
        /// </summary>
        [ImportingConstructor]
        public AccountingViewModel()
        {
            // The user id must fit in 32 bits, or Convert.ToInt32 throws OverflowException.
            AdminUserId = Convert.ToInt32(ApplicationData.Instance.CurrentUser.Id);
            var clubId = Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId);
            // The view invokes this command on load, which starts the whole integration flow.
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(ViewLoaded);

        }
        private void ViewLoaded()
        {
            // Get Aptech Intrgartion Details
            GetAptechIntegrationDetails();
        }
        /// <summary>
        /// Every failure path (non-OK status, Status other than 1, or a missing integration record)
        /// clears IsBusy and sets the login page on the UI dispatcher. Only the success path hands
        /// off to StartFetchAccessToken, leaving IsBusy set.
        /// </summary>
        private void GetAptechIntegrationDetails()
        {
            IsBusy = true;
            POSDataAccess.GetAptechIntegration(Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId), xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var content = JsonConvert.DeserializeObject<AptechResponse>(xx.Content);
                    if (content.Status == 1)
                    {
                        if (content.Record != null && content.Record.aptechIntegration != null)
                        {
                            var AptechModel = content.Record.aptechIntegration;
                            // A configured client base URL wins; TrimEnd drops a trailing slash,
                            // so appending "/login.aspx" gives no double slash.
                            if (!string.IsNullOrEmpty(AptechModel.AptechClientBaseUrl))
                            {
                                _aptechLoginUrl = AptechModel.AptechClientBaseUrl.TrimEnd('/');
                            }
                            else if (!string.IsNullOrEmpty(AptechModel.AptechAPILoginUserName))
                            {
                                // Fallback: the host is taken from the second dot-separated part
                                // of the login user name. For example, "api.acme.user" gives
                                // parts[1] = "acme". A name with no dot leaves the configured URL
                                // unchanged.
                                var parts = AptechModel.AptechAPILoginUserName.Split('.');
                                if (parts.Length > 1)
                                {
                                    string orgName = parts[1];
                                    _aptechLoginUrl = $"https://{orgName}.aptech-inc.com";
                                }
                            }
                            StartFetchAccessToken(AdminUserId);
                        }
                        else
                        {
                            IsBusy = false;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                WebViewSource = new Uri(_aptechLoginUrl + "/login.aspx");

                            }), null);
                        }

                    }
                    else
                    {
                        IsBusy = false;
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WebViewSource = new Uri(_aptechLoginUrl + "/login.aspx");

                        }), null);
                    }
                }
                else
                {
                    IsBusy = false;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        WebViewSource = new Uri(_aptechLoginUrl + "/login.aspx");

                    }), null);
                }
            });
        }
        /// <summary>
        /// Polls for the token at most 10 times, waiting 3000 ms before each request, so it gives
        /// up after about 30 seconds plus request time. It runs on a thread-pool task, so every
        /// WebViewSource change goes through the UI dispatcher.
        /// </summary>
        private void StartFetchAccessToken(long AdminUserId)
        {
            Task.Run(async () =>
            {
                IsBusy = true;
                bool tokenReceived = false;
                int maxAttempts = 10;
                int delayMilliseconds = 3000;
                int attempt = 1;
                while (attempt <= maxAttempts && !tokenReceived)
                {
                    await Task.Delay(delayMilliseconds);

                    // Turns the callback-based FetchAccessToken into something the loop can await.
                    // A non-OK response yields null, so that attempt just counts as a miss.
                    var aptechResponseCompletion = new TaskCompletionSource<AptechModel>();
                    DataAccess.FetchAccessToken(AdminUserId, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            AptechModel aptechResponse = JsonConvert.DeserializeObject<AptechModel>(xx.Content);
                            aptechResponseCompletion.TrySetResult(aptechResponse);
                        }
                        else
                        {
                            aptechResponseCompletion.TrySetResult(null);
                        }
                    });

                    AptechModel aptechResponse = await aptechResponseCompletion.Task;
                    // Status 1 with an empty token is also treated as a miss, and polling
                    // continues.
                    if (aptechResponse?.Status == 1)
                    {
                        if (!string.IsNullOrEmpty(aptechResponse.Record?.AptechIntegration?.AccessToken))
                        {
                            AccessToken = aptechResponse.Record?.AptechIntegration?.AccessToken;
                            tokenReceived = true;
                            // BeginInvoke's operation is awaited so the navigation and
                            // MarkIsUsedAccessToken run on the UI thread before the loop exits.
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                AlertManager.ShowAlert("Access Token fetched successfully!", null, 2000);
                                // The token is passed to the auto-login page as a query-string
                                // parameter.
                                var url = $"{_aptechLoginUrl}/AutoLogin.aspx?token={AccessToken}";
                                WebViewSource = new Uri(url);
                                MarkIsUsedAccessToken(true);
                            }), null);
                            break;
                        }
                    }

                    // Status 0 stops polling at once instead of retrying.
                    if (aptechResponse?.Status == 0)
                    {
                        await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WebViewSource = new Uri(_aptechLoginUrl + "/login.aspx");
                        }), null);
                        break;  // Exit the loop if 0 is received
                    }

                    attempt++;
                }

                // Reached both after all 10 attempts and after a Status 0 break, because neither
                // sets tokenReceived; in both cases the timeout alert is shown and the login page
                // is set.
                if (!tokenReceived)
                {
                    await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        AlertManager.ShowAlert("Access Token not received within timeout. Redirecting to Login", null, 2000);
                        WebViewSource = new Uri(_aptechLoginUrl + "/login.aspx");
                    }), null);
                }

                // Cleared here from the background thread once polling ends, whichever way it
                // ended.
                IsBusy = false;
            });
        }
        /// <summary>
        /// Tells the server, by club and admin user, whether the fetched token has been used;
        /// called from the dispatcher right after the web view is pointed at the auto-login URL.
        /// </summary>
        private void MarkIsUsedAccessToken(bool isUsedAccessToken)
        {
            IsBusy = true;
            var paramObj = new { clubId = Convert.ToInt64(ApplicationData.Instance.SelectedCourse.Club.ClubId), adminUserId = AdminUserId, isUsedAccessToken = isUsedAccessToken };
            // The callback clears IsBusy on every path. A non-OK response shows a generic alert;
            // an OK response whose Status is not 1 shows the server's Message.
            DataAccess.MarkAccessTokenUsed(paramObj, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    AptechModel content = JsonConvert.DeserializeObject<AptechModel>(xx.Content);
                    if (content.Status == 1)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                        }), null);
                    }
                    else
                    {
                        IsBusy = false;
                        AlertManager.ShowAlert(content.Message, null, 2000);

                    }
                }
                else
                {
                    IsBusy = false;
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Something went wrong");
                    }), null);
                }
                IsBusy = false;
            });
        }
    }
}

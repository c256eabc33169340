/*
 * Pages through a club's campaign history fetched from a server and exposes it for binding,
 * together with a busy flag and the visibility of the Prev and Next buttons. Every load takes the
 * same path. It sets IsBusy and calls a POSDataAccess history method with the selected course's
 * club id, the 1-based CurrentPage, a page size of 12 and the SearchCampaign text. The response
 * callback then deserializes the JSON into CampaignHistoryResponseBody, replaces MailChimpHistory
 * and sets the button visibility from CurrentPage and TotalPages. CurrentPage and SearchCampaign
 * are the shared state, so a search term stays applied while paging until the clear command resets
 * it.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// With the NonShared policy MEF builds a new instance for each import, so each view gets its
    /// own page number, search text and result list.
    /// </summary>
    [Export(typeof(CRMCompaignHistoryViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CRMCompaignHistoryViewModel : ViewModelBase
    {
        /// <summary>
        /// MEF fills this by property injection after the constructor has run, so it cannot be used
        /// from the constructor or InitCommand.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// The 1-based page number sent with each request. The paging methods change it before the
        /// request goes out, so when a callback runs it holds the requested page unless another
        /// load has changed it since.
        /// </summary>
        private int _currentPage = 1;
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        private long totalPages;

        /// <summary>
        /// Taken from every OK response before Status is checked, so it is updated even when the
        /// body reports failure. It is compared with the int CurrentPage to decide whether Next is
        /// shown.
        /// </summary>
        public long TotalPages
        {
            get { return totalPages; }
            set
            {
                totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }
        /// <summary>
        /// The number of campaigns asked for per page, passed unchanged to every request.
        /// </summary>
        private int pageSize = 12;

        private Visibility isPrevButtonVisible;

        public Visibility IsPrevButtonVisible
        {
            get { return isPrevButtonVisible; }
            set
            {
                isPrevButtonVisible = value;
                RaisePropertyChanged("IsPrevButtonVisible");
            }
        }

        private Visibility isNextButtonVisible;

        public Visibility IsNextButtonVisible
        {
            get { return isNextButtonVisible; }
            set
            {
                isNextButtonVisible = value;
                RaisePropertyChanged("IsNextButtonVisible");
            }
        }

        private string _startDate;

        public string StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }
        private string _endDate;

        public string EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        private bool _IsWeekView;

        public bool IsWeekView
        {
            get { return _IsWeekView; }
            set
            {
                _IsWeekView = value;
                RaisePropertyChanged("IsWeekView");
            }
        }

        /// <summary>
        /// Each successful load replaces this with a new collection rather than clearing and
        /// refilling it, so bindings pick up the page through the property-changed notification.
        /// </summary>
        private ObservableCollection<MailchimpCampaign> mailChimpHistory;

        public ObservableCollection<MailchimpCampaign> MailChimpHistory
        {
            get { return mailChimpHistory; }
            set
            {
                mailChimpHistory = value;
                RaisePropertyChanged("MailChimpHistory");
            }
        }

        /// <summary>
        /// Sent as the filter on every request, including paging. It is null until first set and an
        /// empty string after the clear command.
        /// </summary>
        private string searchCampaign;
        public string SearchCampaign
        {
            get { return searchCampaign; }
            set
            {
                searchCampaign = value;
                RaisePropertyChanged("SearchCampaign");
            }
        }


        public ICommand ViewLoadedCommand { get; set; }
        public ICommand ResultCommand { get; set; }
        public ICommand DeleteCampaignCommand { get; set; }
        public ICommand SearchCampaignCommand { get; set; }
        public ICommand ClearSearchCampaignCommand { get; set; }
        public CRMCompaignHistoryViewModel()
        {
            InitCommand();
        }

        /// <summary>
        /// Each command is a DelegateCommand created without a can-execute delegate, so the view
        /// can always invoke it.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            ResultCommand = new DelegateCommand(OnResult);
            DeleteCampaignCommand = new DelegateCommand(OnDeleteCampaign);
            SearchCampaignCommand = new DelegateCommand(OnSearchCampaign);
            ClearSearchCampaignCommand = new DelegateCommand(OnClearSearchCampaign);
        }

        /// <summary>
        /// Loads the current page for the current search text: page 1 on first load, and again
        /// after the clear command has reset it.
        /// </summary>
        private void OnViewLoaded()
        {
           
            try
            {
                IsBusy = true;
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                // The callback gets the HTTP response. Only a 200 OK is parsed; for any other
                // status the list and buttons keep their previous state and only IsBusy is
                // cleared.
                POSDataAccess.GetCampaignHistory1(ApplicationData.Instance.SelectedCourse.Club.ClubId,CurrentPage,pageSize,SearchCampaign, (xx =>
                     {
                         if (xx.StatusCode == HttpStatusCode.OK)
                         {
                             var responseBody = JsonConvert.DeserializeObject<CampaignHistoryResponseBody>(xx.Content);
                             TotalPages = responseBody.TotalPages;
                             // Status 1 marks success. Any other value passes Message to
                             // HandleResponseMessage and leaves the list unchanged.
                             if (responseBody.Status == 1)
                             {
                                 MailChimpHistory = new ObservableCollection<MailchimpCampaign>(responseBody.Record.Campaigns);
                                 // On page 1, Next is shown only when TotalPages says a later
                                 // page exists.
                                 if (CurrentPage == 1)
                                 {
                                     IsPrevButtonVisible = Visibility.Collapsed;
                                     IsNextButtonVisible = CurrentPage < TotalPages ? Visibility.Visible : Visibility.Collapsed;
                                 }
                                 else
                                 {
                                     // Past page 1 both buttons are shown without checking
                                     // TotalPages.
                                     IsNextButtonVisible = Visibility.Visible;
                                     IsPrevButtonVisible = Visibility.Visible;
                                 }

                                
                             }
                             else
                             {
                                 HandleResponseMessage(responseBody.Message);
                             }
                         }
                         // IsBusy is cleared once the response has been handled, whatever its
                         // status.
                         IsBusy = false;
                     })
                );
            }
            catch (Exception exx)
            {
                // Exceptions thrown while issuing the request are caught here and are not rethrown
                // or shown.
                var msg = exx.Message;
            }
        }

        /// <summary>
        /// Advances one page. It is public and is not bound to any of the commands created in
        /// InitCommand. Example: on page 2 of 3, CurrentPage becomes 3 before the request, the
        /// callback sees 3 == 3, collapses Next and shows Prev. On page 1 of 3 it becomes 2, and
        /// Next keeps the visibility it had on page 1.
        /// </summary>
        public void LoadNextCampaign()
        {
            try
            {
                IsBusy = true;
                CurrentPage = CurrentPage + 1;
                POSDataAccess.GetCampaignHistory(ApplicationData.Instance.SelectedCourse.Club.ClubId,CurrentPage,pageSize,SearchCampaign, (xx =>
                     {
                         if (xx.StatusCode == HttpStatusCode.OK)
                         {
                             var result = JsonConvert.DeserializeObject<CampaignHistoryResponseBody>(xx.Content);
                             TotalPages = result.TotalPages;
                             if (result.Status == 1)
                             {
                                 MailChimpHistory = new ObservableCollection<MailchimpCampaign>(result.Record.Campaigns);
                                 // This is an equality check, so Next is hidden only when the
                                 // requested page is exactly TotalPages. Otherwise its visibility
                                 // is left as the previous load set it.
                                 if (CurrentPage == result.TotalPages)
                                 {
                                     IsNextButtonVisible = Visibility.Collapsed;
                                 }
                                 IsPrevButtonVisible = Visibility.Visible;
                             }
                             else
                             {
                                 // Unlike OnViewLoaded, a failure status is shown directly in a
                                 // message box here.
                                 MessageBox.Show(result.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                             }
                         }
                         IsBusy = false;
                     }));
            }
            catch (Exception exx)
            {
                var msg = exx.Message;
            }
        }


        /// <summary>
        /// Steps back one page. Example: from page 2, CurrentPage becomes 1 and the callback
        /// collapses Prev and shows Next. From page 3 it becomes 2 and both buttons are shown.
        /// </summary>
        public void LoadPrevCampaign()
        {
            try
            {
                IsBusy = true;
                CurrentPage = CurrentPage - 1;
                POSDataAccess.GetCampaignHistory(ApplicationData.Instance.SelectedCourse.Club.ClubId,CurrentPage,pageSize,SearchCampaign, (xx =>
                     {
                         if (xx.StatusCode == HttpStatusCode.OK)
                         {
                             var result = JsonConvert.DeserializeObject<CampaignHistoryResponseBody>(xx.Content);
                             // As in the other loaders, TotalPages is refreshed here, but this
                             // method never uses it to set Next.
                             TotalPages = result.TotalPages;
                             if (result.Status == 1)
                             {
                                 MailChimpHistory = new ObservableCollection<MailchimpCampaign>(result.Record.Campaigns);
                                 if (CurrentPage == 1)
                                 {
                                     IsPrevButtonVisible = Visibility.Collapsed;
                                     IsNextButtonVisible = Visibility.Visible;
                                 }
                                 else
                                 {
                                     IsNextButtonVisible = Visibility.Visible;
                                     IsPrevButtonVisible = Visibility.Visible;
                                 }


                             }
                             else
                             {
                                 MessageBox.Show(result.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                             }
                         }
                         IsBusy = false;
                     }));
            }
            catch (Exception exx)
            {
                var msg = exx.Message;
            }
        }

        private void OnResult()
        {
        }

        private void OnDeleteCampaign()
        {

        }
        /// <summary>
        /// Starts a fresh search from page 1. Only null or empty text is rejected with a prompt;
        /// text of only spaces passes the check and is sent as the filter.
        /// </summary>
        private void OnSearchCampaign()
        {
            if (string.IsNullOrEmpty(SearchCampaign)) 
            {
                MessageBox.Show("Please enter campaign to search !");
                return;
            }

            CurrentPage = 1;
            IsBusy = true;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetCampaignHistory(ApplicationData.Instance.SelectedCourse.Club.ClubId, CurrentPage, pageSize,SearchCampaign, (xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var responseBody = JsonConvert.DeserializeObject<CampaignHistoryResponseBody>(xx.Content);
                    TotalPages = responseBody.TotalPages;
                    if (responseBody.Status == 1)
                    {
                        MailChimpHistory = new ObservableCollection<MailchimpCampaign>(responseBody.Record.Campaigns);
                        // CurrentPage was just set to 1, so this branch normally runs. With
                        // TotalPages 1 Next is collapsed, and with TotalPages 4 it is visible.
                        if (CurrentPage == 1)
                        {
                            IsPrevButtonVisible = Visibility.Collapsed;
                            IsNextButtonVisible = CurrentPage < TotalPages ? Visibility.Visible : Visibility.Collapsed;
                        }
                        else
                        {
                            IsNextButtonVisible = Visibility.Visible;
                            IsPrevButtonVisible = Visibility.Visible;
                        }


                    }
                    else
                    {
                        MessageBox.Show(responseBody.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                // Cleared after the response has been handled, whatever its status, matching the
                // other loaders.
                IsBusy = false;
            })
           );
        }

        /// <summary>
        /// Resets the search text to an empty string and the page to 1 before reloading through
        /// OnViewLoaded, so the reload asks for page 1 with an empty search text and sets the
        /// buttons as a first load does.
        /// </summary>
        private void OnClearSearchCampaign()
        {
            SearchCampaign = string.Empty;
            CurrentPage = 1;
            OnViewLoaded();
        }
    }
}

/*
 * Drives a settings screen that shows the course's tee-time seasons as selectable sections, links
 * to the policies and website views, and posts a club tee-time sales tax. The constructor starts a
 * fetch of the course's tee-time settings. Its callback rebuilds Sections on the UI thread from
 * the returned seasons, selects the first one and calls SectionChanged. SectionChanged matches the
 * selected section to a season by title, stores that season in ApplicationData, copies its dates
 * and navigates the TeeTimeInfo region. Seasons is shared state, written by that fetch and by the
 * TeeTypeSequenceChangeEvent subscription made in ViewLoaded, and SetNextPrevButton reads it to
 * enable the previous and next buttons.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using POSApp.Events;
using POSApp.Views.Settings;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using System.Windows;
using System.Net;
using POSApp.Data.Repository;
using Newtonsoft.Json;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so every view gets its own
    /// sections and season state.
    /// </summary>
    [Export(typeof(TeeTimeInfoLandingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TeeTimeInfoLandingViewModel : ViewModelBase
    {
        private bool isBusy;
        private Visibility isTeeTimeInfoVisible;
        private Visibility isTeeTimeWebSiteVisible;
        private DateTime? startDate;
        private DateTime? endDate;
        private string salesTax;
        #region Properties

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SectionChangedCommand { get; set; }

        public ICommand EditCommand { get; set; }

        public ICommand TeeTimePoliciesCommand { get; set; }

        public ICommand TeeTimeAddTaxCommand { get; set; }

        public ICommand WebsiteTeeTimesCommand { get; set; }

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }



        /// <summary>
        /// The setter ignores the assigned value and sets Collapsed when Sections is empty and
        /// Visible otherwise, so any assignment just refreshes the flag from the current section
        /// count.
        /// </summary>
        public Visibility IsTeeTimeInfoVisible
        {
            get
            {
                return isTeeTimeInfoVisible;
            }
            set
            {
                isTeeTimeInfoVisible = value;
                if(Sections.Count == 0)
                {
                    isTeeTimeInfoVisible = Visibility.Collapsed;
                }
                else
                {
                    isTeeTimeInfoVisible = Visibility.Visible;
                }
                RaisePropertyChanged("IsTeeTimeInfoVisible");
            }
        }


        /// <summary>
        /// Like IsTeeTimeInfoVisible, the result depends only on whether Sections is empty, not on
        /// the value passed in.
        /// </summary>
        public Visibility IsTeeTimeWebSiteVisible
        {
            get
            {
                return isTeeTimeWebSiteVisible;
            }
            set
            {
                isTeeTimeWebSiteVisible = value;
                if (Sections.Count == 0)
                {
                    isTeeTimeWebSiteVisible = Visibility.Collapsed;
                }
                else
                {
                    isTeeTimeWebSiteVisible = Visibility.Visible;
                }
                RaisePropertyChanged("IsTeeTimeWebSiteVisible");
            }
        }

        public DateTime? StartDate
        {
            get
            {
                return startDate;
            }
            set
            {
                startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return endDate;
            }
            set
            {
                endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }

        public string SalesTax
        {
            get
            {
                return salesTax;
            }
            set
            {
                salesTax = value;
                RaisePropertyChanged("SalesTax");
            }
        }
        /// <summary>
        /// Holds the seasons from the last settings fetch or from the latest
        /// TeeTypeSequenceChangeEvent payload; sections are tied to these entries only by matching
        /// Title to section Name.
        /// </summary>
        ObservableCollection<POSApp.Data.DataModels.Settings.TeeSeason> Seasons = new ObservableCollection<Data.DataModels.Settings.TeeSeason>();
        private ObservableCollection<SettingsSection> sections = new ObservableCollection<SettingsSection>();

        public ObservableCollection<SettingsSection> Sections
        {
            get
            {
                return sections;
            }
            set
            {
                sections = value;
                RaisePropertyChanged("Sections");
            }
        }
        private bool isprevEnabled;

        public bool IsprevEnabled
        {
            get { return isprevEnabled; }
            set
            {
                isprevEnabled = value;
                RaisePropertyChanged("IsprevEnabled");
            }
        }
        private bool isnextEnabled;

        public bool IsnextEnabled
        {
            get { return isnextEnabled; }
            set
            {
                isnextEnabled = value;
                RaisePropertyChanged("IsnextEnabled");
            }
        }
        private SettingsSection selectedSection;

        public SettingsSection SelectedSection
        {
            get
            {
                return selectedSection;
            }
            set
            {
                selectedSection = value;
                RaisePropertyChanged("SelectedSection");
            }
        }

        private bool IsViewLoaded { get; set; }

        public string ErrorMessage { get; private set; }
        #endregion
        /// <summary>
        /// MEF fills [Import] properties only after construction, so RegionManager, ServiceLocator
        /// and EventAggregator are still null while this body runs.
        /// </summary>
        [ImportingConstructor]
        public TeeTimeInfoLandingViewModel()
        {
            this.GetAllSections();
            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.SectionChangedCommand = new DelegateCommand(SectionChanged);
            this.EditCommand = new DelegateCommand(OnEditTabs);
            this.TeeTimePoliciesCommand = new DelegateCommand(OnTeeTimePolicies);
            this.WebsiteTeeTimesCommand = new DelegateCommand(OnWebsiteTeeTimes);
            this.TeeTimeAddTaxCommand = new DelegateCommand(this.OnTeeTimeAddTax);
            // SalesTax is kept as text; OnTeeTimeAddTax sends this string as it is, without
            // parsing it.
            SalesTax = ApplicationData.Instance.Settings.DefaultTeeTimeTax.ToString();
        }

        private void OnWebsiteTeeTimes()
        {
            DoNavigateToView("Views.Settings.WebsiteTeeTimesView", RegionManager, ServiceLocator, RegionEnums.TeeTimeInfo.ToString());
        }

        private void OnTeeTimeAddTax()
        {
            IsBusy = true;
            // The user id goes through double and a cast, which drops any fractional part, so 42.7
            // would become 42.
            long userId = (long)Convert.ToDouble(DataAccess.GetLoggedInUser().Id);
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.AddTeeTimeTax(new { ClubId = clubId, UserId = userId, SalesTax = SalesTax }, new Action<RestSharp.IRestResponse>((xx) =>
             {
                 if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                 {
                     // On 401 the session is ended and nothing else runs; responses other than 401
                     // and 200 get no feedback.
                     LogoutonUnAuthorizedAccess();
                     IsBusy = false;
                     return;
                 }
                 if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                 {
                     // The body is parsed and shown on the UI thread. The message box appears for
                     // every status, but ApplicationData's Settings is replaced with the returned
                     // record only when Status is 1.
                     Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         var response1 = JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                         MessageBox.Show(response1.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
                         if (response1.Status == 1)
                         {
                             ApplicationData.Instance.Settings = response1.Record;
                         }
                     }));
                 }
                 // Runs on the callback thread for OK and for every other status except 401, so
                 // the busy flag can clear before the dispatched message box appears.
                 IsBusy = false;
             }));
        }

        private void OnTeeTimePolicies()
        {
            DoNavigateToView("Views.Settings.TeeTimePoliciesView", RegionManager, ServiceLocator, RegionEnums.TeeTimeInfo.ToString());
        }

        /// <summary>
        /// The popup gets the live Sections collection, and ShowDialog blocks until it closes. A
        /// successful save or delete reloads the sections from the server, and if both flags are
        /// set the reload runs twice.
        /// </summary>
        private void OnEditTabs()
        {
            Window popup = new POSApp.DialogWindows.Settings.EditTeeTimeInfoTabsPopup(Sections) { Owner = Application.Current.MainWindow };
            popup.ShowDialog();

            var viewModel = (POSApp.DialogWindows.Settings.EditTeeTimeInfoTabsPopup)popup;
            if (viewModel.viewModel.IsSuccess)
            {
                GetAllSections();
            }

            if (viewModel.viewModel.IsDeleteSuccess)
            {
                GetAllSections();
            }
        }

        private void GetAllSections()
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // The lambda is async and is passed as an Action, so it runs as async void; each
            // branch awaits its dispatched UI work before returning.
            DataAccess.GetTeeTimeSettings(ApplicationData.Instance.SelectedCourse.ID.ToString(), new Action<RestSharp.IRestResponse>(async (x) =>
              {
                  TeeTimeSettingsResponse response = null;

                  // Any status other than OK, such as a 404 or a server error whose body is not
                  // JSON, is not parsed and leads to the generic alert below.
                  if (x.StatusCode != HttpStatusCode.OK)
                  {
                      response = null;
                  }
                  else
                  {
                      response = Newtonsoft.Json.JsonConvert.DeserializeObject<TeeTimeSettingsResponse>(x.Content);
                  }


                  // Covers a non-OK status and also content that deserializes to null; either way
                  // the user gets only the generic alert.
                  if (response is null)
                  {
                      await Application.Current.Dispatcher.BeginInvoke(
                                  new Action(() =>
                                  {
                                      RadWindow.Alert("Failed to Save Course Details. Try again later.");
                                  })
                              );
                      return;
                  }

                  // Status 0 marks a failure reported by the server, whose Message is shown; any
                  // other status counts as success.
                  if (response.Status == 0)
                  {
                      await Application.Current.Dispatcher.BeginInvoke(
                              new Action(() =>
                              {
                                  RadWindow.Alert("Error: " + response.Message);
                              })
                      );
                      return;
                  }

                  await Application.Current.Dispatcher.BeginInvoke(
                       new Action(() =>
                       {
                           // Sections is bound to the UI, so it is cleared and refilled on the
                           // dispatcher. Ids are 1-based in season order, so three seasons become
                           // sections 1, 2 and 3. Every section targets the same TeeTimeView, and
                           // which season that view belongs to is carried by
                           // ApplicationData.SelectedTeeTimeSeason.
                           var id = 0;
                           Sections.Clear();
                           this.Seasons = response.Record.TeeSeasons;

                           foreach (var item in response.Record.TeeSeasons)
                           {
                               id = id + 1;

                               var section = new SettingsSection(id, item.Title, null, "Views.Settings.TeeTimeView", "");
                               Sections.Add(section);
                           }

                           // Setting SelectedSection does not run SectionChangedCommand, so
                           // SectionChanged is called directly. When no seasons came back the
                           // selection is null and no navigation happens.
                           SelectedSection = Sections.FirstOrDefault();
                           SectionChanged();
                       })
                   );
              })

           );
        }

        /// <summary>
        /// Each run adds another subscription. The event replaces Seasons but does not rebuild
        /// Sections, so section names and season titles can drift apart until the next fetch.
        /// </summary>
        private void ViewLoaded()
        {
            this.IsViewLoaded = true;

            if (EventAggregator != null)
            {
                EventAggregator.GetEvent<TeeTypeSequenceChangeEvent>().Subscribe(x =>
                {
                    this.Seasons = x;
                });
            }
        }

        /// <summary>
        /// The buttons are updated before the selection is checked, so they refresh even when
        /// nothing is selected.
        /// </summary>
        private void SectionChanged()
        {
            SetNextPrevButton();
            if (SelectedSection != null && Seasons != null && Seasons.Any())
            {
                // With duplicate titles, the first season that matches wins. The season is stored
                // before navigation, so it is already set when the view is shown.
                ApplicationData.Instance.SelectedTeeTimeSeason = Seasons.FirstOrDefault(s => s.Title == SelectedSection.Name);

                if (ApplicationData.Instance.SelectedTeeTimeSeason != null)
                {
                    StartDate = ApplicationData.Instance.SelectedTeeTimeSeason.StartDate;
                    EndDate = ApplicationData.Instance.SelectedTeeTimeSeason.EndDate;
                }
                else
                {
                    StartDate = null;
                    EndDate = null;
                }
                DoNavigateToView(SelectedSection.QualifiedName, RegionManager, ServiceLocator, RegionEnums.TeeTimeInfo.ToString());
            }
        }

        /// <summary>
        /// Finds where the selected season sits in Seasons by title. With three seasons, index 0
        /// gives prev off and next on, index 2 gives prev on and next off, and index 1 enables
        /// both. With zero or one season both are off. If there is no selection or no title
        /// matches, the flags keep their previous values.
        /// </summary>
        public void SetNextPrevButton()
        {
            if (Seasons.Count == 0 || Seasons.Count == 1)
            {
                IsprevEnabled = false;
                IsnextEnabled = false;
                return;
            }

            if (SelectedSection != null)
            {
                var data = Seasons.Where(x => x.Title == SelectedSection.Name).FirstOrDefault();
                if (data != null)
                {
                    var index = Seasons.IndexOf(data);

                    if (index == 0)
                    {
                        IsprevEnabled = false;
                        IsnextEnabled = true;
                        return;
                    }
                    else if (index == Seasons.Count - 1)
                    {
                        IsprevEnabled = true;
                        IsnextEnabled = false;
                        return;
                    }
                    else
                    {
                        IsprevEnabled = true;
                        IsnextEnabled = true;
                    }
                }
            }
        }
    }
}

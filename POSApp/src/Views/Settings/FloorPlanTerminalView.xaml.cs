/*
 * Builds a settings screen with one tab per terminal location of the selected club, each tab
 * hosting a FloorPlanView, plus a checkbox list that links other locations to the current tab's
 * location as additional locations. PopulateTerminals fetches the club's locations, stores them in
 * Terminals and then builds the tabs on the UI dispatcher. Changing tabs sets SelectedTerminalId
 * and calls LoadListData, which fetches that location's link records and rebinds
 * TerminalLocationsList. A checkbox click adds or soft-deletes a link on the server and then calls
 * LoadListData again. Add and delete both depend on SelectedTerminalId, and delete also depends on
 * AdditionalTerminalLocations, which LoadListData fills for the current tab.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class FloorPlanTerminalView : UserControl
    {
        private bool _IsBusy;
        /// <summary>
        /// Club locations in tab order, so a position in this list is also a tab index in
        /// LoadLocationTabItems.
        /// </summary>
        private ObservableCollection<TerminalLocation> terminals;
        private ObservableCollection<TerminalLocationsWithAdditionalData> _TerminalLocations;
        /// <summary>
        /// Link records for the current tab's location; SoftDeleteTerminalLocation looks up the
        /// record Id to delete here.
        /// </summary>
        private ObservableCollection<AdditionalTerminalLocation> additionalTerminalLocations;

        private ObservableCollection<TerminalLocation> _title;

        public ICommand ViewLoadedCommand { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool IsBusy
        {
            get { return _IsBusy; }
            set
            {
                _IsBusy = value;
            }
        }

        public ObservableCollection<TerminalLocation> Terminals
        {
            get { return terminals; }
            set
            {
                terminals = value;
            }
        }

        public ObservableCollection<TerminalLocationsWithAdditionalData> TerminalLocations
        {
            get { return _TerminalLocations; }
            set
            {
                _TerminalLocations = value;
            }
        }

        public ObservableCollection<AdditionalTerminalLocation> AdditionalTerminalLocations
        {
            get { return additionalTerminalLocations; }
            set
            {
                additionalTerminalLocations = value;
            }
        }

        public ObservableCollection<TerminalLocation> title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        #region Page 1

        private ObservableCollection<TabItem> tabItems;
        public ObservableCollection<TabItem> TabItems 
        {
            get { return tabItems; }
            set
            {
                tabItems = value;
                RaisePropertyChanged("TabItems");
            }
        }
        /// <summary>
        /// Location Id of the current tab, taken from its Tag; used as the owning
        /// TerminalLocationId when adding, deleting and reloading links.
        /// </summary>
        public int SelectedTerminalId { set; get; }

        #endregion

        /// <summary>
        /// The constructor starts a fetch right away, and UserControl_Loaded and ViewLoadedCommand
        /// fetch again; each completed fetch rebuilds every tab.
        /// </summary>
        public FloorPlanTerminalView()
        {
            InitializeComponent();
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            PopulateTerminals();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PopulateTerminals();
        }

        private void ViewLoaded()
        {
            PopulateTerminals();
        }

        /// <summary>
        /// Requests all locations for the selected course's club. The callback may run off the UI
        /// thread, so tab building is queued on the dispatcher. A non-OK status does nothing and
        /// keeps the existing tabs.
        /// </summary>
        private void PopulateTerminals()
        {
            IsBusy = false;
            long clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    IsBusy = true;
                    var _responseBody = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);
                    Terminals = new ObservableCollection<TerminalLocation>(_responseBody.Record.TerminalLocations);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LoadLocationTabItems();
                    }));
                }
            });
        }

        /// <summary>
        /// Builds one tab per location in the order of terminals. Tag holds the location Id, which
        /// tabDynamic_Selected reads back as an int, and each tab gets a new FloorPlanView for that
        /// Id.
        /// </summary>
        public void LoadLocationTabItems()
        {
            TabItems = new ObservableCollection<TabItem>();
            var clubId = ApplicationData.Instance.SelectedCourse.ID;
            foreach (TerminalLocation category in terminals)
            {
                TabItem tab = new TabItem();
                tab.Header = category.Title;
                tab.Tag = category.Id;
                tab.HeaderTemplate = tabDynamic.FindResource("TabHeader") as DataTemplate;
                tab.Content = new FloorPlanView(category.Id);
                TabItems.Add(tab);
            }
            tabDynamic.ItemsSource = TabItems;
            // Preselects the tab of the stored location. For example, with location Ids [4, 7, 9]
            // and a stored Id of 7, FirstOrDefault finds the second item and IndexOf returns 1. If
            // no Id matches, IndexOf(null) returns -1 and no tab is selected.
            if (ApplicationData.Instance.TerminalLocationId > 0)
            {
                var selected = Terminals.Where(x => x.Id == ApplicationData.Instance.TerminalLocationId).FirstOrDefault();
                var index = Terminals.IndexOf(selected);
                tabDynamic.SelectedIndex = index;
            }
            else
            {
                // A stored location Id of zero or less selects the first tab.
                tabDynamic.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fetches the link records and the club's locations for the given location. All UI updates
        /// run on the dispatcher. A Status of 1 counts as success. The try block covers only the
        /// request call; the callback runs later, outside it.
        /// </summary>
        private void LoadListData(int terminalLocationId)
        {
            try
            {
                IsBusy = true;
                var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                POSDataAccess.GetAdditionalTerminalLocationsList(terminalLocationId, clubId, xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            var _responseBody = JsonConvert.DeserializeObject<AdditionalListResoponseBody>(xx.Content);
                            if (_responseBody.Status == 1)
                            {
                                if (_responseBody.Record.AdditionalTerminalLocations != null)
                                {
                                    AdditionalTerminalLocations = _responseBody.Record.AdditionalTerminalLocations;
                                }
                                if (_responseBody.Record.TerminalLocations != null)
                                {
                                    TerminalLocations = new ObservableCollection<TerminalLocationsWithAdditionalData>();
                                    // Drops the tab's own location so it cannot be linked to
                                    // itself. For example, on tab Id 7 with locations [4, 7, 9],
                                    // only 4 and 9 are listed.
                                    Telerik.Windows.Controls.CollectionExtensions.AddRange(TerminalLocations, _responseBody.Record.TerminalLocations.Where(tl => tl.Id != terminalLocationId));
                                    if (AdditionalTerminalLocations != null)
                                    {
                                        // A location is checked when its Id appears as
                                        // AdditionalTerminalLocationId in any link record. For
                                        // example, a single link to 9 checks 9 and leaves 4
                                        // unchecked.
                                        var selectedIds = AdditionalTerminalLocations.Select(s => s.AdditionalTerminalLocationId).ToList();
                                        foreach (var terminal in TerminalLocations)
                                        {
                                            if (selectedIds.Contains(terminal.Id))
                                            {
                                                terminal.IsAdditionalTerminalSelected = true;
                                            }
                                        }
                                    }
                                    // ItemsSource is set again because TerminalLocations is a new
                                    // collection and its setter raises no change notification.
                                    TerminalLocationsList.ItemsSource = TerminalLocations;
                                }
                            }
                        }));
                    }
                });
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Casts the row's DataContext to TerminalLocation. Checking the box adds a link to the
        /// current tab's location, and unchecking it removes that link.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var selectedTerminal = (TerminalLocation)((CheckBox)sender).DataContext;
            if (((CheckBox)sender).IsChecked == true)
            {
                AddTerminalLocation(selectedTerminal);
            }
            else
            {
                SoftDeleteTerminalLocation(selectedTerminal);
            }
        }

        /// <summary>
        /// Rejects a location whose Id or ClubId is not positive. Otherwise it sends a link with
        /// the current tab as owner and the clicked location as the additional one, then reloads
        /// the list so the checkboxes and the cached link records match the server.
        /// </summary>
        private void AddTerminalLocation(TerminalLocation selectedTerminal)
        {
            if (selectedTerminal.Id <= 0)
            {
                AlertManager.ShowAlert("Id is mandatory");
                return;
            }
            if (selectedTerminal.ClubId <= 0)
            {
                AlertManager.ShowAlert("Club id is mandatory");
                return;
            }
            AdditionalTerminalLocation selectedData = new AdditionalTerminalLocation()
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                TerminalLocationId = SelectedTerminalId,
                AdditionalTerminalLocationId = selectedTerminal.Id,
            };
            // A non-OK status or an empty body gives no message and no reload, so the checkbox
            // keeps its clicked state.
            POSDataAccess.AddAdditionalTerminalLocation(selectedData, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrEmpty(xx.Content))
                {
                    var _responseBody = JsonConvert.DeserializeObject<AdditionalListResoponseBody>(xx.Content);
                    if (_responseBody.Status == 1)
                    {
                        LoadListData(SelectedTerminalId);
                    }
                    else
                    {
                        MessageBox.Show(_responseBody.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Finds the cached link record for the current tab and the clicked location, and sends
        /// that record's own Id, not the location Id, for deletion. If no record is found, nothing
        /// is sent and the checkbox stays unchecked.
        /// </summary>
        private void SoftDeleteTerminalLocation(TerminalLocation selectedTerminal)
        {
            var valuetobeDeleted = AdditionalTerminalLocations == null ? null : AdditionalTerminalLocations.Where(a => a.TerminalLocationId == SelectedTerminalId && a.AdditionalTerminalLocationId == selectedTerminal.Id).FirstOrDefault();
            if (valuetobeDeleted == null)
            {
                return;
            }
            POSDataAccess.DeleteAdditionalTerminalLocation(valuetobeDeleted.Id, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrEmpty(xx.Content))
                {
                    var _responseBody = JsonConvert.DeserializeObject<AdditionalListResoponseBody>(xx.Content);
                    if (_responseBody.Status == 1)
                    {
                        LoadListData(SelectedTerminalId);
                    }
                    else
                    {
                        MessageBox.Show(_responseBody.Message);
                    }
                }
            });
        }

        /// <summary>
        /// The tab's Tag holds the location Id. SelectedTerminalId must be set before the reload,
        /// because later checkbox clicks use it for add and delete.
        /// </summary>
        private void tabDynamic_Selected(object sender, SelectionChangedEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            if (tabControl != null)
            {
                var tabSender = tabControl.SelectedItem as TabItem;
                if (tabSender != null)
                {
                    SelectedTerminalId = (int)tabSender.Tag;
                    LoadListData(SelectedTerminalId);
                }
            }
        }
    }
}

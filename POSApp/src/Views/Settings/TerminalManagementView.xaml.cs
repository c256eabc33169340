/*
 * Manages a club's terminal locations as dynamic tabs. On load, PopulateTerminals fetches the
 * selected club's locations, stores them in Terminals, and posts LoadLocationTabItems to the UI
 * dispatcher. That method rebuilds viewModel.TabItems with one tab per location. Each tab's Tag
 * holds the location id and its content is a TerminalManagementLocationsView. Add, edit and delete
 * each call POSDataAccess with a callback; on an OK status the callback queues the UI change on
 * the dispatcher. The Terminals collection is shared with the view model and the delete popup's
 * combo box, and tab selection writes the selected tab's location id to viewModel.LocationId.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TerminalManagementView.xaml
    /// </summary>
    [Export]
    public partial class TerminalManagementView : UserControl
    {
        private List<TabItem> _tabItems;
        private TabItem _tabAdd;
        private TerminalManagementViewModel vm;

        /// <summary>
        /// Replaced with a new collection on every successful fetch, so anything holding the old
        /// instance stops seeing changes until it is reassigned.
        /// </summary>
        public ObservableCollection<TerminalLocation> Terminals { get; set; }

        /// <summary>
        /// Runs ViewLoaded, which fetches locations again just as UserControl_Loaded does.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        bool _IsBusy;
        /// <summary>
        /// Set false before each fetch and true once an OK response arrives; it raises no change
        /// notification.
        /// </summary>
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value; }
        }

        /// <summary>
        /// Any exception from InitializeComponent or the command setup is shown in a message box
        /// instead of being thrown to the caller.
        /// </summary>
        public TerminalManagementView()
        {
            try
            {
                this.InitializeComponent();

                this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
            }
            
        }

        private void ViewLoaded()
        {
            PopulateTerminals();
        }

        /// <summary>
        /// Stored as DataContext, so every handler below that uses viewModel needs the import to
        /// have happened first.
        /// </summary>
        [Import]
        public TerminalManagementViewModel viewModel
        {
            set
            {
                DataContext = value;
            }
            get
            {
                return DataContext as TerminalManagementViewModel;
            }
        }

        /// <summary>
        /// Non-OK responses are ignored, leaving the existing tabs and Terminals unchanged.
        /// </summary>
        private void PopulateTerminals()
        {
            IsBusy = false;
            POSDataAccess.GetLocationsByClub(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    IsBusy = true;
                    var response = JsonConvert.DeserializeObject<TerminalResponseBody>(xx.Content);
                    Terminals = new ObservableCollection<TerminalLocation>(response.Record.TerminalLocations);

                    // Tab creation builds UI elements, so it is queued on the dispatcher instead
                    // of running inside the data-access callback.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => LoadLocationTabItems()));

                }
            });
        }

        /// <summary>
        /// Creates a new TabItems collection, so previous tabs are dropped rather than merged;
        /// Terminals must already be set, or the loop throws.
        /// </summary>
        public void LoadLocationTabItems()
        {
            viewModel.TabItems = new ObservableCollection<TabItem>();
            // The selected course's club ID is what gets passed on to each location view as its
            // club id.
            var ClubId = (int)ApplicationData.Instance.SelectedCourse.Club.ClubId;
            foreach (var item in Terminals)
            {
                var tab = new TabItem();
                tab.Header = item.Title;
                tab.Tag = item.Id;
                // The header template is looked up from tabDynamic's resources, which also
                // searches its ancestors and the application resources.
                tab.HeaderTemplate = tabDynamic.FindResource("TabHeader") as DataTemplate;
                tab.Content = new TerminalManagementLocationsView(item.Terminals,ClubId, item.Id, item.Title);
                viewModel.TabItems.Add(tab);
            }
            // Runs after the tabs are built, so the view model's list and tabs come from the same
            // Terminals instance.
            viewModel.Terminals = Terminals;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PopUpAddLocation.IsOpen = true;
        }

        /// <summary>
        /// Blank or whitespace-only names send no request. The anonymous payload reads
        /// txtLocation.Text at call time, so clearing the box afterwards does not affect what is
        /// sent.
        /// </summary>
        private void btnAddLocation_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtLocation.Text.Trim()))
            {
                POSDataAccess.AddTerminalLocation(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, name = txtLocation.Text }, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<AddLocationResponseBody>(xx.Content);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // A Status other than 1, or no record, is a server-side refusal; its
                            // message is shown and the popup stays open.
                            if (response.Status != 1 || response.Record == null)
                            {
                                MessageBox.Show(response.Message);
                                return;
                            }
                            Terminals.Add(response.Record);
                            var tab = new TabItem();
                            tab.Header = response.Record.Title;
                            tab.Tag = response.Record.Id;
                            tab.HeaderTemplate = Application.Current.FindResource("TabHeader") as DataTemplate;
                            // A new location has no terminals yet, so its tab starts with an empty
                            // list.
                            tab.Content = new TerminalManagementLocationsView(new List<Terminal>(), response.Record.ClubId, response.Record.Id, response.Record.Title);
                            viewModel.TabItems.Add(tab);
                            PopUpAddLocation.IsOpen = false;
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            txtLocation.Text = null;
        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            PopUpAddLocation.IsOpen = false;
        }

        private void btnDeleteLocation_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Do you want to delete ?", "Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // A row's Delete carries its location as DataContext; the delete popup's button
                // takes the location chosen in its list.
                var terminalLocation = (sender as FrameworkElement).DataContext as TerminalLocation ?? CmbLocations.SelectedItem as TerminalLocation;
                // Throws if neither the sender's DataContext nor the combo selection is a
                // TerminalLocation.
                var id = terminalLocation.Id;

                POSDataAccess.DeleteTerminalLocation(id, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<AddLocationResponseBody>(xx.Content);

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Tags are boxed ints, so each is converted before comparing. If no
                            // tab matches, Remove(null) removes nothing, and the full refetch
                            // below rebuilds the tabs anyway.
                            var tab = viewModel.TabItems.Where(p => Convert.ToInt32(p.Tag) == id).FirstOrDefault();
                            viewModel.TabItems.Remove(tab);
                            PopulateTerminals();
                            PopUpDeleteLocation.IsOpen = false;
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PopulateTerminals();
        }

        /// <summary>
        /// Rebinds on each open because PopulateTerminals may have replaced the collection since
        /// the last time.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            CmbLocations.ItemsSource = Terminals;
            PopUpDeleteLocation.IsOpen = true;
        }

        private void btnDeletePopUpClose_Click(object sender, RoutedEventArgs e)
        {
            PopUpDeleteLocation.IsOpen = false;
        }

        /// <summary>
        /// Sends the title and tips flag currently held on the row's location object. On success it
        /// rebuilds the tabs from the local Terminals without fetching again.
        /// </summary>
        private void btnEditLocationBtn_Click(object sender, RoutedEventArgs e)
        {
            var terminalLocation = (sender as FrameworkElement).DataContext as TerminalLocation;
            POSDataAccess.EditLocation(new { id = terminalLocation.Id, name = terminalLocation.Title, isTipsApplicableOnOrder = terminalLocation.IsTipsApplicableOnOrder },
            xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<AddLocationResponseBody>(xx.Content);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LoadLocationTabItems();
                    }));
                    // Queued after the rebuild at the same priority, so the alert appears once the
                    // tabs have been recreated.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Telerik.Windows.Controls.RadWindow.Alert("Location edited successfully");
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        private void TabDynamic_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var control = (sender as TabControl);
            // Reads Tag by reflection from whatever the selected item is. With no selection, tag
            // is null and Convert.ToInt32(null) gives 0, so LocationId becomes 0.
            var tag = control?.SelectedItem?.GetType()?.GetProperty("Tag")?.GetValue(control?.SelectedItem, null);
            viewModel.LocationId = Convert.ToInt32(tag);
        }
    }
}

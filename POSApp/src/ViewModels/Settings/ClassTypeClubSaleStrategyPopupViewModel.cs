/*
 * Each change goes to the server one row at a time, and the grid is then rebuilt from a fresh
 * fetch rather than patched in place. Rows carry IsReadOnlyModeRow. Loaded rows are read-only,
 * while added or edited rows stay editable until a save or cancel triggers the reload. The club id
 * comes from the selected course in ApplicationData. Every server callback clears IsBusy, sends a
 * 401 to logout and drops any other non-OK status without a message.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Lists the sale strategies of one class type and adds, edits, saves and deletes them row
    /// by row through the class type club sale strategy calls.
    /// </summary>
    public class ClassTypeClubSaleStrategyPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// The class type whose strategies are listed; its ID filters the fetch and is stamped on
        /// rows created by OnAdd.
        /// </summary>
        private readonly ClassType classType;

        public ICommand AddCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        public ObservableCollection<ClassTypeClubSaleStrategy> SaleStrategies
        {
            get { return GetPropertyValue<ObservableCollection<ClassTypeClubSaleStrategy>>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        public ClassTypeClubSaleStrategyPopupViewModel(ClassType classType)
        {
            this.classType = classType;
            SaleStrategies = new ObservableCollection<ClassTypeClubSaleStrategy>();
            AddCommand = new DelegateCommand(OnAdd);
            EditCommand = new DelegateCommand<ClassTypeClubSaleStrategy>(OnEdit);
            SaveCommand = new DelegateCommand<ClassTypeClubSaleStrategy>(OnSave);
            CancelCommand = new DelegateCommand<ClassTypeClubSaleStrategy>(OnCancel);
            DeleteCommand = new DelegateCommand<ClassTypeClubSaleStrategy>(OnDelete);
            LoadSaleStrategies();
        }

        /// <summary>
        /// Fetches the strategies for this class type and the current club, then builds the list on
        /// the UI thread. A null Record leaves the grid empty, while a failed call keeps the rows
        /// already shown.
        /// </summary>
        private void LoadSaleStrategies()
        {
            IsBusy = true;
            POSDataAccess.GetClassTypeClubSaleStrategy(classType?.ID, ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<ClassTypeClubSaleStrategyListResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Replacing the collection discards every row currently shown, including
                    // unsaved added or edited rows, which is how OnCancel and a successful save
                    // reset the grid.
                    SaleStrategies = new ObservableCollection<ClassTypeClubSaleStrategy>();
                    if (response.Record == null)
                    {
                        return;
                    }
                    foreach (var item in response.Record)
                    {
                        item.IsReadOnlyModeRow = true;
                        SaleStrategies.Add(item);
                    }
                }));
            });
        }

        /// <summary>
        /// Puts the new editable row at index 0 so it shows at the top. Its ID stays at the default
        /// 0, which OnCancel uses to tell it apart from stored rows.
        /// </summary>
        private void OnAdd()
        {
            SaleStrategies.Insert(0, new ClassTypeClubSaleStrategy { ClassTypeID = classType.ID, ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId, IsReadOnlyModeRow = false });
        }

        /// <summary>
        /// Keeps a snapshot made by serialising the row to JSON and reading it back, so the
        /// snapshot holds the values from before editing, then unlocks the row.
        /// </summary>
        private void OnEdit(ClassTypeClubSaleStrategy item)
        {
            item.CloneClassTypeClubSaleStrategy = JsonConvert.DeserializeObject<ClassTypeClubSaleStrategy>(JsonConvert.SerializeObject(item));
            item.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// An unsaved row (ID 0) is simply dropped from the list. For a stored row, reloading the
        /// whole list restores the server values of every row.
        /// </summary>
        private void OnCancel(ClassTypeClubSaleStrategy item)
        {
            if (item.ID == 0)
            {
                SaleStrategies.Remove(item);
                return;
            }
            LoadSaleStrategies();
        }

        /// <summary>
        /// Rejects a blank or whitespace-only title before any call; otherwise new rows and edited
        /// rows go through the same update call.
        /// </summary>
        private void OnSave(ClassTypeClubSaleStrategy item)
        {
            if (string.IsNullOrWhiteSpace(item.Title))
            {
                AlertManager.ShowAlert("Please enter title", null, 2000);
                return;
            }
            IsBusy = true;
            POSDataAccess.UpdateClassTypeClubSaleStrategy(item, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<ClassTypeClubSaleStrategyResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The server message is shown either way. Only Status 1 reloads, so on any
                    // other status the row stays editable with the entered values.
                    AlertManager.ShowAlert(response.Message, null, 2000);
                    if (response.Status == 1)
                    {
                        LoadSaleStrategies();
                    }
                }));
            });
        }

        private void OnDelete(ClassTypeClubSaleStrategy item)
        {
            // Nothing is sent unless the user answers Yes.
            if (MessageBox.Show("Are you sure you want to delete this record?", "Delete", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }
            IsBusy = true;
            POSDataAccess.DeleteClassTypeClubSaleStrategy(item.ID, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // Only an OK response reloads the list; other failures leave the row in place
                // without a message.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    LoadSaleStrategies();
                }
            });
        }
    }
}

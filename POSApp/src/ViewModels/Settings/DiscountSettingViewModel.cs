/*
 * Backs a settings screen that lists a club's discounts and lets the user search, add, edit and
 * delete them, or open dialogs for a discount's department rules and schedule. Loading and
 * searching each call a POSDataAccess method with a callback that checks the HTTP status, then
 * deserializes the reply on the UI dispatcher into a new Discnt collection and calls the two
 * per-item enable methods on each entry. A full load also replaces the shared
 * ApplicationData.Instance.CustomDiscount list. Adding and editing open AddDiscountPopupView and
 * subscribe to its AfterAddDiscount event, which closes the popup and reloads. Deleting asks for
 * confirmation, calls the delete request, then reloads, prunes the shared list and publishes
 * UpdateDiscountEvent.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.DialogWindows.Settings;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// MEF exports the class under its own type; the [Import] properties are set by the container
    /// after the constructor runs, so they must not be used inside the constructor.
    /// </summary>
    [Export(typeof(DiscountSettingViewModel))]
    public class DiscountSettingViewModel : ViewModelBase
    {
        #region Public Properties 

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddDiscountCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand ClearSearchCommand { get; set; }
        public ICommand ViewEditCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand DepartmentRuleCommand { get; set; }
        public ICommand DiscountScheduleCommand { get; set; }
        

        private bool isBusy;
        /// <summary>
        /// Raises change notification so a bound view can react; it is set at the start of each
        /// request and cleared in the response callbacks.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }
            set
            {
                this.isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public AppSettingsInfo Settings { get; set; }

        private string searchText = "";

        public string SearchText
        {
            get { return this.searchText; }
            set { this.searchText = value; RaisePropertyChanged("SearchText"); }
        }

        private bool isSaveEnabled;
        public bool IsSaveEnabled
        {
            get
            {
                return this.isSaveEnabled;
            }
            set
            {
                this.isSaveEnabled = value;
                RaisePropertyChanged("IsSaveEnabled");
            }
        }

        private ObservableCollection<Discount> discnt;
        /// <summary>
        /// Load and search assign a brand-new collection rather than editing this one, so this
        /// setter's notification is what makes the bound list refresh.
        /// </summary>
        public ObservableCollection<Discount> Discnt
        {
            get
            { return this.discnt; }
            set
            {
                this.discnt = value;
                RaisePropertyChanged("Discnt");
            }
        }

        private int currentPage;

        private int customerTotalPages;
        public int CustomerTotalPages
        {
            get
            {
                return this.customerTotalPages;
            }
            set
            {
                this.customerTotalPages = value;
                RaisePropertyChanged("CustomerTotalPages");
            }
        }


        private Discount discount;
        public Discount Discount
        {
            get
            { return this.discount; }
            private set
            {
                this.discount = value;
            }
        }

        /// <summary>
        /// Holds the popup most recently opened by add or edit, so that ViewModel_AfterAddDiscount
        /// can close it; each new add or edit overwrites it.
        /// </summary>
        public AddDiscountPopupView objAddDiscountPopupView;


        #endregion
        #region constructor
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Parameterless commands serve toolbar-style actions; the DelegateCommand&lt;object&gt;
        /// ones receive the bound row item as their command parameter.
        /// </summary>
        public DiscountSettingViewModel()
        {
            #region Initialize Commands

            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.AddDiscountCommand = new DelegateCommand(this.OnAddDiscount);
            this.SearchCommand = new DelegateCommand(this.OnSearch);
            this.ClearSearchCommand = new DelegateCommand(this.OnClearSearch);
            this.ViewEditCommand = new DelegateCommand<object>(this.OnViewEdit);
            this.DeleteCommand = new DelegateCommand<object>(this.OnDelete);
            this.DepartmentRuleCommand = new DelegateCommand<object>(this.OnDepartmentRule);
            this.DiscountScheduleCommand = new DelegateCommand<object>(this.OnDiscountSchedule);



            #endregion
        }
        #endregion
        #region Private Actions

        /// <summary>
        /// Turns on IsSaveEnabled and then fetches the discount list when the view is loaded.
        /// </summary>
        public void OnViewLoaded()
        {
            IsSaveEnabled = true;


            LoadDiscounts();

        }
        /// <summary>
        /// Starts the discount request for the club from DataAccess.GetClub() and returns at once;
        /// the list, the shared cache and IsBusy are updated later in the callback.
        /// </summary>
        public void LoadDiscounts()
        {
            this.IsBusy = true;

            var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;

            POSDataAccess.GetDiscounts(DataAccess.GetClub().ClubId, xx =>
            {
                // An Unauthorized reply triggers logout and returns before any list work.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The callback is not assumed to run on the UI thread, so the bound collection
                    // and shared cache are changed only inside the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var fd = JsonConvert.DeserializeObject<Data.DataModels.Settings.DiscountResponseBody>(xx.Content);
                        // A reply whose Record is null leaves the current list as it was; IsBusy
                        // is still cleared below.
                        if (fd.Record != null)
                        {
                            this.Discnt = new ObservableCollection<Discount>(fd.Record.DiscountRecord);
                            foreach (var d in discnt)
                            {
                                // Both enable methods are called on every item of the new list;
                                // OnSearch does the same, so searched and loaded rows are prepared
                                // alike.
                                d.EnbaleDiscountRule();
                                d.EnbaleViewEdit();

                            }
                            if (ApplicationData.Instance.CustomDiscount != null)
                            {
                                if (ApplicationData.Instance.CustomDiscount.Count > 0)
                                {
                                    ApplicationData.Instance.CustomDiscount = null;

                                }
                            }
                            // ToList gives the shared cache its own List instance, so removals
                            // made later in OnDelete change the cache but not the bound Discnt
                            // collection.
                            ApplicationData.Instance.CustomDiscount = Discnt.ToList();

                            this.IsBusy = false;
                        }

                        this.IsBusy = false;
                        return;
                    }));
                }
                else
                {
                    // This runs on the callback's thread, not through the dispatcher, and the busy
                    // flag is cleared on this path.
                    this.IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Any exception while building or showing the popup is reported through
        /// HandleExceptionErrorMessage instead of escaping the command.
        /// </summary>
        private void OnAddDiscount()
        {
            try
            {
                objAddDiscountPopupView = new AddDiscountPopupView(this.EventAggregator);
                objAddDiscountPopupView.Owner = Application.Current.MainWindow;
                // Subscribes before ShowDialog, because ShowDialog blocks until the popup closes
                // and the event must be able to fire while the popup is still open.
                objAddDiscountPopupView.viewModel.AfterAddDiscount += ViewModel_AfterAddDiscount;
                objAddDiscountPopupView.ShowDialog();
            }
            catch (System.Exception e)
            {
                HandleExceptionErrorMessage(true, e);
            }
        }

        /// <summary>
        /// Closing the popup ends the blocking ShowDialog in OnAddDiscount or OnViewEdit, and the
        /// reload then shows the added or edited discount.
        /// </summary>
        private void ViewModel_AfterAddDiscount(object sender, EventArgs e)
        {
            if ((this.objAddDiscountPopupView != null))
            {
                this.objAddDiscountPopupView.Close();
                LoadDiscounts();
            }
        }
        /// <summary>
        /// Sends an anonymous object holding the selected course's club id and the current
        /// SearchText. Matches replace Discnt, but unlike LoadDiscounts this does not touch
        /// ApplicationData.Instance.CustomDiscount, so the shared cache keeps the last full list.
        /// </summary>
        public void OnSearch()
        {
            this.IsBusy = true;
            var SearchItem = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchText = this.SearchText
            };

            long clubId = DataAccess.GetClub().ClubId;

            POSDataAccess.GetDiscountsByName(SearchItem, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var fd = JsonConvert.DeserializeObject<Data.DataModels.Settings.DiscountResponseBody>(xx.Content);
                        if (fd.Record != null)
                        {
                            this.Discnt = new ObservableCollection<Discount>(fd.Record.DiscountRecord);
                            foreach (var d in discnt)
                            {
                                d.EnbaleDiscountRule();
                                d.EnbaleViewEdit();

                            }

                            this.IsBusy = false;
                        }

                        this.IsBusy = false;
                        return;
                    }));
                }
                else
                {
                    this.IsBusy = false;
                    HandleUnprocessableResponseErrorMessage(true);
                }
            });
        }

        /// <summary>
        /// Empties the search box and reloads the full list; any exception thrown while starting
        /// the load is shown in a message box.
        /// </summary>
        public void OnClearSearch()
        {
            try
            {
                IsBusy = true;

                SearchText = string.Empty;
                LoadDiscounts();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Round-trips the row object through JSON so that any object with matching property names
        /// can be read into a fresh Discount. Each field is copied only when its key is present, so
        /// a missing key keeps the Discount default. For example, {"Id":5,"Title":"Staff"} gives Id
        /// 5, Title "Staff" and defaults for the rest.
        /// </summary>
        public void OnViewEdit(object obj)
        {
            try
            {
                #region Initialization
                var jsonString = JsonConvert.SerializeObject(obj);
                var jobject = JObject.Parse(jsonString);
                Discount discountItem = new Discount();
                if (jobject.SelectToken("Id") != null)
                {
                    discountItem.Id = (int)jobject.SelectToken("Id");
                }
                if (jobject.SelectToken("ClubId") != null)
                {
                    discountItem.ClubId = (int)jobject.SelectToken("ClubId");
                }
                if (jobject.SelectToken("Title") != null)
                {
                    discountItem.Title = (string)jobject.SelectToken("Title");
                }
                if (jobject.SelectToken("ValueType") != null)
                {
                    discountItem.ValueType = (string)jobject.SelectToken("ValueType");
                }
                if (jobject.SelectToken("ValuePercentage") != null)
                {
                    // The nullable decimal casts turn a JSON null into null rather than throwing.
                    discountItem.ValuePercentage = (decimal?)jobject.SelectToken("ValuePercentage");
                }
                if (jobject.SelectToken("ValueAmount") != null)
                {
                    discountItem.ValueAmount = (decimal?)jobject.SelectToken("ValueAmount");
                }
                if (jobject.SelectToken("CreatedAt") != null)
                {
                    discountItem.CreatedAt = (DateTime)jobject.SelectToken("CreatedAt");
                }
                if (jobject.SelectToken("UpdatedAt") != null)
                {
                    discountItem.UpdatedAt = (DateTime)jobject.SelectToken("UpdatedAt");


                }
                #endregion 

                #region View Edit
                // The popup gets the new Discount object and not the row item, so edits made in
                // the dialog reach the list only through the reload after AfterAddDiscount.
                objAddDiscountPopupView = new AddDiscountPopupView(discountItem, this.EventAggregator);
                objAddDiscountPopupView.Owner = Application.Current.MainWindow;
                objAddDiscountPopupView.viewModel.AfterAddDiscount += ViewModel_AfterAddDiscount;
                objAddDiscountPopupView.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            #endregion 
        }

        public void OnDelete(object obj)
        {

            // No is the default button, and only an explicit Yes goes on to the delete request.
            var deleteResult = MessageBox.Show("Are you sure you want to delete Discount?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);



            if (deleteResult == MessageBoxResult.Yes)
            {
                var jsonString = JsonConvert.SerializeObject(obj);
                var jobject = JObject.Parse(jsonString);

                // The row's Id is read as a long; it is used both for the request and to match the
                // entry in the shared cache.
                var Id = (long)jobject.SelectToken("Id");


                this.IsBusy = true;

                POSDataAccess.DeleteDiscount(Id, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        this.IsBusy = false;
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // On OK, the Status and Message fields are read from the response body
                        // before switching to the dispatcher, and the message is shown as an
                        // alert.
                        var res = JObject.Parse(xx.Content);
                        var Status = Int64.Parse(((JValue)res.SelectToken("Status")).ToString());
                        string message = ((JValue)res.SelectToken("Message")).ToString();

                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(message, null, 2000);

                            this.IsBusy = false;
                            // LoadDiscounts only starts a new request here, so the cache removal
                            // below acts on the current shared list right away, before that
                            // reload's own callback replaces the cache.
                            LoadDiscounts();

                            if (ApplicationData.Instance.CustomDiscount != null)
                            {
                                // Matches the cached entry by Id and removes at most one item;
                                // nothing happens if no entry matches.
                                var tt = ApplicationData.Instance.CustomDiscount.Where(x => x.Id == Id).FirstOrDefault();
                                if (tt != null)
                                {
                                    ApplicationData.Instance.CustomDiscount.Remove(tt);
                                }

                            }
                            this.EventAggregator?.GetEvent<POSApp.Events.UpdateDiscountEvent>();
                            // Publishes UpdateDiscountEvent with a null payload, so subscribers
                            // elsewhere get a signal to refresh rather than the deleted item.
                            this.EventAggregator?.GetEvent<POSApp.Events.UpdateDiscountEvent>().Publish(null);
                        }));
                    }
                    else
                    {
                        // Any status other than OK or Unauthorized shows a generic message, and
                        // the busy flag is cleared.
                        this.IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
        }

        /// <summary>
        /// Opens the department-rule dialog modally with the row object passed unchanged; no reload
        /// follows when it closes.
        /// </summary>
        private void OnDepartmentRule(object obj)
        {
            var window = new DiscountDepartmentRulePopupView(obj)
            {
                Owner = Application.Current.MainWindow
            };
            window.ShowDialog();

        }

        /// <summary>
        /// Opens the schedule dialog modally with the row object passed unchanged; as with
        /// department rules, the list is not reloaded afterwards.
        /// </summary>
        private void OnDiscountSchedule(object obj)
        {
            var window = new DiscountScheduleView(obj)
            {
                Owner = Application.Current.MainWindow
            };
            window.ShowDialog();

        }
        #endregion
    }
}

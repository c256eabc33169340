/*
 * Loads a club's promo codes from the server page by page into the paged grid's DataSource, and
 * runs the add, edit and delete flows for single codes. ExecuteDataLoad sends the club id, page
 * and page size; on an OK response it deserializes the records on the UI dispatcher, appends them
 * and updates the paging totals. Add and edit open a modal AddPromoCodesView and listen for its
 * view model's After_Add or After_Update event, which reloads the first page. Delete asks for
 * confirmation, calls the server and reloads the first page when the call succeeds.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels.Report;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported under its own concrete type, so MEF imports must ask for this class rather than the
    /// base class.
    /// </summary>
    [Export(typeof(PromoCodesManagementSettingViewModel))]
    public class PromoCodesManagementSettingViewModel : DataGridViewModelBase
    {
        /// <summary>
        /// Holds the most recently opened dialog and is replaced on each add or edit.
        /// </summary>
        private AddPromoCodesView addpromocodesview;
        /// <summary>
        /// Kept apart from the base DataSource that ExecuteDataLoad fills; OnDeleteCommand removes
        /// deleted items from this collection.
        /// </summary>
        private ObservableCollection<object> promoCodesManagement = new ObservableCollection<object>();
        public ICommand AddPromoCodesCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        public ObservableCollection<object> PromoCodesManagement
        {
            get
            {
                return promoCodesManagement;
            }
            set
            {
                // Change notification is raised only when a different collection instance is
                // assigned.
                if (promoCodesManagement != value)
                {
                    promoCodesManagement = value;
                    RaisePropertyChanged(nameof(PromoCodesManagement));
                }
            }
        }

        [ImportingConstructor]
        public PromoCodesManagementSettingViewModel()
        {
            // Sets the base grid to paged mode; the load request below sends pageToLoad and
            // PageSize.
            this.isPaged = true;
            // The add command ignores its argument, and ViewEditCommand goes to the override of
            // the base OnViewEdit.
            this.AddPromoCodesCommand = new DelegateCommand<PromoCodesResponseModel>(OnAddPromoCodes);
            this.ViewEditCommand = new DelegateCommand<PromoCodesResponseModel>(OnViewEdit);
            this.DeleteCommand = new DelegateCommand<PromoCodesResponseModel>(OnDeleteCommand);
        }

        public override void ExecuteDataLoad()
        {
            // This is built outside the try block, so a missing SelectedCourse or Club throws out
            // of ExecuteDataLoad.
            var request = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                page = pageToLoad,
                pageSize = PageSize
            };
            try
            {
                // Every response branch except Unauthorized collapses the spinner again.
                SpinnerVisibility = Visibility.Visible;

                // When this request is aborted, the callback sees ResponseStatus.Aborted and takes
                // the cancellation branch below.
                CurrentDataLoadRequestHandle = POSDataAccess.GetPromoCodesList(request, response =>
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Queued to the UI thread because DataSource and the paging properties are
                        // bound to the view.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            try
                            {
                                var records = JsonConvert.DeserializeObject<PromoCodesResponse>(response.Content);
                                // Example: if Status is false and Message is set, that message is
                                // shown; if the body deserializes to null, the alert reads "No
                                // data available."
                                if (records != null && records.Status && records.Record.promoCodes != null)
                                {
                                    if (DataSource == null)
                                    {
                                        DataSource = new ObservableCollection<object>();
                                    }
                                    // Distinct uses the model's own equality. Items are appended
                                    // to whatever DataSource already holds, because this method
                                    // never clears it.
                                    foreach (var report in records.Record.promoCodes.Distinct())
                                    {
                                        DataSource.Add(report);
                                    }

                                    CurrentPage = records.Page;
                                    TotalPages = records.TotalPages;
                                }
                                else
                                {
                                    AlertManager.ShowAlert(records?.Message ?? "No data available.", null, 2000);
                                }
                                // Runs after both the data path and the alert path, so the view is
                                // shown either way.
                                ShowViewComponents();
                            }
                            catch (Exception ex)
                            {
                                AlertManager.ShowAlert("Failed to process response. " + ex.Message, null, 2000);
                            }
                            finally
                            {
                                // Runs even when deserialization throws, so the spinner is always
                                // hidden on the OK path.
                                SpinnerVisibility = Visibility.Collapsed;
                            }
                        }));
                    }
                    else if (response.ResponseStatus == RestSharp.ResponseStatus.Aborted)
                    {
                        // Handle cancellation
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            ShowViewComponents();                             
                            SpinnerVisibility = Visibility.Collapsed;
                        }));
                    }
                    else   
                    {
                        // Covers other statuses, such as 500 or a failed connection, and runs
                        // straight on the callback thread with no dispatch.
                        SpinnerVisibility = Visibility.Collapsed;
                        MessageBox.Show("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                // Catches only exceptions thrown while the request is being started. Exceptions
                // raised later inside the callback are not caught here.
                MessageBox.Show(ex.Message, "Club Caddie", MessageBoxButton.OK, MessageBoxImage.Error);
            }
           
        }

        private void OnAddPromoCodes(PromoCodesResponseModel obj)
        {
            bool isEditMode = false;
            // A new blank model replaces the argument, so the dialog's bindings start with empty
            // strings instead of nulls.
            obj = new PromoCodesResponseModel();
            obj.Code = string.Empty;
            obj.Highlight = string.Empty;
            obj.Description = string.Empty;
            addpromocodesview = new AddPromoCodesView(obj, isEditMode, this.EventAggregator);
            addpromocodesview.AddPromoCodeView.Text = "ADD PROMO CODES";
            addpromocodesview.Owner = Application.Current.MainWindow;
            addpromocodesview.ViewModel.After_Add += After_Add;
            addpromocodesview.ShowDialog();
        }
        public override void OnViewEdit(object obj)
        {
            bool isEditMode = true;
            // Any argument that is not a PromoCodesResponseModel reaches the dialog as null.
            PromoCodesResponseModel pcs = obj as PromoCodesResponseModel;
            addpromocodesview = new AddPromoCodesView(pcs, isEditMode, this.EventAggregator);
            addpromocodesview.AddPromoCodeView.Text = "EDIT PROMO CODES";
            addpromocodesview.Owner = Application.Current.MainWindow;
            addpromocodesview.ViewModel.After_Update += After_Update;
            addpromocodesview.ShowDialog();
        }

        void After_Add(object sender, EventArgs e)
        {
            this.LoadFirstPageWithCurrentParams();
        }
        void After_Update(object sender, EventArgs e)
        {
            this.LoadFirstPageWithCurrentParams();
        }

        private void OnDeleteCommand(PromoCodesResponseModel obj)
        {
            if (obj == null)
            {
                return;
            }

            // The prompt names both Code and Highlight, so the user can tell apart codes that
            // share a code string.
            var result = MessageBox.Show($"Are you sure you want to delete {obj.Code} {obj.Highlight}?",
                "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Warning);

            if (result == MessageBoxResult.Yes)
            {
                POSDataAccess.DeletePromoCodes(obj.ID, response =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Invoke waits for the removal to finish on the UI thread, and only then
                        // does the first page reload.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            PromoCodesManagement.Remove(obj);                            
                        });
                        LoadFirstPageWithCurrentParams();
                        AlertManager.ShowAlert("Success", null, 2000);
                    }
                    else
                    {
                        // Any status other than OK leaves both collections unchanged.
                        MessageBox.Show("Failed to delete. Please try again.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                });
            }
        }
    }
}

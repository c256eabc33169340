/*
 * Backs the cash payout popup and the payout edit flow. The payout type list is fixed in code, and
 * the bound CashPayout is the form's data source. On add, the view model copies the form fields,
 * adds terminal, club and course from ApplicationData, sends the record through POSDataAccess and
 * handles the HTTP response in a callback. On save-edit, it sends the edited record and then
 * reloads the attached cash payout report with that report's own filter. IsBusy and IsEnabled are
 * lowered while an add request is pending and raised again in the callback.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.ViewModels.Report;
using RestSharp;
using Application = System.Windows.Application;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Exposes its state through properties that raise change notifications by name, so the bound
    /// view refreshes whenever a value is assigned.
    /// </summary>
    public class CashpayoutViewModel : ViewModelBase
    {
        #region Declarations
        private bool isBusy;
        private CashPayout cashpayout;
        private ObservableCollection<string> payouttype;
        private string selectedType;
        private bool isEnabled;
        /// <summary>
        /// OnSaveEdit reads this report's search text, dates and paging and later calls its
        /// PopulateRecords, so it has to be assigned before the SaveOnEdit command runs.
        /// </summary>
        public CashPayoutsReportsViewModel cashPayoutsReportsViewModel;

        #endregion

        #region Properties

        /// <summary>
        /// Set true when an add request starts, and set back to false inside the dispatcher
        /// callbacks once a 200 or other non-401 response arrives.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        public CashPayout Cashpayout
        {
            get { return cashpayout; }
            set
            {
                cashpayout = value;
                RaisePropertyChanged("Cashpayout");
            }
        }
        public ObservableCollection<string> PayoutType
        {
            get { return payouttype; }
            set
            {
                payouttype = value;
                RaisePropertyChanged("PayoutType");
            }
        }
        public string SelectedType
        {
            get { return selectedType; }
            set
            {
                selectedType = value;
                RaisePropertyChanged("SelectedType");
            }
        }
        /// <summary>
        /// Goes false while an add request is pending so the form cannot submit twice, and returns
        /// to true in every branch of the add callback.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }
        
        public ICommand AddCashpayoutCommand { set; get; }
        public ICommand EditCommand { get; set; }
        public ICommand SaveOnEdit { get; set; }


        #endregion
        #region Constructor
        /// <summary>
        /// The combobox is filled first, so SelectedType already holds "Tip" when the form binds.
        /// The CashPayout passed in becomes the object the form edits and that OnAddCashpayout
        /// reads from.
        /// </summary>
        public CashpayoutViewModel(CashPayout cashpayout)
        {
            PopulatePayoutTypeCombobox();
            this.Cashpayout = cashpayout;
            AddCashpayoutCommand = new DelegateCommand<object>(OnAddCashpayout);
            EditCommand = new DelegateCommand<object>(OnEdit);
            SaveOnEdit = new DelegateCommand<object>(OnSaveEdit);
            IsEnabled = true;
        }
        #endregion
        private void InitCommands()
        {
            
        }

        #region Methods
        /// <summary>
        /// Builds four fixed labels and selects the first one as the default, which OnAddCashpayout
        /// sends as SelectedType.
        /// </summary>
        private void PopulatePayoutTypeCombobox()
        {
            PayoutType=new ObservableCollection<string>();
            PayoutType.Add("Tip");
            PayoutType.Add("Vendor");
            PayoutType.Add("Reimbursement");
            PayoutType.Add("Other");
            SelectedType = PayoutType.First();

        }
        /// <summary>
        /// Builds a fresh CashPayout rather than sending the bound one. Only the recipient names,
        /// amount and notes come from the form; the other fields come from the current terminal and
        /// course.
        /// </summary>
        private void OnAddCashpayout(object obj)
        {

            IsBusy = true;
            IsEnabled = false;
            POSDataAccess.AddCashPayOut(new CashPayout { TerminalId = ApplicationData.Instance.TerminalId, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CourseId = ApplicationData.Instance.SelectedCourse.ID,
                RecipientFirstName = Cashpayout.RecipientFirstName, RecipientLastName = Cashpayout.RecipientLastName, Amount = Cashpayout.Amount, Notes = Cashpayout.Notes, SelectedType = SelectedType },
                xx =>
            {
                // A 401 response logs the user out and re-enables the form; no response body is
                // read in this case.
                if (xx.StatusCode==HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsEnabled = true;

                }
                else if (xx.StatusCode==HttpStatusCode.OK)
                {
                    var response =xx.Content;
                    // The body is parsed only on a 200 response, and its Status value decides the
                    // outcome: 1 means the payout was recorded, and any other value is reported as
                    // not done.
                    var tipjournallinesresbody = JsonConvert.DeserializeObject<CashPayoutResBody>(xx.Content);
                    if (tipjournallinesresbody.Status == 1)
                    {
                        // BeginInvoke queues these updates on the application's UI thread, where
                        // bound properties, alerts and windows have to be changed.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                               IsBusy=false;
                            // Clearing Cashpayout empties the bound form. The command parameter is
                            // expected to be the CashpayoutsPopupView, which is then closed.
                            Cashpayout = null;
                            IsEnabled = true;
                            AlertManager.ShowAlert("Cash Payout done sucessfully");
                            (obj as CashpayoutsPopupView).Close();
                        }));
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            IsBusy = false;
                            IsEnabled = true;
                            MessageBox.Show("Cash Payout not done..!", "Information", MessageBoxButton.OK,
                                MessageBoxImage.Information);
                        }));
                    }

                }
                else
                {
                    // Any status other than 401 or 200 ends up here, and shows a generic message
                    // after the busy state is cleared.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        IsBusy = false;
                        IsEnabled = true;
                        MessageBox.Show("Something went wrong");
                    }));
                }
            });
            

        }

        /// <summary>
        /// The command parameter is the grid row, cast directly to CashPayout, so any other type
        /// throws InvalidCastException. ShowDialog blocks until the edit popup closes.
        /// </summary>
        private void OnEdit(object obj)
        {
            var cashPayoutGridInfo = (CashPayout)obj;
            EditCashPayoutPopup popup=new EditCashPayoutPopup(cashPayoutGridInfo);
            popup.ShowDialog();
        }

        /// <summary>
        /// Copies Id, names, amount and notes from the edited row, but takes Type from this view
        /// model's cashpayout field.
        /// </summary>
        public void OnSaveEdit(object obj)
        {
            var cashPayoutGridInfo = obj as CashPayout;
            var cashPayout = new CashPayout { Id = cashPayoutGridInfo.Id, RecipientFirstName = cashPayoutGridInfo.RecipientFirstName,
                RecipientLastName = cashPayoutGridInfo.RecipientLastName, Amount = cashPayoutGridInfo.Amount, Notes = cashPayoutGridInfo.Notes, Type = cashpayout.Type };

            // The report filter is built before the request from the displayed report's search,
            // dates and page, so the reload after a successful edit shows the same view.
            CashPayoutRequestBody body=new CashPayoutRequestBody
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                SearchTerm = cashPayoutsReportsViewModel.SearchText,
                FromDate = cashPayoutsReportsViewModel.FromDate,
                ToDate = cashPayoutsReportsViewModel.ToDate,
                PageIndex = cashPayoutsReportsViewModel.CurrentPage,
                PageSize = cashPayoutsReportsViewModel.PageSize
            };
            
            // The response is handled the same way as in the add callback: 401 logs out, and on
            // 200 a Status of 1 counts as success.
            POSDataAccess.EditCashpayoutData(cashPayout, 
                xx =>
                {
                    if (xx.StatusCode==HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();

                    }

                    else if (xx.StatusCode==HttpStatusCode.OK)
                    {
                        var response = xx.Content;
                        var tipjournallinesresbody = JsonConvert.DeserializeObject<CashPayoutResBody>(xx.Content);
                        if (tipjournallinesresbody.Status == 1)
                        {
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                // On success, the bound payout is cleared and the report is
                                // refreshed with the filter captured before the request.
                                Cashpayout = null;
                                // The displayed report is reloaded with its own filter after the
                                // server confirms the edit.
                                cashPayoutsReportsViewModel.PopulateRecords(body);
                                AlertManager.ShowAlert("Cash Payout Edit Successfully");
                            }));
                        }
                        else
                        {
                            // Shown when the server answers 200 but its Status is not 1.
                            MessageBox.Show("Cash Payout not Edit ..!", "Information", MessageBoxButton.OK,
                                MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }

                });
        }
        #endregion
    }
}

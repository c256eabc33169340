/*
 * Edits an existing club tax: its type, its percentage and its chart-of-accounts link. In edit
 * mode the constructor copies the given tax into the bound fields. The view's loaded command then
 * loads the club's chart of accounts and selects the entry whose name matches the tax's current
 * one. The save command checks the fields, posts them, and on success raises AfterEditTax with the
 * tax the server returned. IsSaveEnable is turned off while a save runs. It is turned back on when
 * validation fails, when the server refuses, or when an exception is caught, so a bound button can
 * block repeat saves.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(EditTaxTypeViewModel))]
    public class EditTaxTypeViewModel : ViewModelBase
    {
        #region Class Members
        EditTaxType editTaxType;
        private bool isBusy;
        private string taxType;
        private string chartOfAccountName;
        /// <summary>
        /// Nullable so that an empty input can be told apart from zero; OnSaveCommand rejects null.
        /// </summary>
        private decimal? taxPercentage;
        /// <summary>
        /// Starts true so that saving is allowed until a request is in flight.
        /// </summary>
        private bool isSaveEnable = true;
        private ClubVoucherTypeChartOfAccounts selectedChartOfAccount;
        private GF_Tax currenttaxType;
        private ObservableCollection<ClubVoucherTypeChartOfAccounts> chartOfAccountsList;
        public long Id;
        #endregion

        #region Properties
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
        public string TaxType
        {
            get
            {
                return taxType;
            }
            set
            {
                taxType = value;
                RaisePropertyChanged(nameof(TaxType));
            }
        }
        public string ChartOfAccountName
        {
            get { return chartOfAccountName; }
            set
            {
                chartOfAccountName = value;
                RaisePropertyChanged(nameof(ChartOfAccountName));
            }

        }
        public decimal? TaxPercentage
        {
            get { return taxPercentage; }
            set
            {
                taxPercentage = value;
                RaisePropertyChanged(nameof(TaxPercentage));
            }


        }


        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged(nameof(IsSaveEnable));
            }


        }
        public ClubVoucherTypeChartOfAccounts SelectedChartOfAccount
        {
            get { return selectedChartOfAccount; }
            set { selectedChartOfAccount = value; RaisePropertyChanged(nameof(SelectedChartOfAccount)); }
        }
        public event EventHandler AfterEditTax;
        #endregion

        #region Constructor

        /// <summary>
        /// When isEdit is false, nothing is prefilled, and saving shows a generic alert and sends
        /// nothing.
        /// </summary>
        public EditTaxTypeViewModel(EditTaxType editTaxType, GF_Tax obj, bool isEdit, IEventAggregator eventAggregator)
        {
            this.editTaxType = editTaxType;
            this.eventAggregator = eventAggregator;
            this.TaxItem = obj;
            this.isEdit = isEdit;
            if (isEdit)
            {

                TaxType = TaxItem.Type;
                TaxPercentage = TaxItem.Percentage;
                ChartOfAccountName = TaxItem.ChartOfAccountName;
            }
            InitCommand();

        }
        #endregion
        #region Methods
        private void InitCommand()
        {
            // Telerik's DelegateCommand passes the command parameter to its action, which is why
            // OnViewLoaded takes an object argument.
            ViewLoadedCommand = new Telerik.Windows.Controls.DelegateCommand(OnViewLoaded);
            SaveCommand = new DelegateCommand<object>(OnSaveCommand);
        }


        private void OnSaveCommand(object obj)
        {

            try
            {
                IsSaveEnable = false;
                if (isEdit)
                {
                    if (string.IsNullOrEmpty(TaxType))
                    {
                        MessageBox.Show("Please Enter Tax Type", "Fenvoria");
                        IsSaveEnable = true;
                        return;
                    }
                    // Null and negative percentages are refused and zero is accepted. For example,
                    // -0.5 fails and 0 passes. No upper limit is checked here.
                    if (!TaxPercentage.HasValue || TaxPercentage.GetValueOrDefault() < 0)
                    {
                        MessageBox.Show("Tax Percentage Must be a valid value", "Fenvoria");
                        IsSaveEnable = true;
                        return;
                    }

                    IsBusy = true;
                    // The request sends the edited tax's Id and the Id of the selected account.
                    // The "-- Select --" placeholder has a null Id, so leaving it selected sends a
                    // null ChartOfAccountId.
                    POSDataAccess.SaveTaxType(new { Id = TaxItem.Id, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Type = TaxType, Percentage = TaxPercentage, ChartOfAccountId = SelectedChartOfAccount?.Id }, SaveTaxTypeResponse =>
                  {
                      // An unauthorized reply logs the user out before any other handling.
                      if (SaveTaxTypeResponse.StatusCode == HttpStatusCode.Unauthorized)
                      {
                          LogoutonUnAuthorizedAccess();
                          return;

                      }
                      if (SaveTaxTypeResponse.StatusCode == HttpStatusCode.OK)
                      {
                          // The reply is handled on the UI thread because the handling updates
                          // bound properties and shows alerts. Exceptions raised in there fall
                          // outside this method's try, since BeginInvoke only queues the action.
                          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                          {
                              IsBusy = false;
                              JObject joResponse = JObject.Parse(SaveTaxTypeResponse.Content);
                              // Status and Message are read generically first so the message can
                              // be shown whatever the outcome. The typed body is deserialized only
                              // when Status is 1.
                              long _status = Convert.ToInt64(joResponse.SelectToken("Status").Value<JValue>().ToString());
                              string message = joResponse.SelectToken("Message").Value<JValue>().ToString();
                              if (_status == 1)
                              {
                                  AlertManager.ShowAlert(message);
                              }
                              else
                              {
                                  HandleResponseMessage(message);
                              }
                              if (_status == 1)
                              {
                                  SaveTaxTypeResoponseBody saveResponse = JsonConvert.DeserializeObject<SaveTaxTypeResoponseBody>(SaveTaxTypeResponse.Content);
                                  // An empty GF_Tax is used when the reply has no Record, so such
                                  // a reply still passes a non-null sender to AfterEditTax.
                                  CurrenttaxType = new GF_Tax();
                                  if (saveResponse.Record != null)
                                  {
                                      CurrenttaxType = saveResponse.Record.Tax;
                                  }
                                  if (AfterEditTax != null)
                                  {
                                      // Listeners receive the saved tax as the sender argument and
                                      // null as the event args.
                                      AfterEditTax(CurrenttaxType, null);
                                  }
                                  IsBusy = false;
                              }
                              else
                              {
                                  IsSaveEnable = true;
                                  IsBusy = false;

                              }
                          }));
                      }
                      else
                      {
                          // Any status other than 401 or OK goes through the shared
                          // unprocessable-response handler and turns saving back on.
                          HandleUnprocessableResponseErrorMessage(true);
                          IsBusy = false;
                          IsSaveEnable = true;
                      }


                  });

                }
                else
                {
                    AlertManager.ShowAlert("Something went wrong", "Fenvoria");
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);

                IsSaveEnable = true;
            }

        }
        #endregion


        #region Class Members
        /// <summary>
        /// The constructor also sets this from its argument; the Import attribute marks it for MEF
        /// composition as well.
        /// </summary>
        [Import]
        public IEventAggregator eventAggregator
        {
            get;
            set;
        }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        private void OnViewLoaded(object obj)
        {
            LoadChartOfAccounts();
        }
        #endregion


        public GF_Tax CurrenttaxType
        {
            get { return currenttaxType; }
            set { currenttaxType = value; RaisePropertyChanged(nameof(CurrenttaxType)); }
        }
        GF_Tax TaxItem;
        bool isEdit ;
        public ObservableCollection<ClubVoucherTypeChartOfAccounts> ChartOfAccountsList
        {
            get { return chartOfAccountsList; }
            set { chartOfAccountsList = value; RaisePropertyChanged(nameof(ChartOfAccountsList)); }
        }
        /// <summary>
        /// Rebuilds ChartOfAccountsList from scratch on each call. A "-- Select --" entry with a
        /// null Id comes first and is selected, and then each account from the reply is added. An
        /// account whose CodeAndName equals ChartOfAccountName becomes the selection, and if
        /// several match, the last one wins. If no Record comes back, an alert shows the reply's
        /// message or a generic one, and only the placeholder is left.
        /// </summary>
        private void LoadChartOfAccounts()
        {
            try
            {
                // The callback awaits the dispatcher operation, so the list is built on the UI
                // thread. The surrounding try covers only starting the request, not errors inside
                // this async callback.
                POSDataAccess.GetChartOfAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        // A failed request's body is not parsed; obj is then null and only the
                        // placeholder entry is shown.
                        var obj = x.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<ClubVoucherTypeChartOfAccountsBody>(x.Content) : null;
                        ChartOfAccountsList = new ObservableCollection<ClubVoucherTypeChartOfAccounts>();

                        ChartOfAccountsList.Add(new ClubVoucherTypeChartOfAccounts() { CodeAndName = "-- Select --", Id = null });
                        SelectedChartOfAccount = ChartOfAccountsList.FirstOrDefault();

                        if (obj?.Record != null)
                        {
                            foreach (var item in obj.Record.ChartOfAccounts)
                            {
                                // ChartOfAccountName is set only from the tax being edited and
                                // does not change when the user picks another account, so this
                                // match reflects the stored link.
                                if (item.CodeAndName == this.ChartOfAccountName)
                                    SelectedChartOfAccount = item;
                                ChartOfAccountsList.Add(item);
                            }
                        }
                        else
                        {
                            AlertManager.ShowAlert(obj?.Message ?? "Something went wrong");
                        }
                    }));
                });

            }
            catch (Exception ex)
            {
                AlertManager.ShowAlert(ex.Message);
            }
        }
    }
}

/*
 * Edits the cash rounding rule of one terminal location, which consists of a positive denomination
 * and one of four rounding rule names. Construction stores the location, fills the rule names and
 * requests the stored rule, whose values are applied on the UI dispatcher. When the location
 * equals the application's current terminal location, both a load and a successful save also
 * replace the shared ApplicationData.Instance.CashRoundingRule. OnSave sends the Id captured at
 * load time, and only Cancel calls CloseAction.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Record is typed as object, so Newtonsoft leaves it as a JSON token; LoadCashRoundingRule
    /// turns that token back into text and parses it a second time as a CashRoundingRule.
    /// </summary>
    public class CashRoundingResponse
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public object Record { get; set; }
    }

    internal class CashRoundingViewModel : ViewModelBase
    {
        private decimal? _denomination;
        private string _roundingRule;
        private ObservableCollection<string> _roundingRules;
        /// <summary>
        /// Stays 0 until a load succeeds, so a rule that was never loaded is saved with Id 0.
        /// </summary>
        private long _cashRoundingRuleId;
        
        // Terminal location ID
        private long _locationId;

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator eventAggregator { get; set; }

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        public Action CloseAction { get; set; }

        public decimal? Denomination
        {
            get { return _denomination; }
            set
            {
                _denomination = value;
                RaisePropertyChanged("Denomination");
            }
        }

        public string RoundingRule
        {
            get { return _roundingRule; }
            set
            {
                _roundingRule = value;
                RaisePropertyChanged("RoundingRule");
            }
        }

        public ObservableCollection<string> RoundingRules
        {
            get { return _roundingRules; }
            set
            {
                _roundingRules = value;
                RaisePropertyChanged("RoundingRules");
            }
        }

        /// <summary>
        /// Raises no change notification; it is set once in the constructor and compared with the
        /// application's terminal location to decide whether the shared rule is replaced.
        /// </summary>
        public long TerminalLocationId
        {
            get { return _locationId; }
            set
            {
                _locationId = value;
            }
        }

        public CashRoundingViewModel(long locationId)
        {
            TerminalLocationId = locationId; // Store the terminal location ID
            RoundingRules = new ObservableCollection<string>
            {
                "RoundMidpointUp",
                "RoundMidpointDown",
                "AlwaysRoundUp",
                "AlwaysRoundDown"
            };
            LoadCashRoundingRule();

            SaveCommand = new DelegateCommand(OnSave);
            CancelCommand = new DelegateCommand(OnCancel);
        }

        private void OnCancel()
        {
            CloseAction?.Invoke();
        }

        private void LoadCashRoundingRule()
        {
            POSDataAccess.GetCashRoundingRule(
                ApplicationData.Instance.SelectedCourse.Club.ClubId,
                TerminalLocationId,
                (response) =>
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var cashRoundingResponse = JsonConvert.DeserializeObject<CashRoundingResponse>(response.Content);
                        // A non-OK status, a status other than 1 or a null Record leaves the form
                        // empty, and no message is shown.
                        if (cashRoundingResponse != null && cashRoundingResponse.Status == 1 && cashRoundingResponse.Record != null)
                        {
                            // Parse the record as CashRoundingRule
                            var rule = JsonConvert.DeserializeObject<CashRoundingRule>(cashRoundingResponse.Record.ToString());
                            // The shared rule is replaced inside the response callback, before the
                            // dispatcher applies the form values.
                            if (TerminalLocationId == ApplicationData.Instance.TerminalLocationId)
                            {
                                ApplicationData.Instance.CashRoundingRule = rule;
                            }
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                _cashRoundingRuleId = rule.Id;
                                Denomination = rule.Denomination;
                                RoundingRule = rule.RoundingRule;
                            }));
                        }
                    }
                });
        }

        private void OnSave()
        {
            // Validation
            if (!Denomination.HasValue || Denomination <= 0)
            {
                MessageBox.Show("Please enter a valid denomination.", "Validation Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (string.IsNullOrWhiteSpace(RoundingRule))
            {
                MessageBox.Show("Please enter a rounding rule.", "Validation Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            var cashRoundingRule = new CashRoundingRule
            {
                Id = _cashRoundingRuleId,
                ClubId = (long)ApplicationData.Instance.SelectedCourse.Club.ClubId,
                TerminalLocationId = TerminalLocationId,
                Denomination = Denomination.Value,
                RoundingRule = RoundingRule
            };

            // Call save method
            POSDataAccess.SaveCashRoundingRule(cashRoundingRule, (response) =>
            {
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var result = JsonConvert.DeserializeObject<CashRoundingResponse>(response.Content);
                    // Read before the status check so that a failed save can show whatever message
                    // the server returned.
                    var messageToDisplay = result?.Message;
                    if (result != null && result.Status == 1)
                    {
                        // Update ApplicationData.Instance.CashRoundingRule if it's the current terminal's rule
                        if (TerminalLocationId == ApplicationData.Instance.TerminalLocationId)
                        {
                            // The object just sent is stored, including the Id that was read at
                            // load time.
                            ApplicationData.Instance.CashRoundingRule = cashRoundingRule;
                        }

                        // Success does not close the form; it stays open showing the saved values.
                        AlertManager.ShowAlert("Cash rounding rule saved successfully.", duration: 2000);
                    }
                    else
                    {
                        MessageBox.Show(messageToDisplay, "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    // An unauthorized response gets its own message, and every other non-OK status
                    // falls through to the generic failure below.
                    MessageBox.Show("Unauthorized access.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    MessageBox.Show("Failed to save cash rounding rule.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });
        }
    }
}

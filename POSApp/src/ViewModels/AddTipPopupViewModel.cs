using POSApp.Data.DataModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Adds a tip to an open order, or changes the amount of a tip it already has. The tip is kept
    /// on the order and goes to the server with it.
    /// </summary>
    [Export(typeof(AddTipPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddTipPopupViewModel : ViewModelBase
    {
        private readonly Tip tip;
        private readonly bool isEditingExistingTip;

        public POSOrder POSOrder { get; set; }
        public int? RegisterNumber { get; set; }

        private decimal? intentedTipAmount;
        public decimal? IntentedTipAmount
        {
            get { return intentedTipAmount; }
            set { intentedTipAmount = value; RaisePropertyChanged("IntentedTipAmount"); }
        }

        private string selectedTipType = "Percentage";
        public string SelectedTipType
        {
            get { return selectedTipType; }
            set { selectedTipType = value; RaisePropertyChanged("SelectedTipType"); }
        }

        private bool issuccess;
        public bool Issuccess
        {
            get { return issuccess; }
            set { issuccess = value; RaisePropertyChanged("Issuccess"); }
        }

        /// <summary>
        /// The suggestion buttons: the terminal location's tip percentages, highest first (e.g.
        /// "15%"), then Custom and No Tip.
        /// </summary>
        public List<string> TipSuggestions { get; } = new List<string>();

        public AddTipPopupViewModel(POSOrder order, int? registerNumber, Tip tip, bool isEditingExistingTip)
        {
            var suggestions = ApplicationData.Instance.CurrentTerminal?.TerminalLocation?.TipSuggestions;
            if (suggestions != null)
            {
                TipSuggestions.AddRange(suggestions.Where(x => x.TipPercentage > 0).OrderByDescending(x => x.TipPercentage).Select(x => x.TipPercentage + "%"));
            }
            TipSuggestions.Add("Custom");
            TipSuggestions.Add("No Tip");
            this.POSOrder = order;
            this.RegisterNumber = registerNumber;
            this.tip = tip;
            this.isEditingExistingTip = isEditingExistingTip;
            if (isEditingExistingTip && tip != null)
            {
                IntentedTipAmount = tip.Amount;
            }
        }

        /// <summary>
        /// A missing or negative amount leaves the order unchanged and Issuccess false.
        /// </summary>
        public void OnAddTip()
        {
            Issuccess = false;
            if (IntentedTipAmount == null || IntentedTipAmount < 0)
            {
                return;
            }
            decimal amount = decimal.Round(IntentedTipAmount.Value, 2);
            if (isEditingExistingTip && tip != null)
            {
                tip.Amount = amount;
            }
            else
            {
                if (POSOrder.Tips == null)
                {
                    POSOrder.Tips = new ObservableCollection<Tip>();
                }
                POSOrder.Tips.Add(new Tip { Amount = amount, AdminUserId = System.Convert.ToInt64(ApplicationData.Instance.CurrentUser?.Id) });
            }
            Issuccess = true;
        }
    }
}

/*
 * Keeps a running cash count for seven dollar notes and four euro coins, and reports the grand
 * total on save. Button commands step one denomination's count up or down, picked by the control's
 * Tag string. Text-box commands turn one count into that denomination's total and then add up
 * every stored total into TotalCash. Counts, totals and the grand total live in private fields
 * behind notifying properties, so the bound view sees each change. A count only reaches TotalCash
 * after the text-change command for its box has run; saving raises AfterCashSave with the current
 * TotalCash, and reset clears only the counts.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.ViewModels;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Cash-count screen model. Each TextX holds a count of one denomination and each TotalX holds
    /// count times face value; TotalCash is the sum of all eleven totals.
    /// </summary>
    [Export(typeof(CashAmountViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CashAmountViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// MEF sets this through a property import after the constructor has run, so it is still
        /// null inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Count of 100 notes, stored as decimal so it multiplies with the decimal face value
        /// without a conversion.
        /// </summary>
        private decimal text100;

        /// <summary>
        /// Holds Text100 × 100 as of the last text-change for the 100 box; changing text100 alone
        /// does not update it.
        /// </summary>
        private decimal total100;

        private decimal text50;

        private decimal total50;

        /// <summary>
        /// Count of 20 notes; the other dollar counts follow the same pattern with their own face
        /// values.
        /// </summary>
        private decimal text20;

        private decimal total20;

        private decimal text10;

        private decimal total10;

        private decimal text5;

        private decimal total5;

        private decimal total2;

        private decimal text2;

        private decimal text1;

        /// <summary>
        /// Only the two text-change handlers assign this; the step, save and reset methods never
        /// do.
        /// </summary>
        private decimal totalCash;

        private decimal total1;

        /// <summary>
        /// Count of 25-cent euro coins; the euro counts follow the same rules as the dollar counts.
        /// </summary>
        private decimal textEuro25;

        private decimal textEuro10;

        private decimal textEuro5;

        private decimal textEuro1;
        

        /// <summary>
        /// Euro totals are kept in the same units as the dollar totals and added straight into
        /// TotalCash, with no currency conversion.
        /// </summary>
        private decimal totalEuro25;
        private decimal totalEuro10;
        private decimal totalEuro5;
        private decimal totalEuro1;

        /// <summary>
        /// Raised on save with the TotalCash value as the sender and null event args, so handlers
        /// must read the amount from the sender.
        /// </summary>
        public event EventHandler AfterCashSave;

        /// <summary>
        /// Bound grand total; its setter stores whatever it is given, and the next text-change
        /// overwrites a value set from outside.
        /// </summary>
        public decimal TotalCash
        {
            // The getter returns the stored field and recomputes nothing, so it can lag behind the
            // counts.
            get { return totalCash; }
            set
            {
                totalCash = value;
                // The lambda names the property in a form the compiler checks, so renaming the
                // property cannot leave a stale name string behind.
                RaisePropertyChanged(() => TotalCash);
            }
        }

        public decimal Text100
        {
            get { return text100; }
            set
            {
                // Assigning a count, whether from the view or from a step command, leaves Total100
                // and TotalCash as they were.
                text100 = value;
                RaisePropertyChanged(() => Text100);
            }
        }

        public decimal Total100
        {
            get { return total100; }
            set
            {
                total100 = value;
                RaisePropertyChanged(() => Total100);
            }
        }

        public decimal Text50
        {
            get { return text50; }
            set
            {
                text50 = value;
                RaisePropertyChanged(() => Text50);
            }
        }

        public decimal Total50
        {
            get { return total50; }
            set
            {
                total50 = value;
                RaisePropertyChanged(() => Total50);
            }
        }

        public decimal Text20
        {
            get { return text20; }
            set
            {
                text20 = value;
                RaisePropertyChanged(() => Text20);
            }
        }

        public decimal Total20
        {
            get { return total20; }
            set
            {
                total20 = value;
                RaisePropertyChanged(() => Total20);
            }
        }

        public decimal Text10
        {
            get { return text10; }
            set
            {
                text10 = value;
                RaisePropertyChanged(() => Text10);
            }
        }

        public decimal Total10
        {
            get { return total10; }
            set
            {
                total10 = value;
                RaisePropertyChanged(() => Total10);
            }
        }

        public decimal Text5
        {
            get { return text5; }
            set
            {
                text5 = value;
                RaisePropertyChanged(() => Text5);
            }
        }

        public decimal Total5
        {
            get { return total5; }
            set
            {
                total5 = value;
                RaisePropertyChanged(() => Total5);
            }
        }

        public decimal Text2
        {
            get { return text2; }
            set
            {
                text2 = value;
                RaisePropertyChanged(() => Text2);
            }
        }

        public decimal Total2
        {
            get { return total2; }
            set
            {
                total2 = value;
                RaisePropertyChanged(() => Total2);
            }
        }

        public decimal Text1
        {
            get { return text1; }
            set
            {
                text1 = value;
                RaisePropertyChanged(() => Text1);
            }
        }

        public decimal Total1
        {
            get { return total1; }
            set
            {
                total1 = value;
                RaisePropertyChanged(() => Total1);
            }
        }

        public decimal TextEuro25
        {
            get { return textEuro25; }
            set
            {
                textEuro25 = value;
                RaisePropertyChanged(() => TextEuro25);
            }
        }

        public decimal TextEuro10
        {
            get { return textEuro10; }
            set
            {
                textEuro10 = value;
                RaisePropertyChanged(() => TextEuro10);
            }
        }

        public decimal TextEuro5
        {
            get { return textEuro5; }
            set
            {
                textEuro5 = value;
                RaisePropertyChanged(() => TextEuro5);
            }
        }

        public decimal TextEuro1
        {
            get { return textEuro1; }
            set
            {
                textEuro1 = value;
                RaisePropertyChanged(() => TextEuro1);
            }
        }

        /// <summary>
        /// Holds TextEuro25 × 0.25 as of the last euro text-change for that box.
        /// </summary>
        public decimal TotalEuro25
        {
            get { return totalEuro25; }
            set
            {
                totalEuro25 = value;
                RaisePropertyChanged(() => TotalEuro25);
            }
        }

        public decimal TotalEuro10
        {
            get { return totalEuro10; }
            set
            {
                totalEuro10 = value;
                RaisePropertyChanged(() => TotalEuro10);
            }
        }

        public decimal TotalEuro5
        {
            get { return totalEuro5; }
            set
            {
                totalEuro5 = value;
                RaisePropertyChanged(() => TotalEuro5);
            }
        }

        public decimal TotalEuro1
        {
            get { return totalEuro1; }
            set
            {
                totalEuro1 = value;
                RaisePropertyChanged(() => TotalEuro1);
            }
        }

        /// <summary>
        /// The step commands change only the count properties. The totals are recomputed only when
        /// the text-change commands fire for the matching box.
        /// </summary>
        public ICommand DecreaseAmountCommand { get; set; }
        /// <summary>
        /// Like the decrease command, this expects a Button whose Tag is one of "100", "50", "20",
        /// "10", "5", "2" or "1".
        /// </summary>
        public ICommand IncreaseAmountCommand { get; set; }
        /// <summary>
        /// The euro step commands expect a Button whose Tag is "25", "10", "5" or "1".
        /// </summary>
        public ICommand DecreaseEuroAmountCommand { get; set; }
        public ICommand IncreaseEuroAmountCommand { get; set; }

        /// <summary>
        /// Expects the TextBox of the count being edited; its Tag picks which total is recomputed.
        /// </summary>
        public ICommand TextChangeCommand { get; set; }
        public ICommand EuroTextChangeCommand { get; set; }

        /// <summary>
        /// Takes no parameter and ends in the AfterCashSave event.
        /// </summary>
        public ICommand SaveCashAmountCommand { get; set; }
        public ICommand ResetAllCashCommand { get; set; }


        #endregion

        #region Constructor

        /// <summary>
        /// Every command takes the sender control as its parameter. The note handlers read that
        /// control's Tag to pick the denomination.
        /// </summary>
        [ImportingConstructor]
        public CashAmountViewModel()
        {
            // A DelegateCommand built with only an execute delegate can always execute, so the
            // view model never disables these buttons.
            DecreaseAmountCommand = new DelegateCommand<object>(OnDecrease);
            IncreaseAmountCommand = new DelegateCommand<object>(OnIncrease);

            DecreaseEuroAmountCommand = new DelegateCommand<object>(OnDecreaseEuroAmount);
            IncreaseEuroAmountCommand = new DelegateCommand<object>(OnIncreaseEuroAmount);

            TextChangeCommand = new DelegateCommand<object>(OnTextChange);
            EuroTextChangeCommand = new DelegateCommand<object>(OnEuroTextChange);

            // The non-generic DelegateCommand ignores any CommandParameter the view passes.
            SaveCashAmountCommand = new DelegateCommand(OnSaveCashAmount);
            ResetAllCashCommand = new DelegateCommand(OnResetCashAmount);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Adds one to the count whose note Tag matches. A Tag outside the listed values does
        /// nothing. A sender that is not a Button, or has a null Tag, throws before any check runs.
        /// </summary>
        private void OnIncrease(object obj)
        {
            // Tag is compared as text, so the string "100" and the integer 100 both match, while
            // "100.0" or " 100" match no branch.
            var note = (obj as System.Windows.Controls.Button).Tag.ToString();
            if (note == "100")
            {
                // The parsed value xx is never read; only the count changes here.
                var xx = Convert.ToDecimal(note);
                // Example: Text100 at 4 becomes 5, while Total100 still holds 400 until the
                // text-change command runs.
                Text100 = Text100 + 1;
            }
            else if (note == "50")
            {
                var xx = Convert.ToDecimal(note);
                Text50 = Text50 + 1;
            }
            else if (note == "20")
            {
                var xx = Convert.ToDecimal(note);
                // Convert.ToDecimal on a value that is already decimal returns it as is, so this
                // is just Text20 + 1.
                Text20 = Convert.ToDecimal(Text20) + 1;
            }
            else if (note == "10")
            {
                var xx = Convert.ToDecimal(note);
                Text10 = Convert.ToDecimal(Text10) + 1;
            }
            else if (note == "5")
            {
                var xx = Convert.ToDecimal(note);
                Text5 = Convert.ToDecimal(Text5) + 1;
            }
            else if (note == "2")
            {
                var xx = Convert.ToDecimal(note);
                Text2 = Convert.ToDecimal(Text2) + 1;
            }
            else if (note == "1")
            {
                var xx = Convert.ToDecimal(note);
                Text1 = Convert.ToDecimal(Text1) + 1;
            }
        }

        /// <summary>
        /// Counts stop at zero, so pressing decrease at zero leaves the count at 0. A count therefore
        /// never multiplies into a negative total.
        /// </summary>
        private void OnDecrease(object obj)
        {
            // Same text matching on Tag as increase; a Tag that matches no branch leaves every
            // count unchanged.
            var note = (obj as System.Windows.Controls.Button).Tag.ToString();
            if (note == "100")
            {
                var xx = Convert.ToDecimal(note);
                // The int 0 widens to decimal, so the decimal overload of Math.Max is used.
                // Example: 3 becomes 2, 0 stays 0, and a typed fraction such as 0.5 goes to 0
                // rather than -0.5.
                Text100 = Math.Max(0, Text100 - 1);
            }
            else if (note == "50")
            {
                var xx = Convert.ToDecimal(note);
                Text50 = Math.Max(0, Text50 - 1);
            }
            else if (note == "20")
            {
                var xx = Convert.ToDecimal(note);
                Text20 = Math.Max(0, Text20 - 1);
            }
            else if (note == "10")
            {
                var xx = Convert.ToDecimal(note);
                Text10 = Math.Max(0, Text10 - 1);
            }
            else if (note == "5")
            {
                var xx = Convert.ToDecimal(note);
                Text5 = Math.Max(0, Text5 - 1);
            }
            else if (note == "2")
            {
                var xx = Convert.ToDecimal(note);
                Text2 = Math.Max(0, Text2 - 1);
            }
            else if (note == "1")
            {
                var xx = Convert.ToDecimal(note);
                Text1 = Math.Max(0, Text1 - 1);
            }
        }

        /// <summary>
        /// Euro counts take Tags "25", "10", "5" and "1", which stand for coins in cents. The
        /// matching is the same as for the dollar notes.
        /// </summary>
        private void OnDecreaseEuroAmount(object obj)
        {
            // "25" is compared as a string, not as a number, so a Tag of "025" matches nothing.
            var note = (obj as System.Windows.Controls.Button).Tag.ToString();
            if (note == "25")
            {
                var xx = Convert.ToDecimal(note);
                // Example: TextEuro25 at 1 becomes 0, and pressing again keeps it at 0.
                TextEuro25 = Math.Max(0, TextEuro25 - 1);
            }
            else if (note == "10")
            {
                var xx = Convert.ToDecimal(note);
                TextEuro10 = Math.Max(0, TextEuro10 - 1);
            }
            else if (note == "5")
            {
                var xx = Convert.ToDecimal(note);
                TextEuro5 = Math.Max(0, TextEuro5 - 1);
            }
            else if (note == "1")
            {
                var xx = Convert.ToDecimal(note);
                TextEuro1 = Math.Max(0, TextEuro1 - 1);
            }
        }

        /// <summary>
        /// Adds one to the euro count whose Tag matches; the TotalEuro values and TotalCash wait
        /// for the euro text-change command.
        /// </summary>
        private void OnIncreaseEuroAmount(object obj)
        {
            var note = (obj as System.Windows.Controls.Button).Tag.ToString();
            if (note == "25")
            {
                var xx = Convert.ToDecimal(note);
                TextEuro25 = TextEuro25 + 1;
            }
            else if (note == "10")
            {
                var xx = Convert.ToDecimal(note);
                TextEuro10 = TextEuro10 + 1;
            }
            else if (note == "5")
            {
                var xx = Convert.ToDecimal(note);
                TextEuro5 = TextEuro5 + 1;
            }
            else if (note == "1")
            {
                var xx = Convert.ToDecimal(note);
                TextEuro1 = TextEuro1 + 1;
            }
        }

        /// <summary>
        /// Recomputes one denomination's total from its count, then the grand total. Example:
        /// Text20 = 3 and Tag "20" give Total20 = 60, which is added to the other ten totals.
        /// </summary>
        private void OnTextChange(object obj)
        {
            // The sender must be a TextBox with a Tag, or this line throws. An unmatched Tag
            // leaves every total unchanged.
            var note = (obj as System.Windows.Controls.TextBox).Tag.ToString();
            decimal xx;
            xx = 0;

            if (note == "100")
            {
                xx = Convert.ToDecimal(note);
                // The multiplier comes from parsing the Tag, so the face value is the Tag itself.
                // Example: Text100 = 7 gives 7 × 100 = 700.
                Total100 = Convert.ToDecimal(Text100) * xx;
                // The sum reads the other ten totals as they were last computed, so editing one
                // box never refreshes another box's total.
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
            else if (note == "50")
            {
                xx = Convert.ToDecimal(note);
                // Example: Text50 = 3 gives 3 × 50 = 150.
                Total50 = Convert.ToDecimal(Text50) * xx;
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
            else if (note == "20")
            {
                xx = Convert.ToDecimal(note);
                Total20 = Convert.ToDecimal(Text20) * xx;
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
            else if (note == "10")
            {
                xx = Convert.ToDecimal(note);
                Total10 = Convert.ToDecimal(Text10) * xx;
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
            else if (note == "5")
            {
                xx = Convert.ToDecimal(note);
                Total5 = Convert.ToDecimal(Text5) * xx;
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
            else if (note == "2")
            {
                xx = Convert.ToDecimal(note);
                // Example: Text2 = 6 gives 6 × 2 = 12.
                Total2 = Convert.ToDecimal(Text2) * xx;
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
            else if (note == "1")
            {
                xx = Convert.ToDecimal(note);
                // Multiplying by 1 makes Total1 equal to the count, so a count of 9 gives 9.
                Total1 = Convert.ToDecimal(Text1) * xx;
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
        }

        /// <summary>
        /// Euro Tags are coin sizes in cents, so the multiplier is a hard-coded fraction of one.
        /// Example: TextEuro25 = 4 gives 4 × 0.25 = 1.00.
        /// </summary>
        private void OnEuroTextChange(object obj)
        {
            // A Button or any other non-TextBox sender makes the cast null, and this line then
            // throws.
            var note = (obj as System.Windows.Controls.TextBox).Tag.ToString();

            if (note == "25")
            {
                // The parsed Tag is not used as the multiplier for euros, unlike the dollar
                // branch.
                var xx = Convert.ToDecimal(note);
                TotalEuro25 = Convert.ToDecimal(TextEuro25) * 0.25M;
                // Example: Total100 = 100 and TotalEuro25 = 1.00 with every other total at 0 give
                // TotalCash = 101.00.
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
            else if (note == "10")
            {
                var xx = Convert.ToDecimal(note);
                // Example: TextEuro10 = 7 gives 7 × 0.1 = 0.7.
                TotalEuro10 = Convert.ToDecimal(TextEuro10) * 0.1M;
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
            else if (note == "5")
            {
                var xx = Convert.ToDecimal(note);
                // Example: TextEuro5 = 3 gives 3 × 0.05 = 0.15.
                TotalEuro5 = Convert.ToDecimal(TextEuro5) * 0.05M;
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;

            }
            else if (note == "1")
            {
                var xx = Convert.ToDecimal(note);
                // Example: TextEuro1 = 250 gives 250 × 0.01 = 2.50.
                TotalEuro1 = Convert.ToDecimal(TextEuro1) * 0.01M;
                TotalCash = Total100 + Total50 + Total20 + Total10 + Total5 + Total2 + Total1 + TotalEuro25 + TotalEuro10 + TotalEuro5 + TotalEuro1;
            }
        }


        /// <summary>
        /// Hands on whatever TotalCash was last computed. Counts changed by the buttons without a
        /// later text-change event are not included.
        /// </summary>
        private void OnSaveCashAmount()
        {
            // TotalCash is read once, so the event carries the value as it stood when save was
            // pressed.
            var t = TotalCash;

            // With no handler attached, saving does nothing further; the decimal amount reaches
            // handlers boxed as the sender object.
            if (AfterCashSave != null)
                AfterCashSave(t, null);
        }

        /// <summary>
        /// Only the counts are zeroed. The per-denomination totals and TotalCash stay as they were
        /// until text-change events recompute them.
        /// </summary>
        private void OnResetCashAmount()
        {
            // Each assignment raises its own change notification, eleven in all, so the view
            // clears each box in turn.
            Text100 = 0;
            Text50 = 0;
            Text20 = 0;
            Text10 = 0;
            Text5 = 0;
            Text2 = 0;
            Text1 = 0;
            TextEuro25 = 0;
            TextEuro10 = 0;
            TextEuro5 = 0;
            TextEuro1 = 0;

        }

        #endregion


    }
}

using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Common
{
    /// <summary>
    /// Validation rules that let a <see cref="TextBox"/> accept either <b>whole numbers only</b> or
    /// <b>fractions with up to 2 decimal places</b>, optionally signed.
    /// </summary>
    public static class QuantityInputRules
    {
        private const int DecimalPlaces = 2;

        /// <summary>
        /// Each pattern matches the whole partial text and allows empty digit runs, so "", "-", "."
        /// and "5." pass while the user is still typing.
        /// </summary>
        private static readonly Regex WholeNumber = new Regex(@"^\d*$");
        private static readonly Regex SignedWholeNumber = new Regex(@"^-?\d*$");
        /// <summary>
        /// With DecimalPlaces = 2 this becomes ^\d*(\.\d{0,2})?$, so "1.23" passes and "1.234"
        /// fails.
        /// </summary>
        private static readonly Regex Fractional = new Regex(@"^\d*(\.\d{0," + DecimalPlaces + @"})?$");
        private static readonly Regex SignedFractional = new Regex(@"^-?\d*(\.\d{0," + DecimalPlaces + @"})?$");

        /// <summary>
        /// Whether the whole in-progress <paramref name="proposedText"/> is an acceptable quantity for the given rules.
        /// An empty proposal is allowed (the user may be clearing the field).
        /// </summary>
        public static bool IsAllowed(string proposedText, bool allowFractional, bool allowNegative)
        {
            if (string.IsNullOrEmpty(proposedText)) return true;
            if (allowFractional)
                return allowNegative ? SignedFractional.IsMatch(proposedText) : Fractional.IsMatch(proposedText);
            return allowNegative ? SignedWholeNumber.IsMatch(proposedText) : WholeNumber.IsMatch(proposedText);
        }

        /// <summary>
        /// The text that would result from inserting <paramref name="input"/> at the caret location of
        /// <paramref name="textBox"/> (i.e. <c>PreviewTextInput</c> happens BEFORE the character lands in
        /// <c>Text</c>). Unlike a bare <c>Text + input</c>, this respects the insertion point and any
        /// selection being overwritten.
        /// </summary>
        public static string GetProposedText(TextBox textBox, string input)
        {
            var current = textBox.Text ?? string.Empty;
            var start = textBox.SelectionStart;
            var length = textBox.SelectionLength;

            // An out-of-range caret falls back to an append.
            if (start < 0 || start > current.Length)
                return current + input;

            // A selection running past the end is clamped, so the rest of the text is replaced.
            if (length < 0 || start + length > current.Length)
                length = current.Length - start;

            return current.Substring(0, start) + input + current.Substring(start + length);
        }

        /// <summary>
        /// Ensures pasted content is validated as the resulting text rather than the pasted string alone.
        /// Cancels the paste when the result would be invalid or the clipboard holds something that is not text.
        /// </summary>
        public static void HandlePasting(object sender, DataObjectPastingEventArgs e, bool allowFractional, bool allowNegative)
        {
            if (!(sender is TextBox textBox)) return;

            // Non-text clipboard content is always rejected.
            if (!e.DataObject.GetDataPresent(typeof(string)))
            {
                e.CancelCommand();
                return;
            }

            // If the string data comes back null, it is concatenated as empty, so the current text
            // is validated unchanged.
            var pastedText = e.DataObject.GetData(typeof(string)) as string;
            var proposedText = GetProposedText(textBox, pastedText);
            if (!IsAllowed(proposedText, allowFractional, allowNegative)) e.CancelCommand();
        }

        /// <summary>
        /// Tunnel-phase keystroke filter. Rejects, at input time, any keystroke that would make the WHOLE
        /// in-progress value invalid - so a second decimal point, a mid-string "-", a third decimal digit,
        /// or a letter never lands in the box.
        /// </summary>
        public static void HandlePreviewTextInput(object sender, TextCompositionEventArgs e, bool allowFractional, bool allowNegative)
        {
            if (!(sender is TextBox textBox)) return;

            // Handled = true stops the character from reaching Text.
            e.Handled = !IsAllowed(GetProposedText(textBox, e.Text), allowFractional, allowNegative);
        }
    }
}

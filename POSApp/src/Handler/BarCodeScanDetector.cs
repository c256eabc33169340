using System;
using System.Text;
using System.Windows.Input;
using System.Windows.Threading;

namespace POSApp.Handler
{

    /// <summary>
    /// Tells scanner bursts from human typing: text arrives through ProcessText, and a run ends on
    /// Enter or after ScanCompleteIdleMs of silence.
    /// </summary>
    public class BarcodeScanDetector
    {
        /// <summary>Idle window in ms - scan is considered complete after this long with no new input.</summary>
        public const int ScanCompleteIdleMs = 200;

        /// <summary>
        /// Per-character gap limit in ms. A physical scanner emits characters a few
        /// ms apart (typically 5-40ms); a human typist averages 200+ms between
        /// keystrokes. When a gap exceeds this limit the run is rejected as human
        /// typing - regardless of the total length, so a long hand-typed (or
        /// hand-pasted) string can never be mistaken for a scanner scan.
        /// </summary>
        public const int MaxInterKeyGapMs = 150;

        /// <summary>Minimum characters for a scan to count as a barcode (avoids accidental triggers from a few stray key presses). Barcodes will be at least 4 characters long.</summary>
        public const int MinBarcodeLength = 4;

        private readonly StringBuilder buffer = new StringBuilder();
        private readonly DispatcherTimer idleTimer;
        private DateTime lastKeyTimeUtc = DateTime.MinValue;
        /// <summary>
        /// Largest gap between consecutive characters of the current buffer; it is zero while the
        /// buffer holds one character or none.
        /// </summary>
        private double maxGapMs;

        public event Action<string> BarcodeScanned;

        public BarcodeScanDetector()
        {
            // A DispatcherTimer ticks on the dispatcher of the thread that built it, so create
            // this detector on the UI thread.
            idleTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(ScanCompleteIdleMs) };
            idleTimer.Tick += IdleTimer_Tick;
        }

        /// <summary>
        /// Feed a key event. Appendable keys are ignored for text capture (ProcessText
        /// handles those via TextInput); only Enter/Return completes a scan.
        /// WPF raises TextInput for the same typed characters, which is the sole
        /// consumer of them.
        /// </summary>
        public void ProcessKey(KeyEventArgs e)
        {
          if(e == null)
          return;
          // Bare modifier key taps — Alt, Shift or Ctrl pressed alone — are pure
          // operator navigation (e.g. entering the POS-menu hotkeys in the
          // cashier shell). They are never scanner input, and must NOT clear the
          // accumulated buffer; otherwise tapping Alt right before the scanner
          // emits its trigger Enter silently discards the whole scan.
          if(IsModifierKey(e.Key))
          return;
          // Alt or Ctrl is held -> ALT/CTRL+letter / +digit are POS menu and
          // dialog hotkeys (e.g. ALT+P = Price Check, ALT+Z = Employee
          // Performance), never scanner data. They must never accumulate into the
          // buffer nor ever trigger a scan. A scanner does not send an OS-level
          // Alt/Ctrl press at all, so this leaves the scanner path untouched.
       
          if((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control)) != 0)
          {
            Reset();
            return;
          }

          if(e.Key == Key.Return || e.Key == Key.Return)
          {
            // Only swallow the Enter when this buffer actually qualifies as a scan.
            // A sub-MinBarcodeLength buffer (a plain short note flushed by an Enter
            // tap) is NOT a scan, so its Enter must reach the focused control - the
            // customer search box consumes Enter to run its keyword search. The
            // Alt-held guard above already routes ALT+Enter (MENU -> Weigh Sale)
            // away from the buffer, so this swallow can never steal that hotkey.
            if(QualifiesAsScan(buffer.Length, maxGapMs))
            e.Handled = true;
            // Runs even for a buffer that does not qualify, so a short typed run is always
            // discarded on Enter.
            Complete();
            return;
          }

          // Navigation / edit keys (Backspace, Delete, Tab, arrows, Home, End,
          // PageUp, PageDown, Insert, Win/Apps) are never emitted by a barcode
          // scanner. If one lands here it is deliberate UI navigation, so drop any
          // partially-typed buffer - this also protects a glass scanner-entry box
          // where the operator fixes a code with Backspace. WPF raises TextInput
          // *after* KeyDown for appendable keys, so the Return above still sees a
          // complete buffer and Complete() fires before the TextBox gains text.
          if(IsNonTextKey(e.Key))
          {
            Reset();
          }
         
        }

        /// <summary>Feed committed text from TextInput (strings, typed).</summary>
        public void ProcessText(string text)
        {
            if(string.IsNullOrEmpty(text))
            return;

            // Alt or Ctrl held -> never scanner data (see ProcessKey).
            if((Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control)) != 0)
            {
              Reset();
              return;
            }

            // A control or whitespace character must kill any in-flight buffer and trigger nothing.
            foreach(char ch in text)
            {
              if(char.IsControl(ch) || char.IsWhiteSpace(ch))
              {
                Reset();                     // clear in-flight buffer
                return;
              }
            }

            // UTC keeps the gap maths clear of local clock shifts.
            DateTime now = DateTime.UtcNow;

            // Track the LARGEST inter-character gap seen in the buffer. A scanner
            // has no long gap; a human typist almost always does. Scan detection
            // requires every gap to fit inside the hard limit.
            if(buffer.Length == 0)
            {
              // The first character has no predecessor, so it contributes no gap.
              maxGapMs = 0;
            }
            else
            {

              // Example: characters at 0, 10 and 35 ms give gaps of 10 and 25, so maxGapMs is 25.
              double gap = (now - lastKeyTimeUtc).TotalMilliseconds;
              if(gap > maxGapMs)maxGapMs = gap;
            }

            lastKeyTimeUtc = now;

            buffer.Append(text);

            // Stop then Start restarts the countdown, so completion fires 200 ms after the last
            // character, not the first.
            idleTimer.Stop();
            idleTimer.Start();
        }

        private void IdleTimer_Tick(object sender, EventArgs e)
        {
            Complete();
        }

        private static bool QualifiesAsScan(int length, double largestGapMs)
        {
            // Example: "1234" with every gap at 150 ms or less qualifies. Three characters never
            // do, and a single 151 ms gap rejects any length.
            return length >= MinBarcodeLength
                && largestGapMs <= MaxInterKeyGapMs;
        }

        private void Complete()
        {
            idleTimer.Stop();

            // Take a snapshot and clear the state before raising the event, so a handler that
            // feeds new input starts from an empty buffer.
            string code = buffer.ToString();
            double gap = maxGapMs;
            buffer.Length = 0;
            maxGapMs = 0;
            lastKeyTimeUtc = DateTime.MinValue;

            bool accepted = QualifiesAsScan(code.Length, gap);
            // An empty buffer, such as a bare Enter, logs nothing.
            if(code.Length > 0)
            {
              POSApp.ApplicationModules.Logging.ApplicationLogger.Info(
              "CCD1111 COMPLETE accepted=" + accepted
              + " len=" + code.Length
              + " maxGap=" + (int)System.Math.Min(gap, 99999)
              + " limit=" + MaxInterKeyGapMs
              + (accepted ? " buf='" + code + "'" : ""));
            }

            if(!accepted)
            return;

            // The local copy keeps an unsubscribe between the null check and the call from causing
            // a null call.
            Action<string> handler = BarcodeScanned;
            if(handler!=null)
            handler(code);
        }

        // --- low-level classification ---------------------------------------

        /// <summary>Modifier-key codes the user presses alone — never scanner data.</summary>
        private static bool IsModifierKey(Key key)
        {
            return key == Key.LeftShift || key == Key.RightShift
                || key == Key.LeftCtrl || key == Key.RightCtrl
                || key == Key.LeftAlt || key == Key.RightAlt
                || key == Key.System || key == Key.Capital
                || key == Key.NumLock;
        }

        /// <summary>
        /// Navigation / edit codes a barcode scanner never emits: Backspace, Delete,
        /// Tab, arrows, Home / End, PageUp / PageDown, Insert, Space, F1-F24, Win / Apps, Escape.
        /// </summary>
        private static bool IsNonTextKey(Key key)
        {
            switch(key)
            {
                case Key.Back:
                case Key.Tab:
                case Key.Escape:
                case Key.Delete:
                case Key.Insert:
                case Key.Space:
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:
                case Key.Home:
                case Key.End:
                case Key.Prior: // Page Up
                case Key.Next: // Page Down
                    return true;
            }

            // This relies on F1 to F24 being contiguous in the Key enum.
            if(key >= Key.F1 && key <= Key.F24) return true;
            if(key == Key.LWin || key == Key.RWin || key == Key.Apps) return true;

            return false;
        }

        /// <summary>Clear any buffered scan input.</summary>
        public void Reset()
        {
            // Stopping the timer prevents a stale tick from completing an already-cleared buffer.
            idleTimer.Stop();
            buffer.Length = 0;
            maxGapMs = 0;
            lastKeyTimeUtc = DateTime.MinValue;
        }

    }
}

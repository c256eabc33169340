/*
 * A watermark text box for touch screens. A touch entering it starts the on-screen keyboard
 * process, and its height is fixed at 30. Pressing Return moves keyboard focus to the next control
 * in tab order instead of being handled as text input.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp
{
    public class TouchRadWatermarkTextBox : RadWatermarkTextBox
    {
        public TouchRadWatermarkTextBox()
        {
            TouchEnter += RadWatermarkTextBox_TouchEnter;
            // Set in the constructor, so a Height given in markup or a style setter takes
            // precedence over this default.
            Height = 30;
            this.PreviewKeyDown += TouchRadWatermarkTextBox_PreviewKeyDown;
        }
        private void RadWatermarkTextBox_TouchEnter(object sender, TouchEventArgs e)
        {
            System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }

        private void TouchRadWatermarkTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            // If the sender is not a TextBox, the key press is ignored and passes through
            // unchanged.
            if (txtBox != null)
            {
                if (e.Key == Key.Return)
                {
                    // The event is not marked handled, so the Return key still reaches the control
                    // after focus moves.
                    txtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
    }
}

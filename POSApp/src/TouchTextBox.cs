/*
 * A plain WPF TextBox prepared for touch screens. A touch entering it starts the on-screen
 * keyboard process, and it gets a fixed height of 30, vertical centering and 5-unit padding.
 * Pressing Return moves focus to the next control in tab order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp
{
    public class TouchTextBox : TextBox
    {
        public TouchTextBox()
        {
            TouchEnter += RadWatermarkTextBox_TouchEnter;
            Height = 30;
            VerticalAlignment = VerticalAlignment.Center;
            // 5 units on every side; with a height of 30 this leaves about 20 units for the text
            // line.
            Padding = new Thickness(5);
            this.PreviewKeyDown += TouchRadWatermarkTextBox_PreviewKeyDown;
        }
        private void RadWatermarkTextBox_TouchEnter(object sender, TouchEventArgs e)
        {
            System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }

        private void TouchRadWatermarkTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            // The cast guards the handler; if the sender is not a TextBox, nothing happens.
            if (txtBox != null)
            {
                if (e.Key == Key.Return)
                {
                    txtBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace POSApp.Controls
{
    /// <summary>
    /// On-screen keyboard for touch terminals: its keys type into the text box that has the
    /// keyboard focus. The keys never take the focus themselves.
    /// </summary>
    public class TouchScreenKeyboard1 : UserControl
    {
        private static readonly string[] KeyRows =
        {
            "1234567890",
            "QWERTYUIOP",
            "ASDFGHJKL-",
            "ZXCVBNM,.'"
        };

        public TouchScreenKeyboard1()
        {
            var panel = new StackPanel();
            foreach (string row in KeyRows)
            {
                var keys = new UniformGrid { Rows = 1 };
                foreach (char key in row)
                {
                    keys.Children.Add(CreateKey(key.ToString(), key.ToString()));
                }
                panel.Children.Add(keys);
            }
            var lastRow = new UniformGrid { Rows = 1 };
            lastRow.Children.Add(CreateKey("Space", " "));
            lastRow.Children.Add(CreateKey("Back", null));
            panel.Children.Add(lastRow);
            Content = panel;
        }

        private Button CreateKey(string caption, string text)
        {
            var button = new Button { Content = caption, Focusable = false, MinHeight = 40, Margin = new Thickness(2) };
            button.Click += (sender, e) => Type(text);
            return button;
        }

        /// <summary>
        /// Inserts the text at the caret of the focused text box; null deletes the character
        /// before the caret (or the selection).
        /// </summary>
        private static void Type(string text)
        {
            var textBox = Keyboard.FocusedElement as TextBox;
            if (textBox == null)
                return;
            if (text != null)
            {
                textBox.SelectedText = text;
                textBox.CaretIndex = textBox.SelectionStart + textBox.SelectionLength;
                textBox.SelectionLength = 0;
            }
            else if (textBox.SelectionLength > 0)
            {
                textBox.SelectedText = string.Empty;
            }
            else if (textBox.CaretIndex > 0)
            {
                int caret = textBox.CaretIndex;
                textBox.Text = textBox.Text.Remove(caret - 1, 1);
                textBox.CaretIndex = caret - 1;
            }
        }
    }
}

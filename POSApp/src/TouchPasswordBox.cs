/*
 * A password box that starts the Windows touch keyboard program, from a fixed path, whenever a
 * touch enters it.
 */
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp
{
    public class TouchPasswordBox : RadPasswordBox
    {
        public TouchPasswordBox()
        {
            TouchEnter += RadWatermarkTextBox_TouchEnter;
        }
        private void RadWatermarkTextBox_TouchEnter(object sender, TouchEventArgs e)
        {
            System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }
    }
}

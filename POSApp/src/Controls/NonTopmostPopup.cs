/*
 * Once a popup opens, a Win32 SetWindowPos call removes its native window from the topmost band,
 * so it no longer floats over other applications.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Interop;

namespace POSApp.Controls
{
    /// <summary>
    /// A Popup that stays above its own window only, not above other programs' windows.
    /// </summary>
    public class NonTopmostPopup : Popup
    {
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        /// <summary>
        /// These flags keep the popup's position and size and stop it from taking activation.
        /// </summary>
        private const uint SWP_NOACTIVATE = 0x0010;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // Without a child there is no window handle, so nothing is changed.
            var source = Child == null ? null : PresentationSource.FromVisual(Child) as HwndSource;
            if (source != null)
                SetWindowPos(source.Handle, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
        }
    }
}

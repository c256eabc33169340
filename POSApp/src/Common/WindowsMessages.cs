/*
 * Win32 window message ids as int properties, for comparing with incoming messages. The 512 of
 * WM_MOUSEMOVE equals 0x0200.
 */
namespace POSApp.Common
{
    public class WindowsMessages
    {
        public static int WM_MOUSEACTIVATE { get { return 0x21; } }

        public static int WM_NCMOUSEMOVE { get { return 0x00A0; } }

        public static int WM_SYSCHAR { get { return 0x0106; } }

        public static int WM_MOUSEWHEEL { get { return 0x020A; } }

        public static int WM_MOUSEMOVE { get { return 512; } }

    }
}

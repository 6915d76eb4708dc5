/*
 * Declares Win32 window-creation interop for the HUD. It has user32 imports for default message
 * handling, class registration and extended window creation, plus winUser.h layouts and flags.
 * Window creation itself goes through CustomWindow, which is kept in a static field.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Point = System.Drawing.Point;

namespace ZenreVex.Hud.Helpers
{
    public partial class CreateWindowExHelper
    {
        /// <summary>
        /// Static, so each CreateWindow call replaces the window built by the previous call.
        /// </summary>
        private static CustomWindow _window;

        [DllImport("user32.dll")]
        private static extern IntPtr DefWindowProc(IntPtr hWnd, uint uMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// RegisterClassEx returns an ATOM, which is a 16-bit value, hence U2 marshalling. A zero
        /// return means registration failed.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.U2)]
        private static extern short RegisterClassEx([In] ref WNDCLASSEX lpwcx);

        /// <summary>
        /// SetLastError lets a caller read the failure reason through Marshal.GetLastWin32Error
        /// after a zero handle comes back.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "CreateWindowEx", SetLastError = true)]
        private static extern IntPtr CreateWindowEx(WindowStylesEx dwExStyle,
           [MarshalAs(UnmanagedType.LPStr)] string lpClassName,
           [MarshalAs(UnmanagedType.LPStr)] string lpWindowName, WCStyles dwStyle, int x, int y,
           int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance,
           IntPtr lpParam);

        /// <param name="area">area of the video screen</param>
        public static IntPtr CreateWindow(string title, string windowClass, IntPtr parentHwnd, Rect area)
        {
            // The window is built from the class name, title and parent handle. The handle
            // returned to the caller is IntPtr.Zero.
            _window = new CustomWindow(windowClass, title, parentHwnd);
            return IntPtr.Zero;
        }

        private static short MyRegisterClass(string windowClass)
        {
            WNDCLASSEX wndClass2 = new WNDCLASSEX();
            WNDCLASSEX wndClass = new WNDCLASSEX();

            wndClass = wndClass2;
            // RegisterClassEx checks cbSize against the structure size, so it must be set before
            // the call.
            wndClass.cbSize = Marshal.SizeOf(typeof(WNDCLASSEX));
            wndClass.lpszClassName = windowClass;
            // The class is registered against the instance handle of this assembly's module.
            wndClass.hInstance = Marshal.GetHINSTANCE(typeof(CreateWindowExHelper).Module);

            return RegisterClassEx(ref wndClass);
        }

        private static IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam, ref bool propagate)
        {
            return IntPtr.Zero;
        }

        #region From winUser.h

        /// <summary>
        /// Field order and widths follow the native WNDCLASSEX, because sequential layout is what
        /// lets it marshal by ref.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct WNDCLASSEX
        {
            [MarshalAs(UnmanagedType.U4)]
            public int cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public int style;
            public IntPtr lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpszMenuName;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpszClassName;
            public IntPtr hIconSm;

            /// <summary>
            /// Returns a zeroed structure with only cbSize filled, ready for the caller to set the
            /// remaining fields.
            /// </summary>
            public static WNDCLASSEX Build()
            {
                return new WNDCLASSEX { cbSize = Marshal.SizeOf(typeof(WNDCLASSEX)) };
            }
        }

        /// <summary>
        /// These are bit flags that are combined with OR. Members equal to zero (LEFT, LTRREADING,
        /// RIGHTSCROLLBAR) are the defaults, so adding them changes nothing.
        /// </summary>
        [Flags]
        public enum WindowStylesEx : uint
        {
            WS_EX_ACCEPTFILES       = 0x00000010u,
            WS_EX_APPWINDOW         = 0x00040000u,
            WS_EX_CLIENTEDGE        = 0x00000200u,
            WS_EX_COMPOSITED        = 0x02000000u,
            WS_EX_CONTEXTHELP       = 0x00000400u,
            WS_EX_CONTROLPARENT     = 0x00010000u,
            WS_EX_DLGMODALFRAME     = 0x00000001u,
            WS_EX_LAYERED           = 0x00080000,
            WS_EX_LAYOUTRTL         = 0x00400000u,
            WS_EX_LEFT              = 0x00000000u,
            WS_EX_LEFTSCROLLBAR     = 0x00004000u,
            WS_EX_LTRREADING        = 0x00000000u,
            WS_EX_MDICHILD          = 0x00000040u,
            WS_EX_NOACTIVATE        = 0x08000000u,
            WS_EX_NOINHERITLAYOUT   = 0x00100000u,
            WS_EX_NOPARENTNOTIFY    = 0x00000004u,
            /// <summary>
            /// Composite values: OVERLAPPEDWINDOW is 0x100 | 0x200 = 0x300, and PALETTEWINDOW is
            /// 0x100 | 0x80 | 0x8 = 0x188.
            /// </summary>
            WS_EX_OVERLAPPEDWINDOW  = (WS_EX_WINDOWEDGE | WS_EX_CLIENTEDGE),
            WS_EX_PALETTEWINDOW     = (WS_EX_WINDOWEDGE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST),
            WS_EX_RIGHT             = 0x00001000u,
            WS_EX_RIGHTSCROLLBAR    = 0x00000000u,
            WS_EX_RTLREADING        = 0x00002000u,
            WS_EX_STATICEDGE        = 0x00020000u,
            WS_EX_TOOLWINDOW        = 0x00000080u,
            WS_EX_TOPMOST           = 0x00000008u,
            WS_EX_TRANSPARENT       = 0x00000020u,
            WS_EX_WINDOWEDGE        = 0x00000100u
        }

        #endregion
    }
}

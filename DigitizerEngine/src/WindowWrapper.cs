/*
 * Exposes the current process's main window handle as an IWin32Window for APIs that take a window
 * owner.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace DigitizerEngine
{
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper()
        {
            // Captured once here, so later window changes are not seen.
            IntPtr hwnd = Process.GetCurrentProcess().MainWindowHandle;
            this.hwnd = hwnd;
        }
        private IntPtr hwnd;
        public virtual IntPtr Handle
        {
            get 
            {
                return hwnd;
            }
        }
    }
}

using System;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// Tells whether the user has left the program alone. The first use hooks Application.Idle and
    /// a message filter on the calling (UI) thread: mouse and keyboard messages make the program
    /// busy, and it counts as idle again once the message loop has gone idle with no input for
    /// InputQuietMs.
    /// </summary>
    public static class ApplicationIdleTimer
    {
        public delegate void ApplicationIdleEventHandler(ApplicationIdleEventArgs e);

        public class ApplicationIdleEventArgs : EventArgs
        {
        }

        private const int InputQuietMs = 500;

        private static bool hooked;
        private static volatile bool loopIdle;
        private static int lastInput = Environment.TickCount;
        private static ApplicationIdleEventHandler applicationIdle;

        public static bool IsIdle
        {
            get
            {
                Hook();
                return loopIdle && unchecked(Environment.TickCount - lastInput) >= InputQuietMs;
            }
        }

        public static event ApplicationIdleEventHandler ApplicationIdle
        {
            add { Hook(); applicationIdle += value; }
            remove { applicationIdle -= value; }
        }

        private static void Hook()
        {
            if (hooked)
            {
                return;
            }
            hooked = true;
            Application.AddMessageFilter(new InputFilter());
            Application.Idle += new EventHandler(Application_Idle);
        }

        private static void Application_Idle(object sender, EventArgs e)
        {
            loopIdle = true;
            ApplicationIdleEventHandler handler = applicationIdle;
            if (handler != null)
            {
                handler(new ApplicationIdleEventArgs());
            }
        }

        private class InputFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                // WM_KEYFIRST..WM_KEYLAST, WM_MOUSEFIRST..WM_MOUSELAST, WM_NCMOUSEMOVE..WM_NCXBUTTONDBLCLK
                if ((m.Msg >= 0x100 && m.Msg <= 0x109) || (m.Msg >= 0x200 && m.Msg <= 0x20E) ||
                    (m.Msg >= 0xA0 && m.Msg <= 0xAD))
                {
                    loopIdle = false;
                    lastInput = Environment.TickCount;
                }
                return false;
            }
        }
    }
}

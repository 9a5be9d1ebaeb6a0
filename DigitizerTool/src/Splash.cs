using System;
using System.Drawing;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// A small borderless window with the program name shown while the main window is built.
    /// ShowSplash shows it without blocking, on the calling (UI) thread; Fadeout, called from
    /// any thread, fades it out and closes it.
    /// </summary>
    public class Splash : Form
    {
        private static Splash splash;
        private static readonly object sync = new object();

        private Timer fadeTimer;
        private double fadeStep;

        private Splash(int fadeMs)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.MidnightBlue;
            ForeColor = Color.White;
            ClientSize = new Size(360, 140);

            Label name = new Label();
            name.Text = "Film Digitizer Tool";
            name.Font = new Font("Verdana", 16F, FontStyle.Bold);
            name.TextAlign = ContentAlignment.MiddleCenter;
            name.SetBounds(0, 30, 360, 40);
            Controls.Add(name);

            Label loading = new Label();
            loading.Text = "Loading\u2026";
            loading.Font = new Font("Verdana", 9F);
            loading.TextAlign = ContentAlignment.MiddleCenter;
            loading.SetBounds(0, 80, 360, 24);
            Controls.Add(loading);

            // Steps of 50 ms bring the opacity from 1 to 0 in about fadeMs.
            fadeStep = fadeMs > 50 ? 50.0 / fadeMs : 1.0;
            fadeTimer = new Timer();
            fadeTimer.Interval = 50;
            fadeTimer.Tick += new EventHandler(fadeTimer_Tick);
        }

        /// <summary>
        /// Shows the splash once; later calls while it is shown do nothing.
        /// </summary>
        public static void ShowSplash(int fadeMs)
        {
            lock (sync)
            {
                if (splash != null)
                {
                    return;
                }
                splash = new Splash(fadeMs);
            }
            splash.Show();
            // No message loop runs yet, so let the window appear and paint now.
            Application.DoEvents();
        }

        /// <summary>
        /// Safe to call from any thread, more than once, or when no splash was shown.
        /// </summary>
        public static void Fadeout()
        {
            Splash s;
            lock (sync)
            {
                s = splash;
                splash = null;
            }
            if (s == null || s.IsDisposed)
            {
                return;
            }

            if (s.InvokeRequired)
            {
                s.BeginInvoke(new MethodInvoker(s.StartFade));
            }
            else
            {
                s.StartFade();
            }
        }

        private void StartFade()
        {
            if (!IsDisposed)
            {
                fadeTimer.Start();
            }
        }

        private void fadeTimer_Tick(object sender, EventArgs e)
        {
            if (Opacity > fadeStep)
            {
                Opacity -= fadeStep;
            }
            else
            {
                fadeTimer.Stop();
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                fadeTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

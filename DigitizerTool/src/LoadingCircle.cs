/*
 * Draws an animated busy indicator. A Windows Forms timer ticks on the UI thread; each tick
 * advances the head spoke by one and asks for a repaint. OnPaint then draws every spoke from the
 * current fields, with an alpha that falls off behind the head. Every setter clamps its value and
 * invalidates so the next paint uses it, and Active only starts or stops the timer. The timer is
 * created in the constructor and released in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// A ring of spokes around the control's centre; while Active, the darkest spoke turns one
    /// step every RotationSpeed milliseconds and the others fade behind it.
    /// </summary>
    public class LoadingCircle : Control
    {
        public enum StylePresets
        {
            IE7
        }

        private Timer timer;
        private Color color = Color.DarkGray;
        private int innerCircleRadius = 8;
        private int outerCircleRadius = 10;
        /// <summary>
        /// Used as the modulo divisor in both the tick and OnPaint, which is why its setter never
        /// lets it drop below 1.
        /// </summary>
        private int numberSpoke = 12;
        private int spokeThickness = 2;
        /// <summary>
        /// Index of the head spoke; after each tick it lies in 0..numberSpoke-1.
        /// </summary>
        private int progress;
        private StylePresets stylePreset = StylePresets.IE7;

        public bool Active
        {
            get { return timer.Enabled; }
            set
            {
                timer.Enabled = value;
                // Repaints at once, so stopping switches every spoke to the inactive shade without
                // waiting for a tick.
                Invalidate();
            }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; Invalidate(); }
        }

        public int InnerCircleRadius
        {
            get { return innerCircleRadius; }
            set { innerCircleRadius = Math.Max(0, value); Invalidate(); }
        }

        public int OuterCircleRadius
        {
            get { return outerCircleRadius; }
            set { outerCircleRadius = Math.Max(0, value); Invalidate(); }
        }

        public int NumberSpoke
        {
            get { return numberSpoke; }
            set { numberSpoke = Math.Max(1, value); Invalidate(); }
        }

        public int SpokeThickness
        {
            get { return spokeThickness; }
            set { spokeThickness = Math.Max(1, value); Invalidate(); }
        }

        /// <summary>
        /// Timer interval in milliseconds between two steps of the turn.
        /// </summary>
        public int RotationSpeed
        {
            get { return timer.Interval; }
            set { timer.Interval = Math.Max(1, value); }
        }

        /// <summary>
        /// Setting a preset applies its spoke count, thickness and radii.
        /// </summary>
        public StylePresets StylePreset
        {
            get { return stylePreset; }
            set
            {
                stylePreset = value;
                if (value == StylePresets.IE7)
                {
                    // The fields are written directly, so the single Invalidate below covers all
                    // four changes.
                    numberSpoke = 24;
                    spokeThickness = 4;
                    innerCircleRadius = 8;
                    outerCircleRadius = 9;
                }
                Invalidate();
            }
        }

        public LoadingCircle()
        {
            // Double buffering with all painting in WM_PAINT avoids flicker on each tick's
            // repaint; ResizeRedraw keeps the ring centred when the size changes.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor, true);
            timer = new Timer();
            timer.Interval = 100;
            timer.Tick += new EventHandler(timer_Tick);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Wraps to the first spoke, e.g. with 24 spokes 23 becomes 0.
            progress = (progress + 1) % numberSpoke;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            PointF centre = new PointF(Width / 2f, Height / 2f);

            for (int i = 0; i < numberSpoke; i++)
            {
                // The spoke at 'progress' is the head; each one behind it is lighter. An
                // inactive circle shows every spoke at the faintest shade.
                int behind = (progress - i + numberSpoke) % numberSpoke;
                // Multiplying before dividing keeps integer precision; with 12 spokes, behind 0
                // gives 255, behind 6 gives 155 and behind 11 gives 72, so the alpha stays above
                // 55.
                int alpha = timer.Enabled ? 255 - behind * 200 / numberSpoke : 55;
                // Subtracting a quarter turn puts spoke 0 at the top, and since screen y grows
                // downward, increasing i goes clockwise.
                double angle = 2 * Math.PI * i / numberSpoke - Math.PI / 2;
                float cos = (float)Math.Cos(angle);
                float sin = (float)Math.Sin(angle);

                using (Pen pen = new Pen(Color.FromArgb(alpha, color), spokeThickness))
                {
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    // Each spoke runs along its angle from the inner to the outer radius; the IE7
                    // preset's 8 to 9 makes a 1-pixel line that the round caps at thickness 4 turn
                    // into a short rounded stroke.
                    g.DrawLine(pen,
                        centre.X + innerCircleRadius * cos, centre.Y + innerCircleRadius * sin,
                        centre.X + outerCircleRadius * cos, centre.Y + outerCircleRadius * sin);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

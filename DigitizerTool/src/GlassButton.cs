using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Digitizer_Tool.Extended_controls;
using Digitizer_Tool.Properties;

namespace Digitizer_Tool.Control_tool
{
    /// <summary>
    /// A button drawn as rounded glass: BackColor is the glass colour, the upper half shines, and
    /// GlowColor lights the lower half while the mouse is over it.
    /// </summary>
    public class GlassButton : Button
    {
        private const int Radius = 6;

        private Color glowColor = Color.White;
        private Color innerBorderColor = Color.Transparent;
        private Color outerBorderColor = Color.Transparent;
        private bool hover;
        private bool pressed;

        public Color GlowColor
        {
            get { return glowColor; }
            set { glowColor = value; Invalidate(); }
        }

        public Color InnerBorderColor
        {
            get { return innerBorderColor; }
            set { innerBorderColor = value; Invalidate(); }
        }

        public Color OuterBorderColor
        {
            get { return outerBorderColor; }
            set { outerBorderColor = value; Invalidate(); }
        }

        public GlassButton()
        {
            // OnPaint draws every pixel. Double buffering avoids flicker, and ResizeRedraw
            // repaints the whole shape on every resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Black;
            ForeColor = Color.White;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = false;
            // Dragging off the button drops the pressed look even while the mouse button is still
            // held.
            pressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        // A pointer already inside when the button appears gives no MouseEnter, only moves.
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!hover)
            {
                hover = true;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                pressed = true;
                Invalidate();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Only the left button sets pressed, but any release clears it.
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // The corners outside the rounded shape show the parent's colour.
            Color back = Parent != null ? Parent.BackColor : SystemColors.Control;
            // Only an opaque parent colour is used for the corners; a translucent one makes them
            // MidnightBlue instead.
            g.Clear(back.A == 255 ? back : Color.MidnightBlue);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // One pixel is taken off the width and height so the outer border's right and bottom
            // strokes stay inside the client area.
            Rectangle outer = new Rectangle(0, 0, Width - 1, Height - 1);
            Rectangle inner = Rectangle.Inflate(outer, -1, -1);
            Color glass = pressed ? ControlPaint.Dark(BackColor) : BackColor;

            using (GraphicsPath path = RoundedRectangle.Create(outer, Radius))
            {
                // The body runs from a pale tint of the glass colour down to a deeper one, so the
                // button stands out on a background of the same colour.
                using (LinearGradientBrush brush = new LinearGradientBrush(outer,
                    Blend(glass, 0.75), Blend(glass, 0.35), LinearGradientMode.Vertical))
                {
                    g.FillPath(brush, path);
                }

                // Glow on the lower half while hovered, shine on the upper half always.
                if (hover && Enabled)
                {
                    // Height - Height / 2 keeps the odd pixel: a height of 25 gives a band from
                    // row 12 that is 13 rows tall.
                    Rectangle lower = new Rectangle(0, Height / 2, Width, Height - Height / 2);
                    using (LinearGradientBrush glow = new LinearGradientBrush(lower,
                        Color.FromArgb(0, glowColor), Color.FromArgb(170, glowColor), LinearGradientMode.Vertical))
                    {
                        // The clip keeps the glow inside the rounded corners. It is reset so the
                        // shine, borders and text are not clipped.
                        g.SetClip(path);
                        g.FillRectangle(glow, lower);
                        g.ResetClip();
                    }
                }

                // The shine is inset by one pixel to sit inside the border. Its radius is one
                // smaller to match that inset.
                Rectangle upper = new Rectangle(1, 1, Width - 2, Height / 2);
                using (GraphicsPath shinePath = RoundedRectangle.Create(upper, Radius - 1))
                using (LinearGradientBrush shine = new LinearGradientBrush(upper,
                    Color.FromArgb(170, Color.White), ControlColors.Shine, LinearGradientMode.Vertical))
                {
                    g.FillPath(shine, shinePath);
                }

                using (GraphicsPath innerPath = RoundedRectangle.Create(inner, Radius - 1))
                using (Pen pen = new Pen(innerBorderColor))
                {
                    g.DrawPath(pen, innerPath);
                }

                using (Pen pen = new Pen(outerBorderColor))
                {
                    g.DrawPath(pen, path);
                }
            }

            Color text = Enabled ? ForeColor : SystemColors.GrayText;
            TextRenderer.DrawText(g, Text, Font, ClientRectangle, text,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);

            if (Focused && ShowFocusCues)
            {
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(ClientRectangle, -3, -3));
            }
        }

        // Mixes the colour with white; amount 0 keeps it, 1 gives white.
        private static Color Blend(Color c, double amount)
        {
            // Alpha is dropped, so the result is always opaque. For black, amount 0.75 gives 191
            // per channel and 0.35 gives 89.
            return Color.FromArgb(
                (int)(c.R + (255 - c.R) * amount),
                (int)(c.G + (255 - c.G) * amount),
                (int)(c.B + (255 - c.B) * amount));
        }
    }
}

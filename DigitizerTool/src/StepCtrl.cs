using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Digitizer_Tool.Extended_controls;
using Digitizer_Tool.Properties;

namespace Digitizer_Tool
{
    /// <summary>
    /// One step of the wizard list at the left of the main window. Enabled means the step is
    /// reached: it gets a bright marker, a light band and the ForeColor text; a disabled step is
    /// drawn dimmed. Everything is drawn in OnPaint, so it looks the same whatever Enabled does to
    /// child controls.
    /// </summary>
    public class StepCtrl : UserControl
    {
        private string lable = "";

        public string Lable
        {
            get { return lable; }
            set
            {
                lable = value ?? "";
                Invalidate();
            }
        }

        public StepCtrl()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(163, 24);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            int d = Math.Max(4, Height / 2);
            Rectangle marker = new Rectangle(4, (Height - d) / 2, d, d);

            if (Enabled)
            {
                using (GraphicsPath band = RoundedRectangle.Create(new Rectangle(0, 0, Width - 1, Height - 1), Height / 2))
                using (SolidBrush brush = new SolidBrush(ControlColors.Shine))
                {
                    g.FillPath(brush, band);
                }
                using (SolidBrush brush = new SolidBrush(ControlColors.StepReached))
                {
                    g.FillEllipse(brush, marker);
                }
                using (Pen pen = new Pen(Color.White))
                {
                    g.DrawEllipse(pen, marker);
                }
            }
            else
            {
                using (Pen pen = new Pen(ControlColors.StepDimmed, 2))
                {
                    g.DrawEllipse(pen, marker);
                }
            }

            Rectangle text = new Rectangle(marker.Right + 6, 0, Width - marker.Right - 6, Height);
            TextRenderer.DrawText(g, lable, Font, text, Enabled ? ForeColor : ControlColors.StepDimmed,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }
    }
}

using System.Drawing;
using System.Windows.Forms;
using Digitizer_Tool.Properties;

namespace Digitizer_Tool.Control_tool
{
    /// <summary>
    /// The application title drawn in white with a drop shadow in the main window's top bar.
    /// </summary>
    public class AppTitle : UserControl
    {
        private string title = "";

        /// <summary>
        /// Takes an assembly full name ("Film Digitizer Tool, Version=...") and shows the part
        /// before the first comma; a text without a comma is shown whole.
        /// </summary>
        public string SetTitle
        {
            set
            {
                string text = value ?? "";
                int comma = text.IndexOf(',');
                title = comma >= 0 ? text.Substring(0, comma) : text;
                Invalidate();
            }
        }

        public AppTitle()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor, true);
            ForeColor = Color.White;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextFormatFlags flags = TextFormatFlags.Left | TextFormatFlags.VerticalCenter |
                                    TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            Rectangle r = ClientRectangle;
            r.Offset(2, 2);
            TextRenderer.DrawText(e.Graphics, title, Font, r, ControlColors.TitleShadow, flags);
            TextRenderer.DrawText(e.Graphics, title, Font, ClientRectangle, ForeColor, flags);
        }
    }
}

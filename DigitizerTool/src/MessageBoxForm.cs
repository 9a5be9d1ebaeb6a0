/*
 * Builds a modal message dialog in code. The constructor picks an optional system icon, measures
 * the text with word wrap and places the label beside the icon. It then lays out one button per
 * answer in a right-aligned row and sizes the window to fit. Each button's DialogResult closes the
 * dialog with that answer, which ShowMessage returns through ShowDialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// The program's own message box: the title as caption, the system icon, the text and one
    /// button per answer the MessageBoxButtons value allows.
    /// </summary>
    public class MessageBoxForm : Form
    {
        public MessageBoxForm(string title, string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Color.White;
            Font = new Font("Microsoft Sans Serif", 8.25F);

            int left = 12;
            Icon systemIcon = IconOf(icon);
            if (systemIcon != null)
            {
                PictureBox picture = new PictureBox();
                picture.Image = systemIcon.ToBitmap();
                picture.SizeMode = PictureBoxSizeMode.AutoSize;
                picture.Location = new Point(12, 16);
                Controls.Add(picture);
                // The text starts after the icon plus a 12-pixel gap, e.g. a 32-pixel icon gives
                // left = 56.
                left = 12 + systemIcon.Width + 12;
            }

            // Lines wider than 420 pixels wrap.
            Size textSize = TextRenderer.MeasureText(text ?? "", Font, new Size(420, 0), TextFormatFlags.WordBreak);
            Label message = new Label();
            message.Text = text;
            message.SetBounds(left, 16, textSize.Width + 8, textSize.Height + 4);
            Controls.Add(message);

            DialogResult[] results = ResultsOf(buttons);
            // The buttons sit 16 pixels below the taller of the text and 32 pixels, so a one-line
            // message still clears the icon.
            int bottom = 16 + System.Math.Max(textSize.Height, 32) + 16;
            // The window is wide enough for the text block plus margin, or for the button row at
            // 81 pixels each (75 for the button, 6 for the gap) plus 12; three buttons need at
            // least 255.
            int width = System.Math.Max(left + textSize.Width + 20, results.Length * 81 + 12);
            // The last button's right edge lands at x + (n-1)*81 + 75 = width - 6, leaving a
            // 6-pixel right margin.
            int x = width - results.Length * 81;

            foreach (DialogResult result in results)
            {
                Button button = new Button();
                // The caption is the enum name in capitals, e.g. OK or CANCEL.
                button.Text = result.ToString().ToUpper();
                button.DialogResult = result;
                button.Size = new Size(75, 23);
                button.Location = new Point(x, bottom);
                button.BackColor = SystemColors.Control;
                Controls.Add(button);
                x += 81;

                // The first button in the row (OK, Yes, Abort or Retry) answers Enter.
                if (AcceptButton == null)
                {
                    AcceptButton = button;
                }
                // Escape answers Cancel, or with a single button that button.
                if (result == DialogResult.Cancel || results.Length == 1)
                {
                    CancelButton = button;
                }
            }

            // The height is the button row's top, plus 23 for the button, plus 12 of margin.
            ClientSize = new Size(width, bottom + 23 + 12);
        }

        /// <summary>
        /// Shows the box modally and returns the answer; closing it with the caption box returns
        /// Cancel.
        /// </summary>
        public DialogResult ShowMessage()
        {
            return ShowDialog();
        }

        /// <summary>
        /// The default case covers OK and any value not listed, so there is always at least one
        /// button.
        /// </summary>
        private static DialogResult[] ResultsOf(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    return new DialogResult[] { DialogResult.OK, DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new DialogResult[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel:
                    return new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new DialogResult[] { DialogResult.Yes, DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new DialogResult[] { DialogResult.Retry, DialogResult.Cancel };
                default:
                    return new DialogResult[] { DialogResult.OK };
            }
        }

        /// <summary>
        /// Null, for None or any unlisted value, means no picture is added and the text starts at
        /// 12.
        /// </summary>
        private static Icon IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Information:
                    return SystemIcons.Information;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                default:
                    return null;
            }
        }
    }
}

using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// Shows a text above an image read from a file (relative to the current folder). Without the
    /// file only the text is shown.
    /// </summary>
    public class PictureForm : Form
    {
        private Image image;

        public PictureForm(string text, string imageFile)
        {
            Text = "Film Digitizer Tool";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            BackColor = Color.White;

            // Lines wider than 600 pixels wrap.
            Size textSize = TextRenderer.MeasureText(text ?? "", Font, new Size(600, 0), TextFormatFlags.WordBreak);
            Label label = new Label();
            label.Text = text;
            label.SetBounds(12, 12, textSize.Width + 8, textSize.Height + 4);
            Controls.Add(label);

            int width = textSize.Width + 32;
            int height = textSize.Height + 28;

            if (File.Exists(imageFile))
            {
                // A copy, so the file is not kept open while the form is shown.
                using (Image file = Image.FromFile(imageFile))
                {
                    image = new Bitmap(file);
                }
                PictureBox picture = new PictureBox();
                picture.Image = image;
                picture.SizeMode = PictureBoxSizeMode.AutoSize;
                picture.Location = new Point(12, height);
                Controls.Add(picture);
                width = System.Math.Max(width, image.Width + 24);
                height += image.Height + 12;
            }

            ClientSize = new Size(width, height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && image != null)
            {
                image.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

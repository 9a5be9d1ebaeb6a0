using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// Program name, version and the current task; OK closes it.
    /// </summary>
    public class AboutBox : Form
    {
        /// <summary>
        /// mainTaskDetail is shown as passed in. The label has fixed bounds, so longer text is cut
        /// off rather than growing the box.
        /// </summary>
        public AboutBox(string mainTaskDetail)
        {
            AssemblyName assembly = Assembly.GetExecutingAssembly().GetName();

            // Name and version come from the executing assembly, so they follow this tool's
            // assembly and not the engine's.
            Text = "About " + assembly.Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(340, 150);

            Label name = new Label();
            name.Text = assembly.Name;
            name.Font = new Font("Verdana", 12F, FontStyle.Bold);
            name.SetBounds(16, 16, 308, 24);
            Controls.Add(name);

            Label version = new Label();
            version.Text = "Version " + assembly.Version;
            version.SetBounds(16, 46, 308, 20);
            Controls.Add(version);

            Label task = new Label();
            task.Text = mainTaskDetail;
            task.SetBounds(16, 70, 308, 36);
            Controls.Add(task);

            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(249, 115, 75, 23);
            ok.Click += delegate { Close(); };
            Controls.Add(ok);
            // OK is both the accept and the cancel button, so Enter and Escape also close the box.
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}

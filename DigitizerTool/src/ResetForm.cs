using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// The picture shown on the main panel while the digitizer resets; the main form gives it its
    /// background image.
    /// </summary>
    public class ResetForm : UserControl
    {
        public ResetForm()
        {
            DoubleBuffered = true;
        }
    }
}

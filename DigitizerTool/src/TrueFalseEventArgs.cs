using System;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// Used to pass information about whether a button was clicked or not, or other values of the like.
    /// </summary>
    public class TrueFalseEventArgs : EventArgs
    {
        /// <summary>
        /// A variable to stor the value of the status.  True if a button was clicked, False if it wasn't.
        /// </summary>
        private bool value;

        /// <summary>
        /// Lets the caller get and set the value of the status.
        /// </summary>
        public bool Value
        {
            // Defaults to false, so an unset instance reads as a button that was not clicked.
            get
            {
                return value;
            }
            set
            {
                // The field shares its name with the setter's implicit parameter, so this.value is
                // required to store anything.
                this.value = value;
            }
        }
    }
}

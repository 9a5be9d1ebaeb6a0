using System;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// Used to pass information about whether an email was sent or not.
    /// </summary>
    public class EmailEventArgs : EventArgs
    {
        /// <summary>
        /// A variable to stor the value of the status.  True if an email was sucessfully senr, False if it wasn't.
        /// </summary>
        private bool send;

        /// <summary>
        /// Lets the caller get and set the value of the status.
        /// </summary>
        public bool Send
        {
            // The field starts as false, so a handler that reads Send before anyone sets it sees
            // the same result as a failed send.
            get
            {
                return send;
            }
            set
            {
                send = value;
            }
        }
    }
}

using System;

namespace Digitizer_Tool
{
    /// <summary>
    /// Used to send and receive a message about whether enter was pressed or not, and what value
    /// was in the function's parameter text field.
    /// </summary>
    public class EnterEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the variable sent by a function as a parameter.
        /// </summary>
        private string value;

        /// <summary>
        /// Indicates whether a button comes from the ParameterList or not.
        /// </summary>
        private bool buttonRequest;

        /// <summary>
        /// A string value holding the variable sent in the function's parameter field.
        /// </summary>
        public string Value
        {
            // May return null when no text was set; handlers should check before using the string.
            get
            {
                return value;
            }
            set
            {
                // The parameter named value hides the field of the same name, so this.value is
                // needed; without it the setter would assign the argument to itself.
                this.value = value;
            }
        }

        /// <summary>
        /// Defaults to false, so a request that never sets this is treated as not coming from the
        /// ParameterList.
        /// </summary>
        public bool ButtonRequest
        {
            get
            {
                return buttonRequest;
            }
            set
            {
                buttonRequest = value;
            }
        }
    }
}

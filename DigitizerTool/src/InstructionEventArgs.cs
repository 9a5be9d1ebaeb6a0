using System;

namespace Digitizer_Tool
{
    /// <summary>
    /// Used to pass information about whether the instructions have been confirmed as ready.
    /// </summary>
    public class InstructionEventArgs : EventArgs
    {
        /// <summary>
        /// This value checks whether the ready checkbox has been checked or not.
        /// </summary>
        private bool ready;

        /// <summary>
        /// This is the getter and setter for ready.
        /// </summary>
        public bool Ready
        {
            // False until set, so an instance made without setting this reports the instructions
            // as not confirmed ready.
            get
            {
                return ready;
            }
            set
            {
                ready = value;
            }
        }
    }
}

using System;

namespace Digitizer_Tool
{
    /// <summary>
    /// This class lets the caller get and set status messages, to pass information between
    /// functions.
    /// </summary>
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// This variable stores the main section of the message in the message area.
        /// </summary>
        private string mainMessage;

        /// <summary>
        /// This variable stores the secondary section of the message.
        /// </summary>
        private string subMessage;

        /// <summary>
        /// The variable that holds an additional check message.
        /// </summary>
        private string checkMessage;

        /// <summary>
        /// The variable to specify a popup window that can be shown when a message should be
        /// highlighted. False = don't 'switch' the variable (make window visible), true = make window
        /// become 'visible'.
        /// </summary>
        private bool pfLable;

        /// <summary>
        /// Specifies whether to show the message below the help button,
        /// or in the general message area in the middle of the window.  False shows in the sticky lable area
        /// true shows the in general message area.
        /// </summary>
        private bool infoLable;

        /// <summary>
        /// True to show the Contact Tech Support button, false to hide it.
        /// </summary>
        private bool showContactButton;

        /// <summary>
        /// Lets the caller access and set the value of the storage variable.
        /// </summary>
        public string MainMessage
        {
            // Null unless set through this property or the three-argument constructor; the
            // parameterless constructor leaves every string null and every flag false.
            get
            {
                return mainMessage;
            }
            set
            {
                mainMessage = value;
            }
        }

        /// <summary>
        /// Lets the caller get and set the value of the subMessage.
        /// </summary>
        public string SubMessage
        {
            get
            {
                return subMessage;
            }
            set
            {
                subMessage = value;
            }
        }

        /// <summary>
        /// Lets the caller get and set the value of the checkMessage.
        /// </summary>
        public string CheckMessage
        {
            // The three-argument constructor never sets this, so it stays null unless assigned
            // here.
            get
            {
                return checkMessage;
            }
            set
            {
                checkMessage = value;
            }
        }

        /// <summary>
        /// Lets the caller get and set the value of the pfLable.  Used for popup windows.
        /// </summary>
        public bool PfLable
        {
            get
            {
                return pfLable;
            }
            set
            {
                pfLable = value;
            }
        }

        /// <summary>
        /// Lets the caller get and set the value of the infoLable.  Used to determine where to display
        /// information to the user (either in the message box, or under the help button).
        /// </summary>
        public bool InfoLable
        {
            // False places the message in the sticky label area under the help button, true in the
            // general message area; an unset instance therefore goes to the sticky area.
            get
            {
                return infoLable;
            }
            set
            {
                infoLable = value;
            }
        }

        /// <summary>
        /// Lets the caller get and set the value of 'show contact buton'.
        /// </summary>
        public bool ShowContactButton
        {
            // Defaults to false, so the contact button stays hidden unless a sender sets this
            // explicitly.
            get
            {
                return showContactButton;
            }
            set
            {
                showContactButton = value;
            }
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public MessageEventArgs()
        {

        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="mainMessage">Whatever is in this variable will show in the main message area.</param>
        /// <param name="subMessage">Whatever is in this variable will be a popup message.</param>
        /// <param name="pf">True to show the popup, false to hide it.</param>
        public MessageEventArgs(string mainMessage, string subMessage, bool pf)
        {
            // Constructor parameters share names with the fields, so the this. prefix decides
            // which one is written.
            this.mainMessage = mainMessage;
            this.subMessage = subMessage;
            // InfoLable, CheckMessage and ShowContactButton are not set here and keep their
            // defaults, so a message built this way always goes to the sticky label area with no
            // contact button.
            this.pfLable = pf;
        }

    }
}

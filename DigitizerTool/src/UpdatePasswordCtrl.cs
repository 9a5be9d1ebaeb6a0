/*
 * Passes a typed passcode on to the instruction's handlers. Each text change raises
 * InstructionParameterCheck, or InstructionParameterClear once the box is emptied. Enter raises
 * the check with ButtonRequest set. The constructor wires the row to its PackageForm: the command
 * goes into the invoker, the status control follows the check and command, and the form's
 * EnableUpdateControl requests switch the whole row on or off.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Digitizer_Tool
{
    /// <summary>
    /// The passcode row: the typed passcode goes to the instruction's check, Enter asks for the
    /// UPDATE button, and the change command is put into the execute invoker.
    /// </summary>
    public class UpdatePasswordCtrl : UserControl
    {
        public delegate void InstructionParameterCheckHandler(object sender, EnterEventArgs e);
        public event InstructionParameterCheckHandler InstructionParameterCheck;
        public event InstructionParameterCheckHandler InstructionParameterClear;

        private Label labelPasscode;
        private TextBox textPasscode;
        private StatusCtrl statusCtrl;

        /// <summary>
        /// InitializeComponent must run first, because FollowTask is called on statusCtrl, which it
        /// creates.
        /// </summary>
        public UpdatePasswordCtrl(PackageForm packageForm, CheckInstruction check, InstructionCommand command, DigitizerInvorker invorker)
        {
            InitializeComponent();
            invorker.AddCommand(command);

            statusCtrl.FollowTask(packageForm, check, command);
            packageForm.EnableUpdateControl += new PackageForm.RequestTrueFalseHandler(EnableUpdateControl);
        }

        private void textPasscode_TextChanged(object sender, EventArgs e)
        {
            // An empty box hides the status and raises the clear event instead of the check, so an
            // empty passcode is never sent to be checked.
            if (textPasscode.Text == "")
            {
                statusCtrl.ShowStatus = false;
                OnInstructionParameter(InstructionParameterClear, false);
            }
            else
                OnInstructionParameter(InstructionParameterCheck, false);
        }

        private void textPasscode_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty box raises nothing, so ButtonRequest is true only for a non-empty
            // passcode.
            if (e.KeyCode == Keys.Enter && textPasscode.Text != "")
                OnInstructionParameter(InstructionParameterCheck, true);
        }

        /// <summary>
        /// The arguments carry the text as it is now. An event with no subscribers is null, and
        /// raising it then does nothing.
        /// </summary>
        private void OnInstructionParameter(InstructionParameterCheckHandler handler, bool buttonRequest)
        {
            EnterEventArgs e = new EnterEventArgs();
            e.Value = textPasscode.Text;
            e.ButtonRequest = buttonRequest;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Enabled on a UserControl also disables its children, so the text box, label and status
        /// control go off together.
        /// </summary>
        private void EnableUpdateControl(object sender, TrueFalseEventArgs e)
        {
            Enabled = e.Value;
        }

        private void InitializeComponent()
        {
            labelPasscode = new Label();
            textPasscode = new TextBox();
            statusCtrl = new StatusCtrl();
            SuspendLayout();
            labelPasscode.Name = "labelPasscode";
            labelPasscode.Location = new Point(0, 5);
            labelPasscode.Size = new Size(120, 17);
            labelPasscode.Text = "New passcode:";
            textPasscode.Name = "textPasscode";
            textPasscode.Location = new Point(120, 2);
            textPasscode.Size = new Size(180, 21);
            textPasscode.TextChanged += new EventHandler(textPasscode_TextChanged);
            textPasscode.KeyDown += new KeyEventHandler(textPasscode_KeyDown);
            statusCtrl.Dock = DockStyle.Right;
            BackColor = Color.White;
            ForeColor = Color.DarkBlue;
            Controls.Add(labelPasscode);
            Controls.Add(textPasscode);
            Controls.Add(statusCtrl);
            Size = new Size(520, 26);
            ResumeLayout(false);
        }
    }
}

/*
 * Builds one row of the task list, either a fixed header or a live task row. The header
 * constructor fills four labels and sets a bold font. The task constructor adds the command to the
 * shared invoker and lets StatusCtrl follow the check's and command's message events. It also
 * subscribes to the package form's EnableUpdateControl, so the row's Enabled follows that form's
 * requests until Dispose removes the handler. Setting Title also fills the before column from the
 * digitizer's current values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DigitizerEngine;

namespace Digitizer_Tool
{
    /// <summary>
    /// One row of the task list: the header row (title, before, after, status) or a task row that
    /// puts its command into the execute invoker and shows the check and the run's result.
    /// </summary>
    public class UpdateMessageCtrl : UserControl
    {
        private Label labelTitle;
        private Label labelBefore;
        private Label labelAfter;
        private StatusCtrl statusCtrl;

        private InstructionCommand command;
        private DigitizerInvorker invorker;
        private PackageForm packageForm;

        public string Title
        {
            set
            {
                labelTitle.Text = value;
                // Only the titles Firmware, DSP, MCB, FPGA, LUT and Feeder give a value; for
                // example "LUT" shows Info.Instance.LutVer, and any other title leaves the column
                // empty.
                labelBefore.Text = CurrentValue(value);
            }
        }

        public string After
        {
            set { labelAfter.Text = value; }
        }

        /// <summary>
        /// A display-only row shows its values but runs nothing.
        /// </summary>
        public bool DisplayOnly
        {
            set
            {
                // Setting false changes nothing; true takes back the command that the task
                // constructor added to the invoker.
                if (value)
                    invorker.ClearCommand(command);
            }
        }

        /// <summary>
        /// The header row.
        /// </summary>
        public UpdateMessageCtrl(string title, string before, string after, string status)
        {
            InitializeComponent();
            Font font = new Font("Verdana", 8.25F, FontStyle.Bold);
            labelTitle.Font = labelBefore.Font = labelAfter.Font = font;
            labelTitle.Text = title;
            labelBefore.Text = before;
            labelAfter.Text = after;
            statusCtrl.Status = status;
            statusCtrl.StatusFont = font;
        }

        /// <summary>
        /// A task row: the command is added to the invoker that START runs.
        /// </summary>
        public UpdateMessageCtrl(PackageForm packageForm, CheckInstruction check, InstructionCommand command, DigitizerInvorker invorker)
        {
            InitializeComponent();
            this.command = command;
            this.invorker = invorker;
            // Each task row is added to the invoker here, so START runs it unless DisplayOnly is
            // later set true.
            invorker.AddCommand(command);

            statusCtrl.FollowTask(packageForm, check, command);
            // Kept so Dispose can remove the handler; the header row leaves it null, so its
            // Dispose skips that step.
            this.packageForm = packageForm;
            packageForm.EnableUpdateControl += new PackageForm.RequestTrueFalseHandler(EnableUpdateControl);
        }

        protected override void Dispose(bool disposing)
        {
            // A new delegate over the same method and target removes the earlier subscription,
            // because delegates compare by target and method.
            if (disposing && packageForm != null)
                packageForm.EnableUpdateControl -= new PackageForm.RequestTrueFalseHandler(EnableUpdateControl);
            base.Dispose(disposing);
        }

        /// <summary>
        /// The digitizer's current version of the part a download changes.
        /// </summary>
        private static string CurrentValue(string function)
        {
            Info info = Info.Instance;
            switch (function)
            {
                case "Firmware": return info.Fw;
                case "DSP": return info.DspFw;
                case "MCB": return info.MotorBdFw;
                case "FPGA": return info.FpgaVer;
                case "LUT": return info.LutVer;
                case "Feeder": return info.Feeder;
                default: return "";
            }
        }

        private void EnableUpdateControl(object sender, TrueFalseEventArgs e)
        {
            // Enabled on this row also governs its child labels and status control.
            Enabled = e.Value;
        }

        private void InitializeComponent()
        {
            labelTitle = new Label();
            labelBefore = new Label();
            labelAfter = new Label();
            statusCtrl = new StatusCtrl();
            SuspendLayout();
            labelTitle.Location = new Point(0, 3);
            labelTitle.Size = new Size(150, 17);
            labelBefore.Location = new Point(150, 3);
            labelBefore.Size = new Size(80, 17);
            labelAfter.Location = new Point(230, 3);
            labelAfter.Size = new Size(80, 17);
            statusCtrl.Dock = DockStyle.Right;
            BackColor = Color.White;
            ForeColor = Color.DarkBlue;
            Controls.Add(labelTitle);
            Controls.Add(labelBefore);
            Controls.Add(labelAfter);
            Controls.Add(statusCtrl);
            Size = new Size(520, 22);
            ResumeLayout(false);
        }
    }
}

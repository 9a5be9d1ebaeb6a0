/*
 * Guides the user through digitizer connection troubleshooting steps in response to engine status
 * messages. The constructor subscribes to the EngineState singleton; each status message then
 * hides the control, shows it, or reveals the next step checkbox. Clicking a step records its text
 * in troubleShootStep.Step and disables that box, and most steps raise RefreshDigitizer so the
 * host retries; the engine's next failure message then brings up the following step. The last step
 * asks a yes/no question that either triggers another refresh or asks the host to show a contact
 * button. UI changes coming from UpdateState are queued with BeginInvoke through EHandler.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DigitizerEngine;

namespace Digitizer_Tool {
    public partial class DigitizerConnectionTroubleShoot : UserControl {
        #region State handling
        /// <summary>
        /// Holds the status title and the list of steps taken; assigning a new object makes later
        /// clicks append to that object.
        /// </summary>
        public ConnectionTroubleShootStep TroubleShootStep {
            get { return troubleShootStep; }
            set { troubleShootStep = value; }
        }

        /// <summary>
        /// Created up front so the click handlers can call Step.Add without first creating the
        /// record.
        /// </summary>
        private ConnectionTroubleShootStep troubleShootStep = new ConnectionTroubleShootStep();

        #endregion

        public delegate void RequestTrueFalseHandler(object sender, TrueFalseEventArgs e);
        public delegate void SimpleMessageHandler(object sender, EventArgs e);
        public delegate void MessageHandler(object sender, MessageEventArgs e);
        /// <summary>
        /// Raised through the On* methods below, which do nothing when no handler is attached;
        /// without subscribers, clicks only record steps and change visibility.
        /// </summary>
        public event RequestTrueFalseHandler RequestContactFormButton;
        public event SimpleMessageHandler ClearSubMessages;
        public event MessageHandler RefreshDigitizer;
        public event MessageHandler UpdateSubMessage;

        public DigitizerConnectionTroubleShoot() {
            InitializeComponent();

            EngineState engineState = EngineState.Instance;
            // UpdateState handles calls from any thread: it queues its UI changes with BeginInvoke
            // whenever InvokeRequired is true.
            engineState.UpdateState += new EngineState.StateEventHandler(this.UpdateState);         
        }

        /// <summary>
        /// Matches status messages by exact string equality, so any change to the engine's wording
        /// stops the matching branch from running.
        /// </summary>
        private void UpdateState(object sender, StateEventArgs e) {
            if ( troubleShootStep.Title != e.statusMsg ) {
                troubleShootStep.Title = e.statusMsg;
            }
            
            // Hide the troubleshooting UserControl when the initialization fails.
            if ((e.state == ENGINE_STATE.INITIALIZE_FAIL) && this.InvokeRequired) {
                // The array matches EHandler's (sender, CheckBox) parameters; HideHandler ignores
                // the checkbox.
                object[] args = { null, step0 };

                // Hide the control
                this.BeginInvoke(new EHandler(this.HideHandler), args);
            } 

            // Show the troubleshooting UserControl if there is a driver problem during the initialization.
            if (e.statusMsg == "Cannot find a GARTEDOR film digitizer device driver.") {
                // Blocks the calling thread for half a second before the show is queued.
                System.Threading.Thread.Sleep(500);

                // The control is shown only for calls from a non-UI thread; a call on the UI
                // thread shows nothing here.
                if (this.InvokeRequired) {
                    object[] args = { null, step0 };

                    // Set visibile the control
                    this.BeginInvoke(new EHandler(this.ShowHandler), args);
                }
            }

            if ((e.statusMsg == "Unable to find a GARTEDOR digitizer.") || 
                (e.statusMsg == "Cannot find a GARTEDOR digitizer.") ||
                (e.statusMsg == "Cannot fill in digitizer capabilities.") ||
                (e.statusMsg == "Cannot fill in digitizer information.")) {

                // Picks the step after the last one clicked, because clicking a step disables its
                // box. Example: if step1 and step2 are disabled but step3 is enabled, step3 is
                // shown; once step3 is also disabled, step4 is shown.
                CheckBox box = null;
                // Troubleshooting steps
                if (!step3.Enabled) {
                    box = step4;
                } else if (!step2.Enabled) {
                    box = step3;
                } else if (!step1.Enabled) {
                    box = step2;
                } else {
                    box = step1;
                    // When no step has been taken and the call runs on the UI thread, a refresh is
                    // requested instead of showing step1.
                    if (!this.InvokeRequired) {
                        OnRefreshDigitizer(null, null);
                    }
                }

                if (this.InvokeRequired) {
                    // ShowHandler also shows the help button when the chosen box is step4.
                    object[] args = { null, box };

                    // Set visibile the control
                    this.BeginInvoke(new EHandler(this.ShowHandler), args);
                } 
            }

            // This message ends troubleshooting; the host is told that no options remain.
            if (e.statusMsg == "Warmup or normalization error.  Aborting all tasks.  Please, contact GARTEDOR technical support.") {
                MessageEventArgs args = new MessageEventArgs();
                args.SubMessage = "Exhausted digitizer connection troubleshooting options.";
                OnUpdateSubMessage(this, args);
            }
        }

        /// <summary>
        /// Signature used with BeginInvoke; the arguments are passed as an object array.
        /// </summary>
        public delegate void EHandler(object sender, CheckBox c);

        /// <summary>
        /// Makes the whole control visible first, then the given step; a null box shows only the
        /// control.
        /// </summary>
        private void ShowHandler(object sender, CheckBox c) {
            this.Visible = true;

            if (c != null) {
                c.Visible = true;
                if (c == step4) {
                    butHelpSti.Visible = true;
                }
            }
        }

        private void HideHandler(object sender, CheckBox c) {
            this.Visible = false;
        }

        private void step0_Click(object sender, EventArgs e) {
            // Keep track of the troubleshooting step performed by user.
            troubleShootStep.Step.Add(step0.Text);
            // Opens the download location from settings with the shell, then reveals the
            // connection-help button.
            Process.Start(Settings.Default.StiDriverDownload);
            step0.Enabled = false;
            butHelpConnection.Visible = true;
            OnRefreshDigitizer(null, null);
        }

        private void step1_Click(object sender, EventArgs e) {
            // Keep track of the troubleshooting step performed by user.
            troubleShootStep.Step.Add(step1.Text);

            // UpdateState reads this disabled state to choose the next step, so the box must be
            // disabled before the refresh.
            step1.Enabled = false;
            OnRefreshDigitizer(null, null);
        }

        private void step2_Click(object sender, EventArgs e) {            
            // Keep track of the troubleshooting step performed by user.
            troubleShootStep.Step.Add(step2.Text);

            step2.Enabled = false;
            OnRefreshDigitizer(null, null);
        }

        private async void step3_Click(object sender, EventArgs e) {
            // Keep track of the troubleshooting step performed by user.
            troubleShootStep.Step.Add(step3.Text);

            // The box is disabled before the wait, so a matching failure message that arrives
            // during that minute already selects step4.
            step3.Enabled = false;
            
            // Wait 1 min - give time for the digitizer to initialize after power it back; the
            // window keeps answering meanwhile.
            await Task.Delay(60000);
            OnRefreshDigitizer(null, null);
        }

        private void step4_Click(object sender, EventArgs e) {
            // Keep track of the troubleshooting step performed by user.
            troubleShootStep.Step.Add(step4.Text);

            step4.Enabled = false;
            
            // Display Window Computer Management
            Process pc = new Process();
            pc.StartInfo.FileName = "compmgmt.msc";
            pc.Start();
            // WaitForExit runs on the UI thread, so the control stays frozen until the Computer
            // Management window is closed; only then does the yes/no question appear.
            pc.WaitForExit();
            pc.Dispose();

            labelStep4.Visible = true;
            checkYes.Visible = true;
            checkrNo.Visible = true;
        }

        private void checkYes_CheckedChanged(object sender, EventArgs e) {
            // The two boxes mirror each other. Each handler sets the other box to the opposite
            // value, and because setting Checked to its current value raises no event, one round
            // of updates is enough. When the user switches from No to Yes, this line runs the No
            // handler, which clears sub-messages before the new one below is posted.
            checkrNo.Checked = !checkYes.Checked;
            actionYes.Visible = checkYes.Checked;

            if (checkYes.Checked) {
                // Keep track of the troubleshooting step performed by user.
                troubleShootStep.Step.Add("Refresh Digitizer");

                MessageEventArgs args = new MessageEventArgs();
                args.SubMessage = "Trying to connect to a GARTEDOR digitizer.";
                OnUpdateSubMessage(this, args);
                TrueFalseEventArgs args2 = new TrueFalseEventArgs();
                args2.Value = false;
                OnRequestContactFormButton(this, args2);
                // Hides the contact button and retries the connection after the user confirms the
                // device is listed.
                OnRefreshDigitizer(null, null);
            }
        }

        private void checkrNo_CheckedChanged(object sender, EventArgs e) {
            // Shows the power-cycle and email labels together only while No is checked.
            repower.Visible = email1.Visible = email2.Visible = checkrNo.Checked;
            checkYes.Checked = !checkrNo.Checked;
            actionNo.Visible = checkrNo.Checked;
            actionYes.Visible = !checkrNo.Checked;
            // Runs on every change, including an uncheck caused by choosing Yes.
            OnClearSubMessages(this, null);

            if (checkrNo.Checked) {
                // Keep track of the troubleshooting step performed by user.
                troubleShootStep.Step.Add("Send Email");

                MessageEventArgs args = new MessageEventArgs();
                args.SubMessage = "Exhausted digitizer connection troubleshooting options.";
                OnUpdateSubMessage(this, args);
                TrueFalseEventArgs args2 = new TrueFalseEventArgs();
                args2.Value = true;
                // Asks the host to show the contact button once all options are used up.
                OnRequestContactFormButton(this, args2);
            }
        }
        
        /// <summary>
        /// The On* raisers forward sender and arguments unchanged; callers pass null for the
        /// RefreshDigitizer arguments.
        /// </summary>
        protected void OnRequestContactFormButton(object sender, TrueFalseEventArgs e) {
            if (RequestContactFormButton != null) {
                RequestContactFormButton(sender, e);
            }
        }

        protected void OnClearSubMessages(object sender, EventArgs e) {
            if (ClearSubMessages != null) {
                ClearSubMessages(sender, e);
            }
        }

        protected void OnUpdateSubMessage(object sender, MessageEventArgs e) {
            if (UpdateSubMessage != null) {
                UpdateSubMessage(sender, e);
            }
        }

        protected void OnRefreshDigitizer(object sender, MessageEventArgs e) {
            if (RefreshDigitizer != null) {
                RefreshDigitizer(sender, e);
            }
        }

        private void butHelpConnection_Click(object sender, EventArgs e) {
            // Keep track of the troubleshooting step performed by user.
            troubleShootStep.Step.Add("Open help connection diagram");
        }

        private void butHelpSti_Click(object sender, EventArgs e) {
            // Keep track of the troubleshooting step performed by user.
            troubleShootStep.Step.Add("Open Computer Management dialog box");

            // Shown modally, then disposed once the dialog closes.
            PictureForm pf = new PictureForm("Follow the steps described in the diagram.", "Computer Management.bmp"); 
            pf.ShowDialog();
            pf.Dispose();
        }

        private void DigitizerConnectionTroubleShoot_FontChanged(object sender, EventArgs e) {
            // Fixes the font whatever font the parent passes down; setting an equal font again
            // would raise this event again under Mono.
            Font font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            if (!font.Equals(Font))
                Font = font;
        }
    }
}

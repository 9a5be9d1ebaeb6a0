using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DigitizerEngine;

namespace Digitizer_Tool
{
    /// <summary>
    /// Connects to the digitizer when it is first shown: waits for the digitizer to answer, fills
    /// its capabilities and information, then raises ENGINE_STATE.INITIAL. When no digitizer
    /// answers it asks for the connection troubleshooting.
    /// </summary>
    public class ConnectDigitizer : UserControl
    {
        public delegate void RequestTroubleShootHandler(object sender, EventArgs e);
        public event RequestTroubleShootHandler RequestTroubleShoot;

        private bool retry;
        private bool digitizerTools;
        private LoadingCircle waitCircle;
        private Label message;

        /// <summary>
        /// True keeps trying until a digitizer answers; false gives up after Connect.attempCount
        /// tries.
        /// </summary>
        public bool Retry
        {
            get { return retry; }
            set { retry = value; }
        }

        /// <summary>
        /// True when the host starts AutoConnectDigitizer itself; false connects when shown.
        /// </summary>
        public bool DigitizerTools
        {
            get { return digitizerTools; }
            set { digitizerTools = value; }
        }

        public ConnectDigitizer()
        {
            waitCircle = new LoadingCircle();
            waitCircle.StylePreset = LoadingCircle.StylePresets.IE7;
            waitCircle.Color = Color.MediumTurquoise;
            waitCircle.Location = new Point(0, 0);
            waitCircle.Size = new Size(30, 22);

            message = new Label();
            message.AutoSize = true;
            message.ForeColor = Color.DarkBlue;
            message.Location = new Point(34, 4);

            BackColor = Color.White;
            Size = new Size(520, 24);
            Controls.Add(waitCircle);
            Controls.Add(message);

            EngineState.Instance.UpdateState += new EngineState.StateEventHandler(UpdateState);
            Load += new EventHandler(ConnectDigitizer_Load);
        }

        private void ConnectDigitizer_Load(object sender, EventArgs e)
        {
            if (digitizerTools)
                return;

            // Posted, so that the form's own Load has subscribed to the engine state first.
            BeginInvoke((MethodInvoker)delegate
            {
                Thread connect = new Thread(AutoConnectDigitizer);
                connect.IsBackground = true;
                connect.Start();
            });
        }

        /// <summary>
        /// Runs on its own thread; every result is reported through EngineState.
        /// </summary>
        public void AutoConnectDigitizer()
        {
            EngineState engine = EngineState.Instance;
            Function function = new Function();

            // Hides the troubleshooting steps while the digitizer is tried again.
            engine.SetNewState(this, ENGINE_STATE.INITIALIZE_FAIL, "Trying to connect to a GARTEDOR digitizer.");

            int attempt = 0;
            while (function.WaitDigitizerReady() != 0)
            {
                if (!retry && ++attempt >= Connect.attempCount)
                {
                    // The troubleshooting control is put on the form first, so that it can show
                    // its next step when the state below arrives.
                    OnRequestTroubleShoot(this, new StateEventArgs(ENGINE_STATE.disconnect, "Unable to find a GARTEDOR digitizer."));
                    if (IsHandleCreated)
                        Invoke((MethodInvoker)delegate { });
                    engine.SetNewState(this, ENGINE_STATE.disconnect, "Unable to find a GARTEDOR digitizer.");
                    return;
                }
                Thread.Sleep(500);
            }

            engine.SetNewState(this, ENGINE_STATE.HWPROCESS, "Reading the digitizer's capabilities and information . . .");
            if (!Capability.Instance.FillDigitizerCap())
            {
                engine.SetNewState(this, ENGINE_STATE.error, "Cannot fill in digitizer capabilities.");
                return;
            }
            Info info = Info.Instance;
            if (!info.FillDigitizerInfo())
            {
                engine.SetNewState(this, ENGINE_STATE.error, "Cannot fill in digitizer information.");
                return;
            }

            engine.SetNewState(this, ENGINE_STATE.INITIAL, string.Format("Connected to the {0} digitizer, serial number {1}.", info.ModelName, info.SerialNo));
        }

        protected void OnRequestTroubleShoot(object sender, EventArgs e)
        {
            if (RequestTroubleShoot != null)
                RequestTroubleShoot(sender, e);
        }

        /// <summary>
        /// Shows the connection state; the circle turns while the digitizer is being tried.
        /// </summary>
        private void UpdateState(object sender, StateEventArgs e)
        {
            if (sender != this || !IsHandleCreated)
                return;

            BeginInvoke((MethodInvoker)delegate
            {
                message.Text = e.statusMsg;
                waitCircle.Active = (e.state == ENGINE_STATE.INITIALIZE_FAIL || e.state == ENGINE_STATE.HWPROCESS);
                waitCircle.Visible = waitCircle.Active;
            });
        }
    }
}

/*
 * Runs a step-by-step service session for a connected film digitizer inside one borderless window.
 * The constructor prepares the report folders, deletes leftover attachment files and picks the
 * main task from Settings.Default.OpenModule. Load then reads the instruction sets from
 * PackageInstruction.xml, subscribes to engine state changes and probes MAPI to decide whether
 * reports are mailed or only opened. Engine callbacks can arrive off the UI thread and are
 * marshalled with BeginInvoke. On INITIAL, DigitizerUpdateState writes a digitizer snapshot and
 * leads to PackageRequestAvailableCheck, which loads the matching packages into a PackageForm
 * whose events drive the messages and the START button. Finishing runs through
 * RunTasksSuccessfullyMessage, DONE and a background reset that closes the form, while
 * disableClosing blocks closing during busy engine states.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Digitizer_Tool.Support_Tool;
using DigitizerEngine;
using Microsoft.VisualBasic.FileIO;
using NativeUsbLib;

namespace Digitizer_Tool
{
    public class DigitizerToolForm : Form
    {
        /// <summary>
        /// These delegate shapes are used only with BeginInvoke, to move engine and sub-form
        /// callbacks onto the UI thread.
        /// </summary>
        public delegate void InvorkeDigiitzerStateHandler(object sender, StateEventArgs e);
        public delegate void InvorkeMessageEventHandler(object sender, MessageEventArgs e);
        public delegate void RequestExecuteHandler(object sender, EventArgs e);
        /// <summary>
        /// The layout must match the Win32 RECT that SystemParametersInfo fills, so the field order
        /// left, top, right, bottom has to stay as it is.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
        /// <summary>
        /// ReleaseCapture and SendMessage are used together in DigitizerToolForm_MouseMove so the
        /// borderless form can be dragged from anywhere in its client area.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);
        /// <summary>
        /// Copies pixels from the form's device context into a bitmap for CaptureScreenGUI.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
        [DllImport("user32.dll")]
        private static extern int SystemParametersInfo(int uiAction, int uiParam, ref RECT pvParam, int fWinIni);
        /// <summary>
        /// MAPIInitialize and MAPIUninitialize serve only as a probe in Load that sets
        /// mailServerExists.
        /// </summary>
        [DllImport("MAPI32.DLL", EntryPoint = "MAPIInitialize", CharSet = CharSet.Ansi)]
        private static extern int MAPIInitialize(IntPtr lpMapiInit);
        [DllImport("MAPI32.DLL", EntryPoint = "MAPIUninitialize", CharSet = CharSet.Ansi)]
        private static extern void MAPIUninitialize();
        private const int SPI_GETWORKAREA = 48;
        public const int SM_CXSCREEN = 0;
        public const int SM_CYSCREEN = 1;
        /// <summary>
        /// Posting WM_NCLBUTTONDOWN with HT_CAPTION makes Windows treat a client-area press as a
        /// press on the title bar, which starts a window move.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 161;
        public const int HT_CAPTION = 2;
        /// <summary>
        /// Starts true and is cleared only when the MAPI probe in Load fails. It chooses between
        /// SendReport and OpenReport and changes the contact text shown after status tasks.
        /// </summary>
        private bool mailServerExists = true;
        /// <summary>
        /// Filled by SystemParametersInfo in the constructor. desktopSize is derived from it and
        /// used by TopMostPos for centring.
        /// </summary>
        private RECT rtDesktop;
        public Size desktopSize;
        /// <summary>
        /// Replaced in the constructor by Settings.Default.MainMessage and read by position, so the
        /// order of that setting's entries matters.
        /// </summary>
        private StringCollection mainMessageList = new StringCollection();
        private IContainer components = null;
        private PictureBox pictureLogo;
        private StepCtrl stepCtrl4;
        private StepCtrl stepCtrl3;
        private StepCtrl stepCtrl2;
        private StepCtrl stepCtrl1;
        private Panel panelMain;
        private Label digitizerSN;
        private Label digitizerModel;
        private Label labelSerialNumber;
        private Label labelModel;
        private Panel panelTask;
        private Panel panelMsg;
        private MessageCtrl mainMessageCtrl;
        private ListBox listSubMessage;
        private BackgroundWorker backgroundWorker;
        private System.Windows.Forms.Timer timer;
        private Button btnClose;
        private Button btnMinimize;
        private Button btnAbout;
        private Digitizer_Tool.Control_tool.GlassButton butSendOpenReport;
        private Digitizer_Tool.Control_tool.GlassButton butStart;
        private Digitizer_Tool.Control_tool.GlassButton butResetDigitizer;
        private Digitizer_Tool.Control_tool.AppTitle appTitle;
        private Digitizer_Tool.Support_Tool.SyntaxRichTextBox rtbMedTech;
        private ResetForm resetForm;
        private Digitizer_Tool.Control_tool.GlassButton btnGoback;
        private Digitizer_Tool.Control_tool.GlassButton btnContactForm;
        /// <summary>
        /// Incremented on each Application.Idle and reset to zero by timer_Tick while the
        /// application is not idle. App_Idle reports once the count reaches 100.
        /// </summary>
        private int idleCounter = 0;
        private ConnectDigitizer connectDigitizer;
        private DigitizerConnectionTroubleShoot troubleShootForm;
        private ContactForm contactForm;
        private PackageForm packageForm;
        /// <summary>
        /// Deserialized from PackageInstruction.xml in Load. It stays null if that load fails, and
        /// PackageRequestAvailableCheck reads its Update, Password and Status lists.
        /// </summary>
        private Digitizer digitizer;
        /// <summary>
        /// Set from OpenModule in the constructor. If no value matches, it keeps the enum's zero
        /// value.
        /// </summary>
        private MainTask mainTask;
        /// <summary>
        /// Entry of Settings.Default.MainTask selected by mainTask. It is shown as the window text,
        /// in the about box and in the "no instructions" message.
        /// </summary>
        private string mainTaskDetail;
        /// <summary>
        /// Set by DigitizerUpdateState while the engine is busy and checked in FormClosing to
        /// cancel closing. A successful background reset clears it before closing.
        /// </summary>
        private bool disableClosing;
        /// <summary>
        /// Flipped on every timer tick once the final step is enabled, which alternates the
        /// sub-message colour.
        /// </summary>
        private bool tick;
        public MainTask MainTask { get { return mainTask; } }

        /// <summary>
        /// The setter also turns Info on. Callers that want a different look must set Info after
        /// assigning the message, as PackageRequestAvailableCheck does.
        /// </summary>
        public string MainMessage
        {
            get { return mainMessageCtrl.Message; }
            set 
            { 
                mainMessageCtrl.Message = value; 
                mainMessageCtrl.Info = true; 
            }
        }

        public bool MainMessagePass
        {
            get { return mainMessageCtrl.Pass; }
            set { mainMessageCtrl.Pass = value; }
        }

        /// <summary>
        /// The getter joins every list item, each followed by CRLF: items "A" and "B" give
        /// "A\r\nB\r\n". The setter ignores null and appends any other value. Assigning "" first
        /// adds the empty item and then clears the whole list, so "" works as a clear command.
        /// </summary>
        public string SubMessageList
        {
            get
            {
                StringBuilder output = new StringBuilder();
                foreach (string line in listSubMessage.Items)
                {
                    output.Append(line);
                    output.Append("\r\n"); ;
                }
                return output.ToString();
            }
            set
            {
                if (value != null) listSubMessage.Items.Add(value);
                if (value == "") listSubMessage.Items.Clear();
            }
        }

        public void ClearAllSubMessage()
        {
            listSubMessage.Items.Clear();
        }

        /// <summary>
        /// Write-only; it toggles the contact-form button that shares the bottom-right slot with
        /// the other action buttons.
        /// </summary>
        public bool ShowContactFormButton
        {
            set { btnContactForm.Visible = value; }
        }

        /// <summary>
        /// Raised to the host. RunInstructions comes from butStart, and SendReport or OpenReport
        /// from butSendOpenReport depending on mailServerExists.
        /// </summary>
        public event RequestExecuteHandler RunInstructions;
        public event RequestExecuteHandler SendReport;
        public event RequestExecuteHandler OpenReport;

        /// <summary>
        /// The event is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        protected void OnRunInstructions(object sender, EventArgs e)
        {
            RequestExecuteHandler handler = RunInstructions;
            if (handler != null) handler(sender, e);
        }

        protected void OnSendReport(object sender, EventArgs e)
        {
            RequestExecuteHandler handler = SendReport;
            if (handler != null) handler(sender, e);
        }

        protected void OnOpenReport(object sender, EventArgs e)
        {
            RequestExecuteHandler handler = OpenReport;
            if (handler != null) handler(sender, e);
        }

        /// <summary>
        /// Disposes the designer's component container, which owns the timer and the syntax text
        /// box, and then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// The START, RESET DIGITIZER, NEXT and CONTACT FORM buttons all sit at the same spot and
        /// all start hidden. Other code shows one of them at a time with Show or Visible and
        /// BringToFront. The timer ticks every 500 ms.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitizerToolForm));
            Digitizer_Tool.Support_Tool.SyntaxSettings syntaxSettings1 = new Digitizer_Tool.Support_Tool.SyntaxSettings();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.btnAbout = new System.Windows.Forms.Button();
            this.btnMinimize = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelTask = new System.Windows.Forms.Panel();
            this.digitizerSN = new System.Windows.Forms.Label();
            this.digitizerModel = new System.Windows.Forms.Label();
            this.labelSerialNumber = new System.Windows.Forms.Label();
            this.labelModel = new System.Windows.Forms.Label();
            this.panelMsg = new System.Windows.Forms.Panel();
            this.rtbMedTech = new Digitizer_Tool.Support_Tool.SyntaxRichTextBox(this.components);
            this.listSubMessage = new System.Windows.Forms.ListBox();
            this.mainMessageCtrl = new Digitizer_Tool.MessageCtrl();
            this.resetForm = new Digitizer_Tool.ResetForm();
            this.pictureLogo = new System.Windows.Forms.PictureBox();
            this.btnContactForm = new Digitizer_Tool.Control_tool.GlassButton();
            this.btnGoback = new Digitizer_Tool.Control_tool.GlassButton();
            this.appTitle = new Digitizer_Tool.Control_tool.AppTitle();
            this.butResetDigitizer = new Digitizer_Tool.Control_tool.GlassButton();
            this.butStart = new Digitizer_Tool.Control_tool.GlassButton();
            this.butSendOpenReport = new Digitizer_Tool.Control_tool.GlassButton();
            this.stepCtrl4 = new Digitizer_Tool.StepCtrl();
            this.stepCtrl3 = new Digitizer_Tool.StepCtrl();
            this.stepCtrl2 = new Digitizer_Tool.StepCtrl();
            this.stepCtrl1 = new Digitizer_Tool.StepCtrl();
            this.panelMain.SuspendLayout();
            this.panelMsg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // timer
            // 
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // btnAbout
            // 
            this.btnAbout.BackColor = System.Drawing.Color.Transparent;
            this.btnAbout.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAbout.BackgroundImage")));
            this.btnAbout.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnAbout.Location = new System.Drawing.Point(720, 4);
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(24, 24);
            this.btnAbout.TabIndex = 30;
            this.btnAbout.UseVisualStyleBackColor = false;
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // btnMinimize
            // 
            this.btnMinimize.BackColor = System.Drawing.Color.Transparent;
            this.btnMinimize.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMinimize.BackgroundImage")));
            this.btnMinimize.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnMinimize.Location = new System.Drawing.Point(750, 4);
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.Size = new System.Drawing.Size(24, 24);
            this.btnMinimize.TabIndex = 29;
            this.btnMinimize.UseVisualStyleBackColor = false;
            this.btnMinimize.Click += new System.EventHandler(this.btnMinimize_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnClose.BackgroundImage")));
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnClose.Location = new System.Drawing.Point(774, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(24, 24);
            this.btnClose.TabIndex = 28;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.Color.Transparent;
            this.panelMain.Controls.Add(this.panelTask);
            this.panelMain.Controls.Add(this.digitizerSN);
            this.panelMain.Controls.Add(this.digitizerModel);
            this.panelMain.Controls.Add(this.labelSerialNumber);
            this.panelMain.Controls.Add(this.labelModel);
            this.panelMain.Controls.Add(this.panelMsg);
            this.panelMain.Controls.Add(this.resetForm);
            this.panelMain.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelMain.Location = new System.Drawing.Point(184, 45);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(614, 503);
            this.panelMain.TabIndex = 26;
            // 
            // panelTask
            // 
            this.panelTask.BackColor = System.Drawing.Color.White;
            this.panelTask.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelTask.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panelTask.Location = new System.Drawing.Point(4, 295);
            this.panelTask.Name = "panelTask";
            this.panelTask.Size = new System.Drawing.Size(595, 208);
            this.panelTask.TabIndex = 15;
            this.panelTask.Paint += new System.Windows.Forms.PaintEventHandler(this.panelTask_Paint);
            // 
            // digitizerSN
            // 
            this.digitizerSN.AutoSize = true;
            this.digitizerSN.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.digitizerSN.ForeColor = System.Drawing.Color.White;
            this.digitizerSN.Location = new System.Drawing.Point(114, 30);
            this.digitizerSN.Name = "digitizerSN";
            this.digitizerSN.Size = new System.Drawing.Size(0, 16);
            this.digitizerSN.TabIndex = 12;
            // 
            // digitizerModel
            // 
            this.digitizerModel.AutoSize = true;
            this.digitizerModel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.digitizerModel.ForeColor = System.Drawing.Color.White;
            this.digitizerModel.Location = new System.Drawing.Point(114, 8);
            this.digitizerModel.Name = "digitizerModel";
            this.digitizerModel.Size = new System.Drawing.Size(0, 16);
            this.digitizerModel.TabIndex = 11;
            // 
            // labelSerialNumber
            // 
            this.labelSerialNumber.AutoSize = true;
            this.labelSerialNumber.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSerialNumber.ForeColor = System.Drawing.Color.White;
            this.labelSerialNumber.Location = new System.Drawing.Point(4, 30);
            this.labelSerialNumber.Name = "labelSerialNumber";
            this.labelSerialNumber.Size = new System.Drawing.Size(103, 16);
            this.labelSerialNumber.TabIndex = 10;
            this.labelSerialNumber.Text = "Serial number:";
            // 
            // labelModel
            // 
            this.labelModel.AutoSize = true;
            this.labelModel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelModel.ForeColor = System.Drawing.Color.White;
            this.labelModel.Location = new System.Drawing.Point(4, 8);
            this.labelModel.Name = "labelModel";
            this.labelModel.Size = new System.Drawing.Size(52, 16);
            this.labelModel.TabIndex = 9;
            this.labelModel.Text = "Model:";
            // 
            // panelMsg
            // 
            this.panelMsg.BackColor = System.Drawing.Color.White;
            this.panelMsg.Controls.Add(this.rtbMedTech);
            this.panelMsg.Controls.Add(this.listSubMessage);
            this.panelMsg.Controls.Add(this.mainMessageCtrl);
            this.panelMsg.Location = new System.Drawing.Point(4, 60);
            this.panelMsg.Name = "panelMsg";
            this.panelMsg.Size = new System.Drawing.Size(595, 235);
            this.panelMsg.TabIndex = 14;
            // 
            // rtbMedTech
            // 
            this.rtbMedTech.BackColor = System.Drawing.Color.Lavender;
            this.rtbMedTech.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtbMedTech.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtbMedTech.ForeColor = System.Drawing.Color.DarkBlue;
            this.rtbMedTech.Location = new System.Drawing.Point(20, 137);
            this.rtbMedTech.Name = "rtbMedTech";
            syntaxSettings1.Comment = "";
            syntaxSettings1.CommentColor = System.Drawing.Color.Green;
            syntaxSettings1.EnableComments = true;
            syntaxSettings1.EnableIntegers = true;
            syntaxSettings1.EnableStrings = true;
            syntaxSettings1.IntegerColor = System.Drawing.Color.Red;
            syntaxSettings1.KeywordColor = System.Drawing.Color.Empty;
            syntaxSettings1.StringColor = System.Drawing.Color.Gray;
            this.rtbMedTech.Settings = syntaxSettings1;
            this.rtbMedTech.Size = new System.Drawing.Size(557, 92);
            this.rtbMedTech.TabIndex = 2;
            this.rtbMedTech.Text = "";
            this.rtbMedTech.Visible = false;
            this.rtbMedTech.MouseDown += new System.Windows.Forms.MouseEventHandler(this.rtbMedTech_MouseDown);
            this.rtbMedTech.TextChanged += new System.EventHandler(this.rtbMedTech_TextChanged);
            // 
            // listSubMessage
            // 
            this.listSubMessage.BackColor = System.Drawing.Color.White;
            this.listSubMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listSubMessage.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listSubMessage.Location = new System.Drawing.Point(20, 86);
            this.listSubMessage.Name = "listSubMessage";
            this.listSubMessage.Size = new System.Drawing.Size(557, 52);
            this.listSubMessage.TabIndex = 1;
            // 
            // mainMessageCtrl
            // 
            this.mainMessageCtrl.AutoScroll = true;
            this.mainMessageCtrl.AutoSize = true;
            this.mainMessageCtrl.BackColor = System.Drawing.Color.White;
            this.mainMessageCtrl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mainMessageCtrl.Info = false;
            this.mainMessageCtrl.Location = new System.Drawing.Point(3, 4);
            this.mainMessageCtrl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mainMessageCtrl.Message = "";
            this.mainMessageCtrl.MessageFont = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mainMessageCtrl.Name = "mainMessageCtrl";
            this.mainMessageCtrl.Pass = true;
            this.mainMessageCtrl.Size = new System.Drawing.Size(581, 35);
            this.mainMessageCtrl.TabIndex = 0;
            this.mainMessageCtrl.UseTimer = false;
            // 
            // resetForm
            // 
            this.resetForm.BackColor = System.Drawing.Color.Transparent;
            this.resetForm.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("resetForm.BackgroundImage")));
            this.resetForm.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.resetForm.Location = new System.Drawing.Point(7, 64);
            this.resetForm.Name = "resetForm";
            this.resetForm.Size = new System.Drawing.Size(581, 35);
            this.resetForm.TabIndex = 3;
            // 
            // pictureLogo
            // 
            this.pictureLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictureLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureLogo.Image")));
            this.pictureLogo.Location = new System.Drawing.Point(15, 460);
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.Size = new System.Drawing.Size(163, 85);
            this.pictureLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureLogo.TabIndex = 20;
            this.pictureLogo.TabStop = false;
            // 
            // btnContactForm
            // 
            this.btnContactForm.BackColor = System.Drawing.Color.MidnightBlue;
            this.btnContactForm.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnContactForm.ForeColor = System.Drawing.Color.Black;
            this.btnContactForm.GlowColor = System.Drawing.Color.White;
            this.btnContactForm.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnContactForm.Location = new System.Drawing.Point(643, 554);
            this.btnContactForm.Name = "btnContactForm";
            this.btnContactForm.Size = new System.Drawing.Size(140, 30);
            this.btnContactForm.TabIndex = 36;
            this.btnContactForm.Text = "CONTACT FORM";
            this.btnContactForm.Visible = false;
            this.btnContactForm.Click += new System.EventHandler(this.btnContactForm_Click);
            // 
            // btnGoback
            // 
            this.btnGoback.BackColor = System.Drawing.Color.MidnightBlue;
            this.btnGoback.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGoback.ForeColor = System.Drawing.Color.Black;
            this.btnGoback.GlowColor = System.Drawing.Color.White;
            this.btnGoback.InnerBorderColor = System.Drawing.Color.Transparent;
            this.btnGoback.Location = new System.Drawing.Point(493, 554);
            this.btnGoback.Name = "btnGoback";
            this.btnGoback.OuterBorderColor = System.Drawing.Color.Transparent;
            this.btnGoback.Size = new System.Drawing.Size(140, 30);
            this.btnGoback.TabIndex = 35;
            this.btnGoback.Text = "<< BACK";
            this.btnGoback.Visible = false;
            this.btnGoback.Click += new System.EventHandler(this.btnGoback_Click);
            // 
            // appTitle
            // 
            this.appTitle.BackColor = System.Drawing.Color.Transparent;
            this.appTitle.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appTitle.Location = new System.Drawing.Point(15, 2);
            this.appTitle.Margin = new System.Windows.Forms.Padding(0);
            this.appTitle.Name = "appTitle";
            this.appTitle.Size = new System.Drawing.Size(475, 36);
            this.appTitle.TabIndex = 34;
            // 
            // butResetDigitizer
            // 
            this.butResetDigitizer.BackColor = System.Drawing.Color.MidnightBlue;
            this.butResetDigitizer.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.butResetDigitizer.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butResetDigitizer.ForeColor = System.Drawing.Color.Black;
            this.butResetDigitizer.GlowColor = System.Drawing.Color.White;
            this.butResetDigitizer.InnerBorderColor = System.Drawing.Color.Transparent;
            this.butResetDigitizer.Location = new System.Drawing.Point(643, 554);
            this.butResetDigitizer.Name = "butResetDigitizer";
            this.butResetDigitizer.OuterBorderColor = System.Drawing.Color.Transparent;
            this.butResetDigitizer.Size = new System.Drawing.Size(140, 30);
            this.butResetDigitizer.TabIndex = 33;
            this.butResetDigitizer.Text = "RESET DIGITIZER";
            this.butResetDigitizer.Visible = false;
            this.butResetDigitizer.Click += new System.EventHandler(this.butResetDigitizer_Click);
            // 
            // butStart
            // 
            this.butStart.BackColor = System.Drawing.Color.MidnightBlue;
            this.butStart.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butStart.ForeColor = System.Drawing.Color.Black;
            this.butStart.GlowColor = System.Drawing.Color.White;
            this.butStart.InnerBorderColor = System.Drawing.Color.Transparent;
            this.butStart.Location = new System.Drawing.Point(643, 554);
            this.butStart.Name = "butStart";
            this.butStart.OuterBorderColor = System.Drawing.Color.Transparent;
            this.butStart.Size = new System.Drawing.Size(140, 30);
            this.butStart.TabIndex = 32;
            this.butStart.Text = "START";
            this.butStart.Visible = false;
            this.butStart.Click += new System.EventHandler(this.butStart_Click);
            // 
            // butSendOpenReport
            // 
            this.butSendOpenReport.BackColor = System.Drawing.Color.MidnightBlue;
            this.butSendOpenReport.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.butSendOpenReport.ForeColor = System.Drawing.Color.Black;
            this.butSendOpenReport.GlowColor = System.Drawing.Color.White;
            this.butSendOpenReport.InnerBorderColor = System.Drawing.Color.Transparent;
            this.butSendOpenReport.Location = new System.Drawing.Point(643, 554);
            this.butSendOpenReport.Name = "butSendOpenReport";
            this.butSendOpenReport.OuterBorderColor = System.Drawing.Color.Transparent;
            this.butSendOpenReport.Size = new System.Drawing.Size(140, 30);
            this.butSendOpenReport.TabIndex = 31;
            this.butSendOpenReport.Text = "NEXT >>";
            this.butSendOpenReport.Visible = false;
            this.butSendOpenReport.Click += new System.EventHandler(this.butSendOpenReport_Click);
            // 
            // stepCtrl4
            // 
            this.stepCtrl4.BackColor = System.Drawing.Color.Transparent;
            this.stepCtrl4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.stepCtrl4.Enabled = false;
            this.stepCtrl4.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stepCtrl4.ForeColor = System.Drawing.Color.White;
            this.stepCtrl4.Lable = "Done";
            this.stepCtrl4.Location = new System.Drawing.Point(15, 195);
            this.stepCtrl4.Name = "stepCtrl4";
            this.stepCtrl4.Size = new System.Drawing.Size(163, 24);
            this.stepCtrl4.TabIndex = 24;
            this.stepCtrl4.TabStop = false;
            // 
            // stepCtrl3
            // 
            this.stepCtrl3.BackColor = System.Drawing.Color.Transparent;
            this.stepCtrl3.Enabled = false;
            this.stepCtrl3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stepCtrl3.ForeColor = System.Drawing.Color.White;
            this.stepCtrl3.Lable = "Run digitizer tasks";
            this.stepCtrl3.Location = new System.Drawing.Point(15, 165);
            this.stepCtrl3.Name = "stepCtrl3";
            this.stepCtrl3.Size = new System.Drawing.Size(163, 24);
            this.stepCtrl3.TabIndex = 23;
            this.stepCtrl3.TabStop = false;
            this.stepCtrl3.Load += new System.EventHandler(this.stepCtrl3_Load);
            // 
            // stepCtrl2
            // 
            this.stepCtrl2.BackColor = System.Drawing.Color.Transparent;
            this.stepCtrl2.Enabled = false;
            this.stepCtrl2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stepCtrl2.ForeColor = System.Drawing.Color.White;
            this.stepCtrl2.Lable = "Requirements check";
            this.stepCtrl2.Location = new System.Drawing.Point(15, 135);
            this.stepCtrl2.Name = "stepCtrl2";
            this.stepCtrl2.Size = new System.Drawing.Size(163, 24);
            this.stepCtrl2.TabIndex = 22;
            this.stepCtrl2.TabStop = false;
            this.stepCtrl2.Load += new System.EventHandler(this.stepCtrl2_Load);
            // 
            // stepCtrl1
            // 
            this.stepCtrl1.BackColor = System.Drawing.Color.Transparent;
            this.stepCtrl1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.stepCtrl1.ForeColor = System.Drawing.Color.White;
            this.stepCtrl1.Lable = "System check";
            this.stepCtrl1.Location = new System.Drawing.Point(15, 105);
            this.stepCtrl1.Name = "stepCtrl1";
            this.stepCtrl1.Size = new System.Drawing.Size(163, 24);
            this.stepCtrl1.TabIndex = 21;
            this.stepCtrl1.TabStop = false;
            // 
            // DigitizerToolForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.MidnightBlue;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.btnContactForm);
            this.Controls.Add(this.btnGoback);
            this.Controls.Add(this.appTitle);
            this.Controls.Add(this.butResetDigitizer);
            this.Controls.Add(this.butStart);
            this.Controls.Add(this.butSendOpenReport);
            this.Controls.Add(this.btnAbout);
            this.Controls.Add(this.btnMinimize);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.stepCtrl4);
            this.Controls.Add(this.stepCtrl3);
            this.Controls.Add(this.stepCtrl2);
            this.Controls.Add(this.stepCtrl1);
            this.Controls.Add(this.pictureLogo);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DigitizerToolForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GARTEDOR Film Digitizer Tool";
            this.Load += new System.EventHandler(this.DigitizerToolForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DigitizerToolForm_FormClosing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DigitizerToolForm_MouseMove);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.panelMsg.ResumeLayout(false);
            this.panelMsg.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Runs before Load. It reads settings, prepares the report folders, builds the controls,
        /// chooses the task and wires the connection and troubleshooting controls. Nothing here
        /// touches the digitizer engine yet.
        /// </summary>
        public DigitizerToolForm()
        {
            string info = "";

            // Keeps the busy cursor until Load finishes and sets it back to Default.
            Cursor = Cursors.AppStarting;
            // The location is saved when the form closes or is minimized. An empty Point means
            // nothing has been saved yet.
            System.Drawing.Point loc = Settings.Default.WindowLocation;
            Location = loc;

            // Removes the executable's file name from the assembly path, leaving its folder with a
            // trailing separator. For example, "C:\Tools\Film Digitizer Tool.exe" becomes
            // "C:\Tools\". Load joins this with PackageInstruction.xml.
            Settings.Default.AppDirectory = Assembly.GetExecutingAssembly().Location.Replace("Film Digitizer Tool.exe", "");
            mainMessageList = Settings.Default.MainMessage;

            // Report is a shared singleton, so the directories set here are the ones that the
            // screen capture, the system info, the digitizer XML and the report generation all
            // write to. A directory that cannot be created is reported, and construction
            // continues.
            Report report = Report.Instance;
            report.AttachmentDir = SpecialDirectories.MyDocuments + "\\Film Digitizer\\Email_Attachments\\";

            if (!Directory.Exists(report.AttachmentDir))
            {
                try { Directory.CreateDirectory(report.AttachmentDir); }
                catch (Exception ex)
                {
                    info = "Create Email_Attachments - " + ex.Message + "  " + report.AttachmentDir;
                    MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    info = "";
                }
            }

            report.PdfDir = SpecialDirectories.MyDocuments + "\\Film Digitizer\\Report\\";

            if (!Directory.Exists(report.PdfDir))
            {
                try { Directory.CreateDirectory(report.PdfDir); }
                catch (Exception ex)
                {
                    info = "Create Reports - " + ex.Message + "  " + report.PdfDir;
                    MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    info = "";
                }
            }

            // Clears XML, FO and JPG files left from an earlier run so the new report's
            // attachments start empty. An IOException on any delete stops the remaining deletes
            // and is reported. Other exception types are not caught here.
            try
            {
                string[] extXml = Directory.GetFiles(report.AttachmentDir, "*.xml");
                foreach (string file in extXml) File.Delete(file);
                string[] extFo = Directory.GetFiles(report.AttachmentDir, "*.fo");
                foreach (string file in extFo) File.Delete(file);
                string[] extJpg = Directory.GetFiles(report.AttachmentDir, "*.jpg");
                foreach (string file in extJpg) File.Delete(file);
            }
            catch (IOException ex)
            {
                info = "Delete *.xml, *.fo, *.jpg - " + ex.Message;
                MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                info = "";
            }

            // The work area is the desktop minus docked bars such as the taskbar. Its size is
            // right minus left and bottom minus top, so a work area from (0,0) to (1920,1040)
            // gives 1920x1040.
            SystemParametersInfo(SPI_GETWORKAREA, 0, ref rtDesktop, 0);
            desktopSize.Width = rtDesktop.right - rtDesktop.left;
            desktopSize.Height = rtDesktop.bottom - rtDesktop.top;


            InitializeComponent();
            // A saved location is kept, not the designer's centring; the first start is centred.
            if (!loc.IsEmpty) StartPosition = FormStartPosition.Manual;
            // Keywords are keywords
            rtbMedTech.Settings.Keywords.Add("DO NOT");
            rtbMedTech.Settings.Keywords.Add("Warning");
            rtbMedTech.Settings.KeywordColor = Color.Red;

            rtbMedTech.Settings.CommentColor = Color.Green;

            // Highlight integers (ints)
            rtbMedTech.Settings.StringColor = Color.DarkBlue;
            rtbMedTech.Settings.IntegerColor = Color.Red;

            // Now the RichTextBox is setup we have to let the syntax highlighter do it's work.

            rtbMedTech.CompileKeywords();
            // The relative file name resolves against the current working directory. When the file
            // is missing, the icon set by InitializeComponent stays.
            try { Icon = new Icon("Film Digitizer Icon.ico"); }
            catch (Exception ex)
            {
                info = "Set Application Icon - Film Digitizer Icon.ico was not found. Using the default application icon.";
                MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                info = "";
            }

            // Each comparison is independent and at most one can match. Password mode also
            // relabels START as UPDATE, and that label shows up in the InstructionCommandReady
            // message.
            if (Settings.Default.OpenModule == "update") mainTask = MainTask.update;
            if (Settings.Default.OpenModule == "password")
            {
                mainTask = MainTask.password;
                butStart.Text = "UPDATE";
            }
            if (Settings.Default.OpenModule == "status") mainTask = MainTask.status;
            if (Settings.Default.OpenModule == "diagnostic") mainTask = MainTask.diagnostic;
       
            // The enum's numeric value indexes Settings.Default.MainTask here and MedTechMessage
            // later, so the enum order and both settings lists must stay aligned. For example, a
            // value of 2 selects the third entry.
            int index = Convert.ToInt16(mainTask);
            mainTaskDetail = Settings.Default.MainTask[index];
            Text = mainTaskDetail;
            appTitle.SetTitle = Assembly.GetExecutingAssembly().GetName().FullName;
            // Test for application is idle
            ApplicationIdleTimer.ApplicationIdle += new ApplicationIdleTimer.ApplicationIdleEventHandler(App_Idle);
            // When the application is idle, call Idle_Count
            Application.Idle += new EventHandler(Idle_Count);
            // Start Timer
            timer.Start();

            // The connection control sits inside the message panel. Its RequestTroubleShoot event
            // leads to the troubleshooting form being shown.
            connectDigitizer = new ConnectDigitizer();
            connectDigitizer.Retry = false;
            connectDigitizer.DigitizerTools = false;
            panelMsg.Controls.Add(connectDigitizer);
            connectDigitizer.Location = new Point(35, 38);

            connectDigitizer.RequestTroubleShoot += new ConnectDigitizer.RequestTroubleShootHandler(RequestTroubleShoot);
            // The troubleshooting form is created once and reused. It is placed on the panel only
            // when a disconnect is reported.
            troubleShootForm = new DigitizerConnectionTroubleShoot();
            troubleShootForm.RequestContactFormButton += new DigitizerConnectionTroubleShoot.RequestTrueFalseHandler(RequestContactFormButton);
            troubleShootForm.RefreshDigitizer += new DigitizerConnectionTroubleShoot.MessageHandler(RefreshDigitizer);
            troubleShootForm.ClearSubMessages += new DigitizerConnectionTroubleShoot.SimpleMessageHandler(ClearSubMessages);
            troubleShootForm.UpdateSubMessage += new DigitizerConnectionTroubleShoot.MessageHandler(UpdateSubMessage);
            
        }

        /// <summary>
        /// Reached through BeginInvoke from DigitizerUpdateState, so it runs on the UI thread. It
        /// fills the model and serial labels from the engine's Info singleton and then looks for
        /// matching instructions.
        /// </summary>
        private void DigitizerInfoHandler(object sender, StateEventArgs e)
        {
            mainMessageCtrl.Pass = true;


            var Di = DigitizerEngine.Info.Instance;

            digitizerModel.Text = Di.ModelName;

            // The serial "000000" is shown as Unknown instead of the raw digits.
            if (Di.SerialNo == "000000")
                digitizerSN.Text = "Unknown";
            else
                digitizerSN.Text = Di.SerialNo;

            PackageRequestAvailableCheck();
        }

        /// <summary>
        /// Picks the first request in the list for the current task that matches the connected
        /// digitizer, then hands its packages to the PackageForm. With no match it shows a failure
        /// with an explanation. The parsing relies on the en-US culture that Load sets on the UI
        /// thread.
        /// </summary>
        private void PackageRequestAvailableCheck()
        {
            Request request = null;
            var Di = DigitizerEngine.Info.Instance;

            bool packageAvailable = false;

            if (mainTask == MainTask.update)
            {
                rtbMedTech.Text = string.Format("Current FW: {0}\r\n", Di.Fw);
                rtbMedTech.Text += Settings.Default.MedTechMessage[Convert.ToInt16(mainTask)];
                // A request matches when its seed, model name, lamp module and feeder type are all
                // equal. Packages are walked in list order and counting stops at the first Id
                // lower than the current firmware, and everything from there on is removed. For
                // example, with Ids 3.2, 3.0 and 2.8 and Fw 3.0, the count stops at 2.8, giving 2,
                // so 3.2 and 3.0 stay.
                foreach (Request r in digitizer.Update)
                {
                    if (r.Seed == Di.Seed && r.ModelName == Di.ModelName && r.LampModule == Di.LampModule && r.FeederType == Di.FeederType)
                    {
                        int counter = 0;
                        foreach (Package p in r.Package)
                        {
                            if (Convert.ToDouble(p.Id) < Convert.ToDouble(Di.Fw))
                                break;
                            counter++;
                        }
                        // RemoveRange changes the deserialized request itself, so a later call on
                        // the same data sees the trimmed list.
                        r.Package.RemoveRange(counter, (r.Package.Count - counter));
                        request = r;
                        packageAvailable = true;
                        break;
                    }
                }
            }

            // Password and status requests match on seed and serial range only.
            if (mainTask == MainTask.password)
            {
                rtbMedTech.Text = Settings.Default.MedTechMessage[Convert.ToInt16(mainTask)];
                foreach (Request r in digitizer.Password)
                {
                    if (r.Seed == Di.Seed && r.SnRange == Di.SerialRange)
                    {
                        request = r;
                        packageAvailable = true;
                        break;
                    }
                }
            }

            if (mainTask == MainTask.status)
            {
                rtbMedTech.Text = Settings.Default.MedTechMessage[Convert.ToInt16(mainTask)];
                foreach (Request r in digitizer.Status)
                {
                    if (r.Seed == Di.Seed && r.SnRange == Di.SerialRange)
                    {
                        request = r;
                        packageAvailable = true;
                        break;
                    }
                }
            }

            // Diagnostic never sets packageAvailable, so this mode always ends in the
            // no-instructions branch below.
            if (mainTask == MainTask.diagnostic)
            {
                rtbMedTech.Text = Settings.Default.MedTechMessage[Convert.ToInt16(mainTask)];
            }


            // Runs the highlighter over the new text with the keywords that were compiled in the
            // constructor.
            rtbMedTech.ProcessAllLines();

            MainMessage = mainMessageList[2];
            // For one model name, two lamp and feeder mismatches get a specific replacement
            // message shown with Info off. Every other miss shows a failure with Info on and names
            // the task detail.
            if (packageAvailable == false)
            {
                ShowContactFormButton = false;

                if (Di.ModelName == "CAD PRO Advantage" && Di.FeederType == "D feeder" && Di.LampModule != "White LED, wide mammo, no rollers")
                {
                    MainMessage = mainMessageList[9];
                    mainMessageCtrl.Pass = false;
                    mainMessageCtrl.Info = false;
                    SubMessageList = String.Format("Wrong lamp installed.  Replace with mammography LED lamp pn: 18949 and try again.");
                    return;
                }


                if (Di.ModelName == "CAD PRO Advantage" && Di.FeederType != "D feeder" && Di.LampModule  == "White LED, wide mammo, no rollers")
                {
                    MainMessage = mainMessageList[9];
                    mainMessageCtrl.Pass = false;
                    mainMessageCtrl.Info = false;
                    SubMessageList = String.Format("Wrong feeder type installed.  Replace with SmartFeeder XL and try again.");
                    return;
                }

                mainMessageCtrl.Pass = false;
                mainMessageCtrl.Info = true;
                SubMessageList = string.Format("No {0} instructions available for this digitizer model.", mainTaskDetail);
                return;
            }

            mainMessageCtrl.Pass = true;

            // The PackageForm is created and subscribed only once. Later calls only bring it
            // forward and reload packages, which avoids attaching every handler twice.
            if (packageForm == null)
            {
                packageForm = new PackageForm(this);
                packageForm.InstructionCommandReady += new PackageForm.InstructionCommandReadyHandler(InstructionCommandReady);
                packageForm.RequirementInstructionMessages += new PackageForm.SimpleMessageHandler(RequirementInstructionMessages);
                packageForm.InitMainMessage += new PackageForm.MessageHandler(InitMainMessage);
                packageForm.ClearSubMessages += new PackageForm.SimpleMessageHandler(ClearSubMessages);
                packageForm.UpdateMainMessage += new PackageForm.MessageHandler(UpdateMainMessage);
                packageForm.UpdateSubMessage += new PackageForm.MessageHandler(UpdateSubMessage);
                packageForm.RunTasksSuccessfullyMessage += new PackageForm.SimpleMessageHandler(RunTasksSuccessfullyMessage);
                packageForm.TopMostPos += new PackageForm.SimpleMessageHandler(TopMostPos);
                packageForm.RequestContactFormButton += new PackageForm.RequestTrueFalseHandler(RequestContactFormButton);
                AddSubForm(packageForm);
            }
            packageForm.BringToFront();
            // request is non-null here because packageAvailable becomes true only together with an
            // assignment to request.
            packageForm.LoadPackages(request.Package);

            // These prompts overwrite the generic message set before the match check. Update mode
            // uses message index 3.
            if (MainTask == MainTask.update)
                MainMessage = mainMessageList[3];

            if (MainTask == MainTask.password)
                MainMessage = "Enter a valid passcode.";

            if (MainTask == MainTask.status)
                MainMessage = "Click the START button below to begin.";
        }

        // This method is called when the disconnected event of the digitizer is raised.
        // Add a trouble shoot form.
        private void DigitizerDisconnectHandler(object sender, StateEventArgs e)
        {
            // AddSubForm clears the sub-messages before placing the form, so the troubleshooting
            // line below is the only sub-message left.
            AddSubForm(troubleShootForm);
            troubleShootForm.BringToFront();
            mainMessageCtrl.Info = true;
            SubMessageList = "Follow the digitizer connection troubleshooting instructions below.";
        }

        /// <summary>
        /// Only resets the main message look to pass and info. The reconnect itself is started by
        /// RefreshDigitizer.
        /// </summary>
        private void DigitizerRefreshInfoHandler(object sender, StateEventArgs e)
        {
            mainMessageCtrl.Pass = true;
            mainMessageCtrl.Info = true;
        }

        /// <summary>
        /// ApplicationIdleTimer may raise this off the UI thread, so the console write is sent
        /// through Invoke once the counter reaches 100.
        /// </summary>
        private void App_Idle(ApplicationIdleTimer.ApplicationIdleEventArgs e)
        {
            if (idleCounter >= 100)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    System.Console.WriteLine("I am idle in {0} seconds", idleCounter.ToString());
                });
            }
        }

        private void Idle_Count(object sender, EventArgs e)
        {
            if (idleCounter > Int32.MaxValue) { idleCounter = 0; }
            else ++idleCounter;
        }

        /// <summary>
        /// Acts only when called off the UI thread, and then it queues DigitizerDisconnectHandler
        /// with BeginInvoke. A call made on the UI thread does nothing.
        /// </summary>
        private void RequestTroubleShoot(object sender, EventArgs e)
        {
            string info = "";
            if (this.InvokeRequired)
            {
                try
                {
                    InvorkeDigiitzerStateHandler handler = new InvorkeDigiitzerStateHandler(DigitizerDisconnectHandler);
                    this.BeginInvoke(handler, new object[] { sender, e });
                }
                catch (Exception ex)
                {
                    info = "Invoke DigitizerDisconnectHandler - " + ex.InnerException.Message;
                    MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// The refresh handler is marshalled only when called off the UI thread. A new thread then
        /// always runs AutoConnectDigitizer with Retry off, so the UI thread is not blocked while
        /// reconnecting.
        /// </summary>
        private void RefreshDigitizer(object sender, EventArgs e)
        {
            string info = "";
            if (this.InvokeRequired)
            {
                try
                {
                    InvorkeDigiitzerStateHandler handler = new InvorkeDigiitzerStateHandler(DigitizerRefreshInfoHandler);
                    this.BeginInvoke(handler, new object[] { sender, e });
                }
                catch (Exception ex)
                {
                    info = "Invoke DigitizerRefreshInfoHandler - " + ex.InnerException.Message;
                    MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            connectDigitizer.Retry = false;
            Thread ackDigi = new Thread(connectDigitizer.AutoConnectDigitizer);
            ackDigi.Start();
        }

        /// <summary>
        /// Any request for the contact button also marks the main message as failed, whatever
        /// e.Value is.
        /// </summary>
        public void RequestContactFormButton(object sender, TrueFalseEventArgs e)
        {
            ShowContactFormButton = e.Value;
            MainMessagePass = false;
        }

        /// <summary>
        /// The screenshot and system info are written before the contact form appears, so the
        /// attachments show the screen as it was when help was requested. The contact form is
        /// created once and takes the model text as it stands at that moment.
        /// </summary>
        public void RequestContactForm(object sender, EventArgs e)
        {
            CaptureScreenGUI();
            GetWinSystemInfo();

            if (contactForm == null)
            {
                contactForm = new ContactForm(this);
                contactForm.DigitizerModel = digitizerModel.Text;
                contactForm.RequestSendEmail += new ContactForm.RequestSendEmailHandler(RequestSendEmail);
                AddSubForm(contactForm);
            }
            contactForm.BringToFront();
            contactForm.Refresh();
        }

        /// <summary>
        /// Centres the form in the work area using integer division. A 1920x1040 work area and an
        /// 800x600 form give Left 560 and Top 220. TopMost stays on until
        /// RunTasksSuccessfullyMessage turns it off.
        /// </summary>
        public void TopMostPos(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
            WindowState = FormWindowState.Normal;
            Left = desktopSize.Width / 2 - Width / 2;
            Top = desktopSize.Height / 2 - Height / 2;
            TopMost = true;
            Focus();
        }

        /// <summary>
        /// Placement is chosen by which control is passed. The troubleshooting form goes on the
        /// main panel at (11,180) after the sub-messages are cleared. The contact form goes at
        /// (11,60) and keeps the messages. Anything else fills the task panel, shows the
        /// instruction text box and switches to a bold font.
        /// </summary>
        public void AddSubForm(Control control)
        {
            if (control == troubleShootForm)
            {
                ClearSubMessages(this, null);                
                panelMain.Controls.Add(control);
                control.Location = new Point(11, 180);
            }
            else if (control == contactForm)
            {               
                panelMain.Controls.Add(control);
                control.Location = new Point(11, 60);
            }
            else
            {
                ClearSubMessages(this, null);
                rtbMedTech.Show();
                panelTask.Controls.Add(control);
                control.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F, System.Drawing.FontStyle.Bold);
                control.Dock = DockStyle.Fill;
                control.Location = new Point(0, 0);
            }
        }

        /// <summary>
        /// The contact form's RequestSendEmail sets whether the NEXT button is visible.
        /// </summary>
        public void RequestSendEmail(object sender, EmailEventArgs e)
        {
	    butSendOpenReport.Visible = e.Send;
            butSendOpenReport.BringToFront();
        }

        /// <summary>
        /// An engine callback that may run off the UI thread. Every call first allows closing, so
        /// only the listed busy states keep the form from closing, and any other state reopens it.
        /// </summary>
        public void DigitizerUpdateState(object sender, StateEventArgs e)
        {
            string info = "";
            disableClosing = false;
            if (e.state == DigitizerEngine.ENGINE_STATE.HWPROCESS ||
                e.state == DigitizerEngine.ENGINE_STATE.USBBULKEXCHANGEPROCESS ||
                e.state == DigitizerEngine.ENGINE_STATE.USBCONTROLEXCHANGEPROCESS ||
                e.state == DigitizerEngine.ENGINE_STATE.BUWARMUPPROCESS ||
                e.state == DigitizerEngine.ENGINE_STATE.REQUIREMENTCHECK ||
                e.state == DigitizerEngine.ENGINE_STATE.WAITING ||
                e.state == DigitizerEngine.ENGINE_STATE.PACKAGEAVAILABLE ||
                e.state == DigitizerEngine.ENGINE_STATE.RUNINGTASKS)
            {
                disableClosing = true;
            }

            // This call back happens just after the digitizer connected.
            if (e.state == DigitizerEngine.ENGINE_STATE.INITIAL)
            {
                // Right after connection, the engine's Info and Capability singletons are
                // serialized into DigitizerInformation.xml in the attachment folder.
                // ReportDigitizerInfo is set before the write, so it stays true even when the
                // write fails.
                DigitizerInformation DiInfo = new DigitizerInformation();

                DiInfo.Information = DigitizerEngine.Info.Instance;
                DiInfo.Capability = DigitizerEngine.Capability.Instance;

                XmlSerializer xmlDi = null;
                try { xmlDi = new XmlSerializer(typeof(DigitizerInformation)); }
                catch (Exception ex)
                {
                    info = "XmlSerializer DigitizerInformation - " + ex.InnerException.Message;
                    MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Indent = true;
                XmlWriter writer = null;
                Report report = Report.Instance;
                try
                {
                    report.ReportDigitizerInfo = true;
                    writer = XmlWriter.Create(report.AttachmentDir + "DigitizerInformation.xml", xmlSettings);
                    xmlDi.Serialize(writer, DiInfo);
                }
                catch (Exception ex)
                {
                    info = "Create DigitizerInformation.xml - " + (ex.InnerException != null ? ex.InnerException.Message : ex.Message);
                    MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally { if (writer != null) writer.Close(); }

                // Update form GUI items after the digitizer initializes.
                if (this.InvokeRequired)
                {
                    // The label update is queued to the UI thread only when this callback runs off
                    // it.
                    try
                    {
                        InvorkeDigiitzerStateHandler handler = new InvorkeDigiitzerStateHandler(DigitizerInfoHandler);                        
                        this.BeginInvoke(handler, new object[] { sender, e });
                    }
                    catch (Exception ex)
                    {
                        info = "Invoke DigitizerInfoHandler - " + ex.InnerException.Message;
                        MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the sub-message list along with setting a new main message, so each new phase
        /// starts with an empty list.
        /// </summary>
        public void InitMainMessage(object sender, MessageEventArgs e)
        {
            MainMessage = e.MainMessage;
            ClearAllSubMessage();
        }

        /// <summary>
        /// Info is assigned after MainMessage, so e.InfoLable replaces the true that the
        /// MainMessage setter forces.
        /// </summary>
        public void UpdateMainMessage(object sender, MessageEventArgs e)
        {
            MainMessage = e.MainMessage;
            MainMessagePass = e.PfLable;
            mainMessageCtrl.Info = e.InfoLable;
            ShowContactFormButton = e.ShowContactButton;
        }

        public void ClearSubMessages(object sender, EventArgs e)
        {
            ClearAllSubMessage();
        }

        /// <summary>
        /// Off the UI thread the call is routed to InvokeUpdateSubMessage, which can also mark the
        /// main message as failed. On the UI thread it only appends. Empty messages are skipped in
        /// both paths, so this handler never clears the list.
        /// </summary>
        public void UpdateSubMessage(object sender, MessageEventArgs e)
        {
            string info = "";
            if (this.InvokeRequired)
            {
                try
                {
                    InvorkeMessageEventHandler handler = new InvorkeMessageEventHandler(InvokeUpdateSubMessage);
                    this.BeginInvoke(handler, new object[] { sender, e });
                }
                catch (Exception ex)
                {
                    info = "Invoke UpdateSubMessage - " + ex.InnerException.Message;
                    MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (e.SubMessage != "") SubMessageList = e.SubMessage;

        }

        /// <summary>
        /// Appends non-empty text and turns the main message to fail when PfLable is false. It
        /// never sets pass back to true.
        /// </summary>
        public void InvokeUpdateSubMessage(object sender, MessageEventArgs e)
        {
            if (e.SubMessage != "") SubMessageList = e.SubMessage;

            if (!e.PfLable)
                MainMessagePass = false;
        }

        /// <summary>
        /// Enables the requirements-check step marker when the PackageForm reports its requirement
        /// messages.
        /// </summary>
        public void RequirementInstructionMessages(object sender, EventArgs e)
        {
            stepCtrl2.Enabled = true;
        }

        /// <summary>
        /// The prompt uses the current button text, so in password mode it reads "Click the UPDATE
        /// button below to continue."
        /// </summary>
        private void InstructionCommandReady(object sender, InstructionEventArgs e)
        {
            if (e.Ready)
            {
                MainMessage = "Click the " + butStart.Text + " button below to continue.";
                butStart.Show();
                butStart.BringToFront();
            }
            else
            {
                butStart.Hide();
            }
        }

        /// <summary>
        /// The engine is moved to GENERALDIAGNOSTIC, which is not among the busy states that
        /// DigitizerUpdateState checks, and TopMost is released. Status mode stops here to wait for
        /// the contact-form path, and other modes go on to DONE.
        /// </summary>
        private void RunTasksSuccessfullyMessage(object sender, EventArgs e)
        {
            EngineState currentState = EngineState.Instance;
            currentState.SetNewState(this, ENGINE_STATE.GENERALDIAGNOSTIC, "");
            MainMessage = Settings.Default.MainMessage[7];

            connectDigitizer.Visible = true;
            TopMost = false;

            if (mainTask == MainTask.status)
            {
                panelTask.Enabled = true;
                ShowContactFormButton = true;

                // mailServerExists comes from the MAPI check in Load.
                if (mailServerExists)
                {
                    SubMessageList = "Click the Contact Form button below.";
                    SubMessageList = "Complete the form and email to service@support.example.";
                }
                else
                {
                    SubMessageList = "Click the Contact Form button below.";
                    SubMessageList = "Complete the form and email the report file to service@support.example or fax it to ";
                    SubMessageList = "+1.555.010.0199.";
                }
                return;
            }

            DONE();
        }

        /// <summary>
        /// Enabling the last step marker starts the colour flashing in timer_Tick, and the task
        /// panel is locked. With AutoReset the reset starts at once. Otherwise "" clears the list
        /// before the two closing lines are added and the reset button is shown.
        /// </summary>
        private void DONE()
        {
            stepCtrl4.Enabled = true;
            panelTask.Enabled = false;
            MainMessagePass = true;

            if (Settings.Default.AutoReset)
            {
                butResetDigitizer_Click(this, null);
                return;
            }

            listSubMessage.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            listSubMessage.BackColor =  Color.Ivory;
            listSubMessage.ForeColor =  Color.Green; 
            SubMessageList = "";
            SubMessageList = Settings.Default.MainMessage[7];
            SubMessageList = Settings.Default.MainMessage[8];

            butResetDigitizer.Show();
            butResetDigitizer.BringToFront();
        }

        /// <summary>
        /// Called once when the form first loads. It reads the instruction XML, hooks engine state
        /// changes, closes the splash screen and sets mailServerExists from the MAPI probe.
        /// </summary>
        private void DigitizerToolForm_Load(object sender, EventArgs e)
        {
            // Load the instruction sets from the xml file
            XmlSerializer serializer = null;
            XmlTextReader reader = null;
            try
            {
                MainMessage = mainMessageList[0];
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);

                serializer = new System.Xml.Serialization.XmlSerializer(typeof(Digitizer));
                reader = new System.Xml.XmlTextReader(Settings.Default.AppDirectory + "PackageInstruction.xml");
                // With no resolver, the reader does not fetch external resources referenced by the
                // instruction file.
                reader.XmlResolver = null;
                digitizer = (Digitizer)serializer.Deserialize(reader);
                MainMessage = mainMessageList[1];

                EngineState current = EngineState.Instance;
                // The engine subscription happens only when deserialization succeeds. If it fails,
                // digitizer stays null and this form gets no state callbacks.
                current.UpdateState += new EngineState.StateEventHandler(DigitizerUpdateState);
            }
            catch (Exception ex)
            {
                mainMessageCtrl.Pass = false;
                SubMessageList = ex.InnerException.Message;
                MessageBox.Show(SubMessageList);
            }
            finally { if (reader != null) reader.Close(); }

            Cursor = Cursors.Default;
            Splash.Fadeout();

            //check MAPI
            int lRet = -1;
            // A non-zero return, or an exception that leaves -1, means mail is treated as
            // unavailable. The report is then opened instead of sent, and the contact text
            // changes. Uninitialize runs only after an initialization that succeeded.
            try { lRet = MAPIInitialize((IntPtr)0); }
            catch (Exception)
            { }
            finally    { if (lRet == 0) MAPIUninitialize(); }

            // A non-zero return, including the -1 left by an exception, marks mail as unavailable.
            if (lRet != 0) mailServerExists = false;
        }

        private void DigitizerToolForm_Move(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The window location is saved even when closing is then cancelled because the engine is
        /// busy.
        /// </summary>
        private void DigitizerToolForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Settings.Default.WindowLocation = Location;
            Settings.Default.Save();
            if (disableClosing)
                e.Cancel = true;
            else
                e.Cancel = false;
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            AboutBox box = new AboutBox(mainTaskDetail);
            box.Show();
        }

        /// <summary>
        /// Dragging with the left button is handed to Windows as a caption drag, because the form
        /// has no border or title bar.
        /// </summary>
        private void DigitizerToolForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closing FormClosing perform to check disableClosing
            Close();
        }

        private void btnMinimize_Click(object sender, EventArgs e)
        {
            Settings.Default.WindowLocation = Location;
            Settings.Default.Save();
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Copies the form's client drawing surface into a bitmap the size of the form's bounds and
        /// saves it as a JPEG in the attachment folder under ScreenCaptureFile. Both device
        /// contexts are released before the image is saved and disposed.
        /// </summary>
        private void CaptureScreenGUI()
        {
            Graphics g1 = CreateGraphics();
            Image MyImage = new Bitmap(Bounds.Width, Bounds.Height, g1);
            Graphics g2 = Graphics.FromImage(MyImage);
            IntPtr dc1 = g1.GetHdc();
            IntPtr dc2 = g2.GetHdc();
            BitBlt(dc2, 0, 0, this.Bounds.Width, this.Bounds.Height, dc1, 0, 0, 13369376);
            g1.ReleaseHdc(dc1);
            g2.ReleaseHdc(dc2);
            Report report = Report.Instance;
            MyImage.Save(report.AttachmentDir + Settings.Default.ScreenCaptureFile, System.Drawing.Imaging.ImageFormat.Jpeg);
            g2.Dispose();
            MyImage.Dispose();
            g1.Dispose();
        }

        /// <summary>
        /// Fills the shared system info, then walks every controller, hub and device on the USB
        /// bus. Each connected device whose manufacturer matches, ignoring case through ToUpper,
        /// adds one entry with its product name and a readable speed. The result is serialized to
        /// SystemInfoFile. Serialization errors are not caught, but the writer is still closed.
        /// </summary>
        private void GetWinSystemInfo()
        {
            string info = "";
            string speed = "N/A";
            string comp;
            WindowSystemInfo winSystemInfo = WindowSystemInfo.Instance;
            winSystemInfo.FillWindowSystemInfo();
            winSystemInfo.AppVer = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            UsbBus winUsbBus = new UsbBus();
            winUsbBus.Refresh();
            foreach (UsbController controller in winUsbBus.Controller)
            {
                foreach (UsbHub hub in controller.Hubs)
                {
                    foreach (Device device in ((Device)hub).Devices)
                    {
                        if (device.IsConnected)
                        {
                            comp = device.Manufacturer.ToUpper();
                            if (comp == "GARTEDOR")
                            {
                                // Speed names other than low, full and high map to "N/A".
                                if (device.Speed == "UsbLowSpeed")
                                {
                                    speed = "Low Speed";
                                }
                                else if (device.Speed == "UsbFullSpeed")
                                {
                                    speed = "Full Speed";
                                }
                                else if (device.Speed == "UsbHighSpeed")
                                {
                                    speed = "High Speed";
                                }
                                else
                                {
                                    speed = "N/A";
                                }
                                winSystemInfo.UsbInformation(device.Product, speed);
                            }
                        }
                    }
                }
            }

            XmlSerializer xmlWindows = null;
            try { xmlWindows = new XmlSerializer(typeof(WindowSystemInfo)); }
            catch (Exception ex)
            {
                info = "XmlSerializer WinSystemInfo - " + ex.Message;
                MessageBox.Show(info, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Indent = true;

            XmlWriter writer = null;
            try
            {
                Report report = Report.Instance;
                writer = XmlWriter.Create(report.AttachmentDir + Settings.Default.SystemInfoFile, xmlSettings);
                xmlWindows.Serialize(writer, winSystemInfo);
            }
            finally { if (writer != null) writer.Close(); }
        }

        /// <summary>
        /// The report steps run in this order: contact fields, main form messages, content, XML,
        /// merge, PDF, attachment and cleanup, and then the report folder opens. contactForm is
        /// always set here because this button only becomes visible after the contact form exists.
        /// </summary>
        private void butSendOpenReport_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            Report report = Report.Instance;
            contactForm.SaveEmailContent();                        // Save email fields.
            report.GetMainFormMessage(mainMessageCtrl.Pass, mainTaskDetail, MainMessage, listSubMessage); // Save main message.
            report.GenerateMessageContent();
            report.GenerateReportXmlFile(contactForm.DigitizerSN);
            report.MergeXml();
            report.GeneratePDF();
            report.GenerateAttachment(contactForm.DigitizerSN);
            report.CleanUp();
            Process pdf = new Process();
            pdf.StartInfo.FileName = SpecialDirectories.MyDocuments + "\\Film Digitizer\\Report\\";
            pdf.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            Report.ShellOpen(pdf);

            if (mailServerExists)
                OnSendReport(this, null);
            else
                OnOpenReport(this, null);


            if (contactForm != null) contactForm.Hide();
            Cursor = Cursors.Default;

            // After a passed status run the user picks a reset, through DONE, or an immediate
            // close. Every other case closes the form straight away.
            if (mainTask == MainTask.status)
            {
                if (MainMessagePass)
                {
                    MessageBoxForm mBox = new MessageBoxForm("Reset Digitizer", "Click OK to reset the film digitizer. It will take several minutes to complete.\r\nClick CANCEL to close this application", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    if (mBox.ShowMessage() == DialogResult.OK)
                        DONE();
                    else
                        Close();
                    return;
                }
            }
            Close();
        }

        /// <summary>
        /// Marks the run step, hides START so it cannot be pressed twice, and hands execution to
        /// the host through RunInstructions.
        /// </summary>
        private void butStart_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            stepCtrl3.Enabled = true;
            MainMessage = Settings.Default.MainMessage[6];
            ClearAllSubMessage();
            butStart.Hide();
            OnRunInstructions(this, null);
        }

        /// <summary>
        /// Stops the timer, which ends the colour flashing, hides every action button and starts
        /// ResetDigitizer on the background worker. RunWorkerAsync throws if the worker is already
        /// busy. Completion is handled in backgroundWorker_RunWorkerCompleted.
        /// </summary>
        private void butResetDigitizer_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            timer.Stop();
            if (packageForm != null)
                panelTask.Controls.Remove(packageForm);
            if (rtbMedTech != null)
                rtbMedTech.Hide();
            butStart.Hide();
            butSendOpenReport.Hide();
            butResetDigitizer.Hide();
            btnGoback.Hide();
            backgroundWorker.RunWorkerAsync();
            ClearAllSubMessage();
            listSubMessage.Font = new Font("Verdana", 8F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            listSubMessage.ForeColor = Color.Black;
            SubMessageList = "THE DIGITIZER IS AUTOMATICALLY RESETTING.";
            SubMessageList = "This application will close when the reset operation has completed.";
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            Done(worker, e);
        }

        /// <summary>
        /// Runs on the worker thread. An exception from ResetDigitizer reaches RunWorkerCompleted
        /// as e.Error.
        /// </summary>
        private void Done(BackgroundWorker worker, DoWorkEventArgs e)
        {
            Function resetDigitizer = new Function();
            resetDigitizer.ResetDigitizer();
        }

        /// <summary>
        /// Runs on the UI thread after the reset. Only success clears disableClosing and closes the
        /// form. Cancellation or an error leaves the form open with a message.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                MessageBox.Show("Operation was canceled");
            }
            else if (e.Error != null)
            {
                string resultText = String.Format("BackgroundWorker - An error occurred: {0}", e.Error.Message);
                MessageBox.Show(resultText, "Film Digitizer Tools", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                disableClosing = false;
                Close();
            }
        }

        /// <summary>
        /// With a 500 ms interval, the flashing switches colour twice a second, so a full cycle
        /// takes one second.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (ApplicationIdleTimer.IsIdle == false) idleCounter = 0;

            if (stepCtrl4.Enabled == true)
            {
                tick = !tick;
                listSubMessage.ForeColor = tick ? Color.LimeGreen : Color.Green;
            }
        }

        /// <summary>
        /// Clicking the instruction text moves focus to the task panel, so the read-only text does
        /// not keep the caret.
        /// </summary>
        private void rtbMedTech_MouseDown(object sender, MouseEventArgs e)
        {
            panelTask.Focus();
        }

        /// <summary>
        /// Sends the contact form back and swaps the NEXT, RESET and BACK buttons for the
        /// contact-form button again.
        /// </summary>
        private void btnGoback_Click(object sender, EventArgs e)
        {
            contactForm.SendToBack();
            btnGoback.Hide();
            butResetDigitizer.Hide();
            butSendOpenReport.Hide();
            btnContactForm.Visible = true;
        }

        /// <summary>
        /// Opens or refreshes the contact form, then shows BACK and NEXT in place of the
        /// contact-form button. ValidateChildren runs the form's field validation straight away.
        /// </summary>
        private void btnContactForm_Click(object sender, EventArgs e)
        {
            RequestContactForm(sender, e);
            btnContactForm.Hide();
            btnGoback.Visible = true;
            butSendOpenReport.Visible = true;
            contactForm.Refresh();
            contactForm.ValidateChildren();
        }

        private void stepCtrl2_Load(object sender, EventArgs e)
        {

        }

        private void stepCtrl3_Load(object sender, EventArgs e)
        {

        }

        private void panelTask_Paint(object sender, PaintEventArgs e)
        {

        }

        private void rtbMedTech_TextChanged(object sender, EventArgs e)
        {

        }
    }
}

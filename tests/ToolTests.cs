/*
 * Drives the main window through each task against a simulated digitizer whose state is kept in
 * the file Digitizer.state. Each test copies that file to a temp path named by DIGITIZER_STATE, so
 * it can change what the digitizer reports or read what it was sent. Reflection helpers reach
 * private fields and handlers, so buttons are pressed by calling their handlers. Pump runs the
 * message loop until a condition holds, and Answering closes modal dialogs raised meanwhile.
 * Dispose lifts the closing guard, disposes the form, clears the subscriptions closed windows
 * leave on the singletons and deletes the state copy.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Digitizer_Tool;
using DigitizerEngine;
using Xunit;

namespace DigitizerTests
{
    /// <summary>
    /// The program's jobs, run through its main window against the simulated digitizer.
    /// </summary>
    [Collection("Digitizer")]
    public class ToolTests : IDisposable
    {
        /// <summary>
        /// Covering both accesses and both instance and static members lets a single lookup find a
        /// member of any kind.
        /// </summary>
        internal const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        private readonly string dir = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string state = Path.GetTempFileName();
        private DigitizerToolForm form;

        public ToolTests()
        {
            // The program checks for its files in the current directory, and one test moves it to
            // the temp folder, so each test resets it here.
            Environment.CurrentDirectory = dir;
            File.Copy(Path.Combine(dir, "Digitizer.state"), state, true);
            Environment.SetEnvironmentVariable("DIGITIZER_STATE", state);
            Connect.attempCount = 2;
            Report.Instance.AttachmentList.Clear();
        }

        public void Dispose()
        {
            if (form != null)
            {
                // The form refuses to close while this is set, so it is cleared before Dispose.
                SetField(form, "disableClosing", false);
                form.Dispose();
            }
            ForgetClosedWindows();
            File.Delete(state);
        }

        /// <summary>
        /// Closed windows stay subscribed to the engine's singleton and the idle timer; later tests
        /// start clean.
        /// </summary>
        internal static void ForgetClosedWindows()
        {
            // Setting the event fields to null drops every subscriber. Clearing previousMessage
            // stops the next test's first state from being compared with one left over from this
            // test.
            foreach (string name in new string[] { "UpdateState", "EnableControl", "DisableControl", "previousMessage" })
                typeof(EngineState).GetField(name, Any).SetValue(EngineState.Instance, null);
            // A null target is passed because the field is static.
            typeof(ApplicationIdleTimer).GetField("applicationIdle", Any).SetValue(null, null);
        }

        internal static object Field(object o, string name)
        {
            return o.GetType().GetField(name, Any).GetValue(o);
        }

        internal static void SetField(object o, string name, object value)
        {
            o.GetType().GetField(name, Any).SetValue(o, value);
        }

        internal static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, Any).Invoke(o, args);
        }

        /// <summary>
        /// DoEvents lets form handlers, timers and marshalled callbacks run on this thread while
        /// the test waits, polling every 20 ms. The final done() is returned so the caller can
        /// assert on it after a timeout.
        /// </summary>
        internal static bool Pump(Func<bool> done, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>
        /// Runs action, answering each modal dialog it opens with result; gives how many it answered.
        /// </summary>
        internal static int Answering(DialogResult result, Action action)
        {
            // A Forms timer ticks on the UI thread. A modal dialog runs its own message loop, so
            // the timer still fires while action is blocked in ShowDialog. Setting DialogResult
            // closes the dialog.
            int answered = 0;
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
            answer.Interval = 200;
            answer.Tick += delegate
            {
                // The forms are copied to an array because closing one changes OpenForms while it
                // is being walked.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                    if (open.Modal && open.Visible)
                    {
                        open.DialogResult = result;
                        answered++;
                    }
            };
            answer.Start();
            try { action(); }
            finally { answer.Dispose(); }
            return answered;
        }

        private string SubMessages { get { return form.SubMessageList; } }

        private Control Find(Control parent, string name)
        {
            // The search goes through all nested controls, and indexing fails if no control has
            // the name.
            return parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Opens the main window on a task, as Program does, and waits until it has connected and
        /// checked the task's packages.
        /// </summary>
        private void Open(MainTask task)
        {
            // The task and its settings entry are set before Show, as Program does. The wait ends
            // when the package form exists or the message reports the instruction check; the
            // diagnostic task has no packages, so it never gets a package form.
            form = new DigitizerToolForm();
            SetField(form, "mainTask", task);
            SetField(form, "mainTaskDetail", Settings.Default.MainTask[(int)task]);
            form.Show();
            Assert.True(Pump(() => Field(form, "packageForm") != null || SubMessages.Contains(" instructions available")));
            Application.DoEvents();
        }

        private bool StartShown { get { return Find(form, "butStart").Visible; } }

        private void Start()
        {
            Call(form, "butStart_Click", form, EventArgs.Empty);
        }

        [Fact]
        public void StartChecksNameTheFirstMissingFile()
        {
            // The method returns "ok" when everything is found in the current directory, otherwise
            // the name of the first missing file.
            MethodInfo valid = typeof(Settings).Assembly.GetType("Digitizer_Tool.Program").GetMethod("ValidDllExistance", Any);
            Assert.Equal("ok", valid.Invoke(null, null));

            Environment.CurrentDirectory = Path.GetTempPath();
            Assert.Equal("Vscsi32.dll", valid.Invoke(null, null));
        }

        [Theory]
        [InlineData(MainTask.update, "Choose a firmware package.")]
        [InlineData(MainTask.password, "Enter a valid passcode.")]
        [InlineData(MainTask.status, "Click the START button below to begin.")]
        [InlineData(MainTask.diagnostic, "Checking the instructions available for this digitizer . . .")]
        public void EachTaskFindsTheDigitizersPackages(MainTask task, string message)
        {
            // Model, serial and the information XML all come from the simulator through the
            // connection that Open waited for.
            Open(task);

            Assert.Equal("CAD PRO Advantage", Find(form, "digitizerModel").Text);
            Assert.Equal("335000", Find(form, "digitizerSN").Text);
            Assert.True(File.Exists(Report.Instance.AttachmentDir + "DigitizerInformation.xml"));
            Assert.Equal(message, form.MainMessage);
            if (task == MainTask.diagnostic)
                Assert.Contains("No Digitizer Diagnostic instructions available", SubMessages);
            else
                Assert.NotNull(Field(form, "packageForm"));
        }

        [Fact]
        public void UpdateDropsOlderPackagesAndDownloadsEachImage()
        {
            Open(MainTask.update);
            ComboBox packages = (ComboBox)Find(form, "cmbOption");
            // Only one package is left in the list after older ones are dropped.
            Assert.Equal(new object[] { "49.6" }, new ArrayList(packages.Items).ToArray());
            Assert.True(StartShown);

            Start();
            // The fourth step control becomes enabled at the end of the run, so it marks
            // completion.
            Assert.True(Pump(() => ((StepCtrl)Field(form, "stepCtrl4")).Enabled));

            // The state copy records what the digitizer received, so both values must appear in it
            // after the run.
            string digitizer = File.ReadAllText(state);
            Assert.Contains("4096", digitizer);
            Assert.Contains("2048", digitizer);
            Assert.True(Find(form, "butResetDigitizer").Visible);
        }

        [Fact]
        public void AMissingImageFailsItsFileCheck()
        {
            // The image is moved away only for this test and moved back in finally, so the shared
            // package folder stays whole for other tests.
            string image = Path.Combine(dir, "Firmware", "49.6", "dsp.bin");
            File.Move(image, image + ".away");
            try
            {
                Open(MainTask.update);
                Assert.False(StartShown);
                Assert.Contains("dsp.bin does not exist.", SubMessages);
            }
            finally
            {
                File.Move(image + ".away", image);
            }
        }

        [Fact]
        public void PasscodeRulesGateTheUpdateAndTheDigitizerTakesIt()
        {
            Open(MainTask.password);
            Control row = Find(form, "textPasscode");
            MethodInfo enter = row.Parent.GetType().GetMethod("textPasscode_KeyDown", Any);

            // A three-character code is refused with a message. An eight-character code with '!'
            // is also refused, and only the all-alphanumeric eight characters bring back Start.
            row.Text = "ABC";
            enter.Invoke(row.Parent, new object[] { row, new KeyEventArgs(Keys.Enter) });
            Assert.False(StartShown);
            Assert.Contains("Number of characters enter  \"ABC\" is invalid.", SubMessages);

            row.Text = "ZYXW987!";
            enter.Invoke(row.Parent, new object[] { row, new KeyEventArgs(Keys.Enter) });
            Assert.False(StartShown);

            row.Text = "ZYXW9876";
            enter.Invoke(row.Parent, new object[] { row, new KeyEventArgs(Keys.Enter) });
            Assert.True(StartShown);

            Start();
            Assert.True(Pump(() => ((StepCtrl)Field(form, "stepCtrl4")).Enabled));
            // The passcode must reach both the simulated digitizer's file and Info.
            Assert.Contains("ZYXW9876", File.ReadAllText(state));
            Assert.Equal("ZYXW9876", DigitizerEngine.Info.Instance.CorePassword);
        }

        [Fact]
        public void StatusKeepsTheGetResultsForTheReport()
        {
            Open(MainTask.status);
            Start();
            Assert.True(Pump(() => Find(form, "btnContactForm").Visible));

            // A status run leaves three attachments. The first block's last line carries the
            // verdict that the report summary later reads.
            Assert.Equal(3, Report.Instance.AttachmentList.Count);
            MessageContent version = Report.Instance.AttachmentList[0].MessageContent[0];
            Assert.Equal("Version Information", version.Title);
            Assert.Equal("Version Information: Passed", version.Line[version.Line.Count - 1]);
            Assert.True(form.MainMessagePass);
        }

        [Fact]
        public void AFailingRequirementShowsTheContactButton()
        {
            // The state file is edited before Open, so the simulator reports hardware 111 when the
            // window connects.
            File.WriteAllText(state, File.ReadAllText(state).Replace("Hardware = 112", "Hardware = 111"));
            Open(MainTask.update);

            Assert.False(StartShown);
            Assert.False(form.MainMessagePass);
            Assert.True(Find(form, "btnContactForm").Visible);
            Assert.Contains("Digitizer's hardware 111 doesn't match to setup requirement", SubMessages);
        }

        [Fact]
        public void TroubleshootingShowsTheNextStepUntilTheDigitizerAnswers()
        {
            // Without a state file the simulator has no digitizer to report, so the window opens
            // its troubleshooting steps.
            File.Move(state, state + ".away");
            form = new DigitizerToolForm();
            form.Show();
            Control troubleShoot = (Control)Field(form, "troubleShootForm");
            Control step1 = Find(troubleShoot, "step1");
            Assert.True(Pump(() => step1.Visible));
            Control step2 = Find(troubleShoot, "step2");
            Assert.False(step2.Visible);

            Call(step1.Parent, "step1_Click", step1, EventArgs.Empty);
            Assert.True(Pump(() => step2.Visible));
            // Each step is disabled once clicked and shows the next one.
            Assert.False(step1.Enabled);
            Control step3 = Find(troubleShoot, "step3");
            Call(step2.Parent, "step2_Click", step2, EventArgs.Empty);
            Assert.True(Pump(() => step3.Visible));

            // Step 3 waits a minute for the digitizer to come back, and the window answers meanwhile.
            DateTime clicked = DateTime.Now;
            Call(step3.Parent, "step3_Click", step3, EventArgs.Empty);
            // The click returns within five seconds, so the minute's wait does not block the UI
            // thread.
            Assert.True(DateTime.Now - clicked < TimeSpan.FromSeconds(5));
            File.Move(state + ".away", state);
            // The timeout is 90 seconds because the connection is only tried after at least 59
            // seconds, as the next check confirms.
            Assert.True(Pump(() => Field(form, "packageForm") != null, 90));
            Assert.True(DateTime.Now - clicked > TimeSpan.FromSeconds(59));
            Assert.Equal("335000", Find(form, "digitizerSN").Text);
        }

        [Fact]
        public void NextWritesThePdfAndTheZipThenMailsTheReport()
        {
            string outbox = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(outbox);
            // Mail is written as a file into this folder when the variable is set.
            Environment.SetEnvironmentVariable("DIGITIZER_OUTBOX", outbox);
            try
            {
                Open(MainTask.status);
                Start();
                Assert.True(Pump(() => Find(form, "btnContactForm").Visible));
                Call(form, "btnContactForm_Click", form, EventArgs.Empty);
                Control contact = (Control)Field(form, "contactForm");
                Assert.Equal("CAD PRO Advantage", ((TextBox)Field(contact, "txtDigitizerModel")).Text);
                Assert.False(Find(form, "butSendOpenReport").Visible);
                ((TextBox)Field(contact, "txtDigitizerSN")).Text = "335000";
                ((TextBox)Field(contact, "txtContact")).Text = "Pat Lee";
                ((TextBox)Field(contact, "txtPhone")).Text = "555-0100";
                ((TextBox)Field(contact, "txtEmail")).Text = "pat@clinic.example";
                Assert.True(Find(form, "butSendOpenReport").Visible);

                // The reset question that follows a passing status run is answered CANCEL.
                Answering(DialogResult.Cancel, () => Call(form, "butSendOpenReport_Click", form, EventArgs.Empty));

                Report report = Report.Instance;
                Assert.EndsWith(".pdf", report.PdfFile);
                Assert.True(File.Exists(report.PdfFile));
                // The zip holds the two XML files and the PDF, in that order.
                using (ZipArchive zip = ZipFile.OpenRead(report.ZipAttachment))
                    Assert.Equal(new string[] { "DigitizerInformation.xml", "SystemInfo.xml", Path.GetFileName(report.PdfFile) },
                                 zip.Entries.Select(entry => entry.Name).ToArray());
                // Sending removes the XML and .fo working files from the attachment folder.
                Assert.Empty(Directory.GetFiles(report.AttachmentDir, "*.xml"));
                Assert.Empty(Directory.GetFiles(report.AttachmentDir, "*.fo"));
                string mail = File.ReadAllText(Directory.GetFiles(outbox)[0]);
                Assert.Contains("Subject: Film Digitizer Report - 335000", mail);
                // The zip path is cut after its last backslash. A path with none gives −1 + 1 = 0
                // and is kept whole.
                Assert.Contains(report.ZipAttachment.Substring(report.ZipAttachment.LastIndexOf("\\") + 1), mail);
                Assert.False(form.Visible);
            }
            finally
            {
                // The variable is cleared so that later tests do not write mail into the deleted
                // folder.
                Environment.SetEnvironmentVariable("DIGITIZER_OUTBOX", null);
                Directory.Delete(outbox, true);
            }
        }

        [Fact]
        public void ClosingIsRefusedWhileTheEngineIsBusy()
        {
            Open(MainTask.status);

            // While the engine runs tasks, Close leaves the form visible. Once the state is ready,
            // the same call hides it.
            EngineState.Instance.SetNewState(this, ENGINE_STATE.RUNINGTASKS, "Running a task");
            form.Close();
            Assert.True(form.Visible);

            EngineState.Instance.SetNewState(this, ENGINE_STATE.ready, "Task done");
            form.Close();
            Assert.False(form.Visible);
        }

        [Fact]
        public void InvorkerRunsReversedAndJudgesEachRunAfresh()
        {
            ArrayList order = new ArrayList();
            DigitizerInvorker invorker = new DigitizerInvorker();
            Recorded[] commands = new string[] { "A", "B", "C", "D" }.Select(name => new Recorded(name, order)).ToArray();
            foreach (Recorded command in commands)
                invorker.AddCommand(command);

            invorker.ReverseOrder();
            // A command's failure is shown only through passResult, while Execute itself returns
            // true.
            commands[2].Fails = true;
            invorker.ExecuteCommand();
            Assert.Equal(new object[] { "D", "C", "B", "A" }, order.ToArray());
            Assert.False(invorker.PassResult);

            commands[2].Fails = false;
            // Recorded never sets passResult back to true. This passes only because each run
            // restores the results before the commands execute.
            invorker.ExecuteCommand();
            Assert.True(invorker.PassResult);
        }

        private class Recorded : Command
        {
            private string name;
            private ArrayList order;
            public bool Fails;
            public Recorded(string name, ArrayList order) { this.name = name; this.order = order; }
            /// <summary>
            /// The command records its name in order, so the test can check the order the invoker
            /// used.
            /// </summary>
            public override bool Execute() { order.Add(name); if (Fails) passResult = false; return true; }
        }

        [Fact]
        public void AnAttachmentFolderThatIsGoneIsReportedWhenTheDigitizerConnects()
        {
            form = new DigitizerToolForm();
            string attachments = Report.Instance.AttachmentDir;
            // The random folder does not exist, so the connected state must raise exactly one
            // dialog when it finds the folder missing.
            Report.Instance.AttachmentDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
            try
            {
                Assert.Equal(1, Answering(DialogResult.OK, () => form.DigitizerUpdateState(this, new StateEventArgs(ENGINE_STATE.INITIAL, "Connected"))));
            }
            finally
            {
                Report.Instance.AttachmentDir = attachments;
            }
        }

        [Fact]
        public void SyntaxRichTextBoxColoursKeywords()
        {
            Digitizer_Tool.Support_Tool.SyntaxRichTextBox box = new Digitizer_Tool.Support_Tool.SyntaxRichTextBox(null);
            box.Settings.Keywords.Add("Warning");
            box.Settings.KeywordColor = System.Drawing.Color.Red;
            box.CompileKeywords();
            box.Text = "Read this. Warning: hot";
            box.ProcessAllLines();

            // "Read this. " is 11 characters long, so Select(11, 7) covers "Warning".
            // CompileKeywords must run after the keyword is added and before ProcessAllLines.
            box.Select(11, 7);
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), box.SelectionColor.ToArgb());
            box.Select(0, 4);
            Assert.NotEqual(System.Drawing.Color.Red.ToArgb(), box.SelectionColor.ToArgb());
        }
    }
}

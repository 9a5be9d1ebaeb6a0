/*
 * Lets the user pick a firmware package and checks it in three stages: conditions, then
 * requirements, then instruction parameters. Each stage fills its own invoker with check commands,
 * runs it, and reports the result to the host through events. The instruction stage also builds
 * one row control per instruction in panelTask and hands each row the shared execute invoker. When
 * the parent form raises RunInstructions, a BackgroundWorker runs that execute invoker off the UI
 * thread. Meanwhile a one-second timer cancels the run if no progress arrives for about five
 * minutes. Calls go in this order: the constructor, then LoadPackages (which starts the checks
 * through the combo selection), then RunInstructions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using DigitizerEngine;
using DigitizerEngine.Util;
using Digitizer_Tool.Properties;

namespace Digitizer_Tool
{
    public partial class PackageForm : UserControl
    {

        //////////////////////////////
        // delegate message definition
        //////////////////////////////
        public delegate void RequestTrueFalseHandler(object sender, TrueFalseEventArgs e);
        /// <summary>
        /// Raised only by the watchdog in timer_Tick, with Value true, so the host can offer its
        /// contact button.
        /// </summary>
        public event RequestTrueFalseHandler RequestContactFormButton;
        /// <summary>
        /// Raised with Value false when a run starts, so the host can lock its controls while the
        /// worker is busy.
        /// </summary>
        public event RequestTrueFalseHandler EnableUpdateControl;

        public delegate void SimpleMessageHandler(object sender, EventArgs e);
        /// <summary>
        /// TopMostPos fires when the worker finishes, ClearSubMessages at the start of each check
        /// stage, RequirementInstructionMessages at each package selection, and
        /// RunTasksSuccessfullyMessage after a clean run.
        /// </summary>
        public event SimpleMessageHandler TopMostPos;
        public event SimpleMessageHandler ClearSubMessages;
        public event SimpleMessageHandler RequirementInstructionMessages;
        public event SimpleMessageHandler RunTasksSuccessfullyMessage;

        public delegate void MessageHandler(object sender, MessageEventArgs e);
        /// <summary>
        /// InitMainMessage is raised only when the passcode is cleared; the other checks report
        /// through UpdateMainMessage.
        /// </summary>
        public event MessageHandler InitMainMessage;
        public event MessageHandler UpdateMainMessage;
        public event MessageHandler UpdateSubMessage;
        public delegate void InstructionCommandReadyHandler(object sender, InstructionEventArgs e);
        /// <summary>
        /// Carries the Ready flag that ShowStartButton sets, which tells the host whether to enable
        /// its start button.
        /// </summary>
        public event InstructionCommandReadyHandler InstructionCommandReady;

        /// <summary>
        /// Each On* method below checks for subscribers before invoking, so raising an event with
        /// no handlers does nothing.
        /// </summary>
        protected void OnRequestContactFormButton(object sender, TrueFalseEventArgs e)
        {
            if (RequestContactFormButton != null)
                RequestContactFormButton(sender, e);
        }

        protected void OnEnableUpdateControl(object sender, TrueFalseEventArgs e)
        {
            if (EnableUpdateControl != null)
                EnableUpdateControl(sender, e);
        }

        protected void OnTopMostPos(object sender, EventArgs e)
        {
            if (TopMostPos != null)
                TopMostPos(sender, e);
        }

        protected void OnClearSubMessages(object sender, EventArgs e)
        {
            if (ClearSubMessages != null)
                ClearSubMessages(sender, e);
        }

        protected void OnRequirementInstructionMessages(object sender, EventArgs e)
        {
            if (RequirementInstructionMessages != null)
                RequirementInstructionMessages(sender, e);
        }

        protected void OnInitMainMessage(object sender, MessageEventArgs e)
        {
            if (InitMainMessage != null)
                InitMainMessage(sender, e);
        }

        protected void OnUpdateMainMessage(object sender, MessageEventArgs e)
        {
            if (UpdateMainMessage != null)
                UpdateMainMessage(sender, e);
        }

        protected void OnUpdateSubMessage(object sender, MessageEventArgs e)
        {
            if (UpdateSubMessage != null)
                UpdateSubMessage(sender, e);
        }

        protected void OnInstructionCommandReady(object sender, InstructionEventArgs e)
        {
            if (InstructionCommandReady != null)
                InstructionCommandReady(sender, e);
        }

        protected void OnRunTasksSuccessfullyMessage(object sender, EventArgs e)
        {
            if (RunTasksSuccessfullyMessage != null)
                RunTasksSuccessfullyMessage(sender, e);
        }

        ////////////////////////////
        // exposed local variables
        ////////////////////////////
        public Command ParamCmd { get { return paramCmd; } }
        /// <summary>
        /// The row controls built in InstructionParameterCheck receive this same invoker; the
        /// worker later executes whatever it holds.
        /// </summary>
        public DigitizerInvorker ExecuteInstructionInvorker { get { return executeInstructionInvorker; } }

        ////////////////////////////
        // local variables
        ////////////////////////////
        private MainTask mainTask;

        /// <summary>
        /// Column headers for the update/status header row; in diagnostic and status modes before
        /// and after stay null.
        /// </summary>
        private String title;
        private String before;
        private String after;
        private String status;

        /// <summary>
        /// Starts true; only ResultMessageChange changes it, to false, and it decides whether a
        /// finished run reports success.
        /// </summary>
        bool overallResult = true;
        /// <summary>
        /// True only while the worker is running; timer_Tick counts only while this is set.
        /// </summary>
        bool startTimer;

        List<Package> packageList;
        /// <summary>
        /// The package picked in cmbOption; every check stage reads from it.
        /// </summary>
        Package package;

        /// <summary>
        /// One invoker per stage, so clearing one stage's commands never touches another's.
        /// </summary>
        DigitizerInvorker checkConditionInvorker = new DigitizerInvorker();
        DigitizerInvorker checkRequirementInvorker = new DigitizerInvorker();
        DigitizerInvorker checkInstructionInvorker = new DigitizerInvorker();
        DigitizerInvorker executeInstructionInvorker = new DigitizerInvorker();

        /// <summary>
        /// After InstructionParameterCheck, this holds the CheckInstruction for the last parameter
        /// of the last instruction; the passcode handler casts it back.
        /// </summary>
        Command paramCmd;

        /// <summary>
        /// Timer ticks since the last progress report; only backgroundWorker_ProgressChanged resets
        /// it.
        /// </summary>
        int timerCount;
        
        //////////////////////////
        // create package
        //////////////////////////
        public PackageForm(DigitizerToolForm parentForm)
        {
            // Must run first, because the mode branches below show controls that it creates.
            InitializeComponent();
            mainTask = parentForm.MainTask;

            // Only update mode shows the package chooser and fills all four headers.
            if (mainTask == MainTask.update)
            {
                title = "TASKS";
                before = "CURRENT";
                after = "UPDATE";
                status = "STATUS";
                labelOption.Show();
                cmbOption.Show();
            }

            if (mainTask == MainTask.diagnostic)
            {
                title = "TASKS";
                status = "STATUS";
            }

            if (mainTask == MainTask.status)
            {
                title = "TASKS";
                status = "STATUS";
            }

            // Runs start when the parent raises RunInstructions, not from any button in this
            // control.
            parentForm.RunInstructions += new DigitizerToolForm.RequestExecuteHandler(RunInstructions);
        }

        /// <summary>
        /// Each SelectedIndex assignment raises comboBox_SelectedIndexChanged, so the full check
        /// chain runs once per package as it is added. For example, with three packages, indices 0,
        /// 1 and 2 are selected in turn and the last one stays chosen. An empty list selects
        /// nothing and runs no check.
        /// </summary>
        public void LoadPackages(List<Package> package)
        {
            packageList = package;
            int i = 0;
            foreach (Package p in package)
            {
                cmbOption.Items.Add(p.Id);
                cmbOption.SelectedIndex = i++;
            }
        }

        /// <summary>
        /// Picks the package by combo index, then empties panelTask and runs the stages in order,
        /// stopping at the first one that fails.
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnRequirementInstructionMessages(this, null);
            package = packageList[cmbOption.SelectedIndex];
            // Loops backwards because disposing a child removes it from Controls, which would
            // shift any later indices.
            for (int c = panelTask.Controls.Count - 1; c >= 0; c--)
                panelTask.Controls[c].Dispose();
            panelTask.Controls.Clear();

            if (ConditionCheck() == false)
                return;

            // The requirement stage is skipped entirely when the package lists no requirements.
            if(package.Requirement.Count > 0)
                if (PackageRequirementCheck() == false)
                    return;

            InstructionParameterCheck();
        }

        /// <summary>
        /// Rebuilds the condition invoker with one CheckCondition per parameter of every condition,
        /// then executes it. The stage passes only when ExecuteCommand returns true and PassResult
        /// is true. On failure the start button is hidden. The main message is raised whether the
        /// stage passes or fails.
        /// </summary>
        public bool ConditionCheck()
        {
            bool result = true;
            checkConditionInvorker.ClearAllCommand();
            OnClearSubMessages(null, null);

            foreach (Condition condition in package.Condition)
                foreach (ConditionParam param in condition.Param)
                {
                    Command cmd = new CheckCondition(param);
                    cmd.SubMessageChange += new Command.MessageHandler(ConditionCheckMessage);
                    checkConditionInvorker.AddCommand(cmd);
                }

            MessageEventArgs e = new MessageEventArgs();
            e.MainMessage = "Check film digitizer's condition requirements";

            if (checkConditionInvorker.ExecuteCommand() == true && checkConditionInvorker.PassResult == true)
            {
                e.PfLable = true;
            }
            else
            {
                e.PfLable = false;
                ShowStartButton(false);
                result = false;
            }

            OnUpdateMainMessage(this, e);
            return result;
        }

        public void ConditionCheckMessage(object sender, MessageEventArgs e)
        {
            OnUpdateSubMessage(this, e);
        }

        /// <summary>
        /// Works like ConditionCheck, but takes its main message from Settings index 4, and on
        /// failure also requests the info label and the contact button.
        /// </summary>
        public bool PackageRequirementCheck()
        {
            bool result = true;
            checkRequirementInvorker.ClearAllCommand();
            OnClearSubMessages(null, null);

            foreach (Requirement requirement in package.Requirement)
                foreach (RequirementParam param in requirement.Param)
                {
                    Command cmd = new CheckRequirement(param);
                    cmd.SubMessageChange += new Command.MessageHandler(RequirementCheckMessage);
                    checkRequirementInvorker.AddCommand(cmd);
                }

            MessageEventArgs e = new MessageEventArgs();
            e.MainMessage = Settings.Default.MainMessage[4];

            if (checkRequirementInvorker.ExecuteCommand() == true && checkRequirementInvorker.PassResult == true)
            {
                e.PfLable = true;
            }
            else
            {
                e.PfLable = false;

                e.InfoLable = true;
                e.ShowContactButton = true;
                ShowStartButton(false);
                result = false;
            }
            OnUpdateMainMessage(this, e);
            return result;
        }

        public void RequirementCheckMessage(object sender, MessageEventArgs e)
        {
            OnUpdateSubMessage(this, e);
        }

        /// <summary>
        /// Rebuilds both the check invoker and the execute invoker, then lays out one row per
        /// instruction, each 22 pixels below the last. In update or status mode a header row sits
        /// at y 0, so two instructions land at y 22 and y 44. In diagnostic mode no rows are added.
        /// </summary>
        public bool InstructionParameterCheck()
        {
            checkInstructionInvorker.ClearAllCommand();
            executeInstructionInvorker.ClearAllCommand();
            OnClearSubMessages(null, null);

            int i = 0;

            if (mainTask == MainTask.update || mainTask == MainTask.status)
            {
                UpdateMessageCtrl updateMessageCtrlCmd;
                updateMessageCtrlCmd = new UpdateMessageCtrl(title, before, after, status);
                updateMessageCtrlCmd.Location = new Point(45, (i++) * 22);
                panelTask.Controls.Add(updateMessageCtrlCmd);
            }

            foreach (Instruction instruction in package.Instruction)
            {
                // Only the exact string "yes" marks an instruction as display-only.
                bool displayOnly = instruction.DisplayOnly == "yes";

                foreach (InstructionParam param in instruction.Param)
                {
                    // paramCmd is overwritten for each parameter, so the row below receives this
                    // instruction's last parameter check.
                    paramCmd = new CheckInstruction(param);
                    paramCmd.SubMessageChange += new Command.MessageHandler(InstructionCheckMessage);
                    checkInstructionInvorker.AddCommand(paramCmd);
                }

                // This command is not added to an invoker here; it goes to the row control
                // together with executeInstructionInvorker.
                Command insCommand = new InstructionCommand(instruction.Execute, instruction.Function, instruction.Item, instruction.Param);

                if (mainTask == MainTask.update || mainTask == MainTask.status)
                {
                    UpdateMessageCtrl updateMessageCtrlCmd;
                    updateMessageCtrlCmd = new UpdateMessageCtrl(this, (CheckInstruction)paramCmd, (InstructionCommand)insCommand, executeInstructionInvorker);
                    updateMessageCtrlCmd.Title = instruction.Function;
                    updateMessageCtrlCmd.After = instruction.Item;
                    updateMessageCtrlCmd.DisplayOnly = displayOnly;
                    updateMessageCtrlCmd.Location = new Point(45, (i++) * 22);
                    panelTask.Controls.Add(updateMessageCtrlCmd);
                }

                // Password rows are all placed at (65, 0) with no header row. Their entry and
                // clear events feed back into the overload below and into
                // InstructionParameterClear.
                if (mainTask == MainTask.password)
                {
                    UpdatePasswordCtrl updatePasswordCtrlCmd;
                    updatePasswordCtrlCmd = new UpdatePasswordCtrl(this, (CheckInstruction)paramCmd, (InstructionCommand)insCommand, executeInstructionInvorker);
                    updatePasswordCtrlCmd.InstructionParameterCheck += new UpdatePasswordCtrl.InstructionParameterCheckHandler(InstructionParameterCheck);
                    updatePasswordCtrlCmd.InstructionParameterClear += new UpdatePasswordCtrl.InstructionParameterCheckHandler(InstructionParameterClear);
                    updatePasswordCtrlCmd.Location = new Point(65, 0);
                    panelTask.Controls.Add(updatePasswordCtrlCmd);
                }
            }

            MessageEventArgs e = new MessageEventArgs();
            e.MainMessage = Settings.Default.MainMessage[5];

            // On success this returns without raising UpdateMainMessage; only a failure reports a
            // main message.
            if (checkInstructionInvorker.ExecuteCommand() == true && checkInstructionInvorker.PassResult == true)
            {
                e.PfLable = true;
                ShowStartButton(true);
                return true;
            }
            else
            {
                e.PfLable = false;
                ShowStartButton(false);
                OnUpdateMainMessage(this, e);
            }
            return false;
        }

        public void InstructionCheckMessage(object sender, MessageEventArgs e)
        {
            OnUpdateSubMessage(this, e);
        }

        /// <summary>
        /// Stores the entered text in paramCmd and reruns the check commands that are already
        /// built. A pass with ButtonRequest shows the start button and returns with no message. A
        /// pass without ButtonRequest reports success but leaves the button unchanged. A failure
        /// hides the button and offers the contact button.
        /// </summary>
        public void InstructionParameterCheck(object sender, EnterEventArgs e)
        {
            CheckInstruction cmd = (CheckInstruction)paramCmd;
            cmd.StringEnter = e.Value;

            MessageEventArgs message = new MessageEventArgs();
            message.MainMessage = "Enter a valid passcode";

            if (checkInstructionInvorker.ExecuteCommand() == true && checkInstructionInvorker.PassResult == true)
            {
                message.PfLable = true;
                message.InfoLable = true;
                message.ShowContactButton = false;
                if (e.ButtonRequest == true)
                {
                    ShowStartButton(true);
                    return;
                }
            }
            else
            {
                message.PfLable = false;
                message.InfoLable = true;
                message.ShowContactButton = true;
                ShowStartButton(false);
            }

            OnUpdateMainMessage(this, message);
        }

        /// <summary>
        /// Resets the passcode prompt through InitMainMessage and hides the start button.
        /// </summary>
        public void InstructionParameterClear(object sender, EnterEventArgs e)
        {
            MessageEventArgs message = new MessageEventArgs();
            message.MainMessage = "Enter a valid passcode";
            OnInitMainMessage(this, message);
            ShowStartButton(false);
        }

        /// <summary>
        /// Not subscribed in this file. Any result whose PfLable is false marks the whole run as
        /// failed.
        /// </summary>
        public void ResultMessageChange(object sender, MessageEventArgs e)
        {
            if (e.PfLable == false)
                overallResult = false;

            OnUpdateSubMessage(this, e);
        }

        public void ShowStartButton(bool show)
        {
            InstructionEventArgs e = new InstructionEventArgs();
            e.Ready = show;
            OnInstructionCommandReady(this, e);
        }

        /// <summary>
        /// Locks the host controls and the package chooser before starting. RunWorkerAsync throws
        /// if the worker is already busy.
        /// </summary>
        public void RunInstructions(object sender, EventArgs e)
        {
            TrueFalseEventArgs trueFalseEvent = new TrueFalseEventArgs();
            trueFalseEvent.Value = false;
            OnEnableUpdateControl(this, trueFalseEvent);
            cmbOption.Enabled = false;

            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. Setting startTimer here starts the watchdog only once work
        /// has begun.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            startTimer = true;
            BackgroundWorker worker = sender as BackgroundWorker;

            if (mainTask == MainTask.update)          // For update: reverse execute for firmware remove and all other post process actions
                executeInstructionInvorker.ReverseOrder();

            // The invoker gets the worker and the event args so it can report progress and check
            // for cancellation.
            e.Result = executeInstructionInvorker.ExecuteBKthreadCommand(worker, e);

            // Setting Cancel makes RunWorkerCompleted see Cancelled and skip its reporting.
            if (worker.CancellationPending)
                e.Cancel = true;

        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            timerCount = 0;
        }

        /// <summary>
        /// Runs on the UI thread. It stops the watchdog and raises TopMostPos in every case, then
        /// stays silent on cancel, shows a message box on error, and reports success only when
        /// overallResult is still true. e.Result is not read.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            startTimer = false;
            OnTopMostPos(this, null);

            if (e.Cancelled == true)
            {
                return;
            }
            else if (e.Error != null)
            {
                string message = String.Format("An error occurred: {0}", e.Error.Message);
                MessageBox.Show(message);
            }
            else
            {
                if (overallResult == true)
                {
                    OnRunTasksSuccessfullyMessage(this, null);
                }
            }
        }

        /// <summary>
        /// Fires every 1000 ms. Because timerCount++ compares before it increments, the cancel
        /// fires on the 301st tick with no progress, about 301 seconds. The count then passes 300,
        /// so the cancel does not repeat until progress resets it. timerCount is not reset when a
        /// run starts, so a new run carries on from the earlier count until its first progress
        /// report.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (startTimer == true)
            {
                if (timerCount++ == 300)
                {
                    // Only requests cancellation; the run stops when ExecuteBKthreadCommand sees
                    // CancellationPending.
                    backgroundWorker.CancelAsync();

                    MessageEventArgs message = new MessageEventArgs();
                    message.SubMessage = "Cannot communicate with digitizer. Restart this application, repower digitizer then try again.";
                    OnUpdateSubMessage(this, message);

                    TrueFalseEventArgs trueFalseEventArgs = new TrueFalseEventArgs();
                    trueFalseEventArgs.Value = true;
                    OnRequestContactFormButton(this, trueFalseEventArgs);
                    return;
                }
            }
            return;
        }
    }
}

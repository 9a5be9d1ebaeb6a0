/*
 * Runs a list of digitizer checks and reports their outcome through events. DigitizerInvorker
 * holds Command objects and runs each one's Execute in the order they were added, either directly
 * or on a BackgroundWorker with cancellation and progress. CheckRequirement and CheckCondition
 * compare a parameter against values read from the shared Info singleton. On a mismatch they raise
 * SubMessageChange twice: once with the failure and once with the expected value. A mismatch
 * clears the command's passResult, but Execute still returns true, so a false return from Execute
 * aborts the run while a failed check does not.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using DigitizerEngine;

namespace Digitizer_Tool
{
    /// <summary>
    /// Both contain an Execute() function to execute the command. There are 2 kinds of command, one is check
    /// digitizer. SubMessageChange event is used to trigger the function in the main 
    /// program which can used to update the message to be updated in the GUI report window.
    /// </summary>
    public abstract class Command
    {
        public string detailMessage;
        /// <summary>
        /// Reset to true by ExecuteCommand before each run; the checks set it false on any
        /// mismatch, and the invoker folds it into PassResult.
        /// </summary>
        public bool passResult = true;
        public delegate void MessageHandler(object sender, MessageEventArgs e);
        /// <summary>
        /// Backing delegates for the three events; the explicit add/remove accessors combine and
        /// detach handlers on these fields, and the On... methods invoke them only when at least
        /// one handler is attached.
        /// </summary>
        private MessageHandler SubMessageChangeEvent;
        private MessageHandler StartExeMessageChangeEvent;
        private MessageHandler ResultMessageChangeEvent;

        public event MessageHandler SubMessageChange
        {
            add
            {
                SubMessageChangeEvent += value;
            }
            remove
            {
                SubMessageChangeEvent -= value;
            }
        }

        public event MessageHandler StartExeMessageChange
        {
            add
            {
                StartExeMessageChangeEvent += value;
            }
            remove
            {
                StartExeMessageChangeEvent -= value;
            }
        }

        public event MessageHandler ResultMessageChange
        {
            add
            {
                ResultMessageChangeEvent += value;
            }
            remove
            {
                ResultMessageChangeEvent -= value;
            }
        }

        public abstract bool Execute();

        protected void OnStartExeMessageChange(object sender, MessageEventArgs e)
        {
            if (StartExeMessageChangeEvent != null)
                StartExeMessageChangeEvent(sender, e);
        }

        protected void OnSubMessageChange(object sender, MessageEventArgs e)
        {
            if (SubMessageChangeEvent != null)
                SubMessageChangeEvent(sender, e);
        }

        protected void OnExeMessageChange(object sender, MessageEventArgs e)
        {
            if (ResultMessageChangeEvent != null)
                ResultMessageChangeEvent(sender, e);
        }

        /// <summary>
        /// Appends to the AttachmentList of the shared Report singleton, so attachments from every
        /// command collect in one list; null is ignored.
        /// </summary>
        public void AddAttachment(Attachment attachment)
        {
            if (attachment != null)
            {
                Report report = Report.Instance;
                report.AttachmentList.Add(attachment);
            }
        }
    }

    /// <summary>
    /// The invoker which have a container multiply Concrete Command ("check digitizer" as Receiver) had
    /// been assigned in.
    /// </summary>
    public class DigitizerInvorker
    {
        /// <summary>
        /// Holds Command objects in the order added; both execute methods walk it in that order,
        /// which ReverseOrder flips.
        /// </summary>
        private ArrayList arrayCommand = new ArrayList();	// command collection
        private bool passResult;
        /// <summary>
        /// A testsuite pass result.
        /// </summary>
        public bool PassResult
        {
            get { return passResult; }
        }

        /// <summary>
        /// Add subtest object in collection
        /// </summary>
        public void AddCommand(Command c)
        {
            arrayCommand.Add(c);
        }

        /// <summary>
        /// Remove object from the collection.
        /// </summary>
        public void ClearCommand(Command c)
        {
            arrayCommand.Remove(c);
        }

        /// <summary>
        /// Remove all the object in the collection.
        /// </summary>
        public void ClearAllCommand()
        {
            arrayCommand.Clear();
        }

        public void SortCommand()
        {
            arrayCommand.Sort();
        }

        public void ReverseOrder()
        {
            arrayCommand.Reverse();
        }

        /// <summary>
        /// Returns false as soon as a command's Execute returns false, leaving the remaining
        /// commands unrun and PassResult reflecting only the commands run so far. Otherwise it
        /// returns true, with PassResult false if any command's passResult ended false, so a failed
        /// check yields true here but false from PassResult.
        /// </summary>
        public bool ExecuteCommand()
        {
            passResult = true;
            foreach (Command command in arrayCommand)
            {
                // Every command starts the run as passed; only its own mismatch fails it.
                command.passResult = true;
                if (!command.Execute())
                    return false;
                if (!command.passResult)
                    passResult = false;
            }
            return true;
        }

        /// <summary>
        /// Execute the command in the collection (background thread use only).
        /// </summary>
        public bool ExecuteBKthreadCommand(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Checks cancellation before the first command and again before each one, setting
            // e.Cancel so the worker's completion reports a cancelled run; a command already
            // running is not interrupted.
            if (worker.CancellationPending == true)
            {
                e.Cancel = true;
                return false;
            }

            double num = 1;

            foreach (Command command in arrayCommand)
            {
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return false;
                }

                if (!command.Execute())
                    return false;

                // num counts finished commands starting at 1, so with 4 commands progress goes 25,
                // 50, 75, 100; with 3, the values 33.33 and 66.67 round through Convert.ToInt16 to
                // 33 and 67. An empty list reports nothing and returns true.
                int precent = Convert.ToInt16((num++ / arrayCommand.Count) * 100);
                worker.ReportProgress(precent);
                // Pauses half a second after each command, so a run takes at least 0.5 s per
                // command.
                System.Threading.Thread.Sleep(500);
            }
            return true;
        }
    }

    /// <summary>
    /// The Concrete Command (Receiver is "check digitizer").
    /// </summary>
    public class CheckCondition : Command
    {
        private ConditionParam Param;
        public CheckCondition(ConditionParam param)
        {
            Param = param;
        }
        public override bool Execute()
        {
            Info info = Info.Instance;
            bool pfLable = true;

            // The nested checks apply only when this condition targets the configuration type the
            // digitizer reports; for any other Id, condition or type, Execute does nothing and
            // passes.
            if (Param.Id == "HwDrvConfig" && Param.Condition == ConditionValue.EQUAL && Param.Type == info.HwDrvConfig)
            {
                for (int i = 0; i < Param.Valid.Count; i++)
                {
                    // Each Valid entry with Id Kernel and EQUAL compares versions as 16-bit
                    // integers, so required "3" against reported "4" fails. A non-numeric version
                    // throws FormatException and one outside -32768..32767 throws
                    // OverflowException. Every failing entry emits its own pair of messages.
                    if (Param.Valid[i].Id == "Kernel" && Param.Valid[i].Condition == ConditionValue.EQUAL && Convert.ToInt16(Param.Valid[i].Version) != Convert.ToInt16(info.Kernel))
                    {
                        pfLable = false;
                        GenerateMessage("kernel", info.Kernel, pfLable);
                        ConditionMessage("kernel", Param.Valid[i].Version);
                    }
                }
            }
            // Always true, so the invoker keeps running later commands; the check's result travels
            // through passResult.
            return true;
        }

        /// <summary>
        /// Generate failure message to the SubMessageChange event.
        /// </summary>
        private void GenerateMessage(string name, string item, bool pf)
        {
            // Produces e.g. "Digitizer's kernel 4 doesn't match to setup requirement", marks it
            // with pf, and clears passResult, so calling this is what makes the command fail.
            StringBuilder message = new StringBuilder();
            message.Append("Digitizer's ");
            message.Append(String.Format("{0} {1} doesn't match to setup requirement", name, item));

            MessageEventArgs e = new MessageEventArgs();
            e.SubMessage = message.ToString();
            e.PfLable = pf;
            OnSubMessageChange(this, e);
            passResult = false;
        }

        private void ConditionMessage(string name, string category)
        {
            StringBuilder message = new StringBuilder();
            message.Append(String.Format("Condition: Digitizer's {0} must be ", name));

            // The wording follows the outer Param's condition and type, not the Valid entry's;
            // since Execute calls this only when the outer condition is EQUAL, the EQUAL branch is
            // the one reached, e.g. "Condition: Digitizer's kernel must be the same type of 3"
            // when Type is non-null.
            if (Param.Condition == ConditionValue.EQUAL)
            {
                if (Param.Type != null)
                    message.Append(String.Format("the same type of {0}", category));
                else
                    message.Append(String.Format("equal to {0}", category));
            }

            if (Param.Condition == ConditionValue.GREATER_THAN)
            {

                message.Append(String.Format("greater than {0}", category));
            }

            if (Param.Condition == ConditionValue.EXIT)
            {
                message.Append("installed before running this test");
            }
            // PfLable is left unset on this follow-up line; only the failure line from
            // GenerateMessage carries the flag.
            MessageEventArgs e = new MessageEventArgs();
            e.SubMessage = message.ToString();
            OnSubMessageChange(this, e);
        }

    }

    /// <summary>
    /// The Concrete Command (Receiver is "check digitizer").
    /// </summary>
    public class CheckRequirement : Command
    {
        private RequirementParam Param;
        public CheckRequirement(RequirementParam param)
        {
            Param = param;
        }
        public override bool Execute()
        {
            Info info = Info.Instance;
            bool pfLable = true;

            // Each branch requires a different Id, so at most one check runs per command; a Param
            // whose Id or Condition matches none of them passes silently. Hardware compares as
            // 16-bit integers, so "02" equals "2".
            if (Param.Id == "Hardware" && Param.Condition == ConditionValue.EQUAL && Convert.ToInt16(Param.Version) != Convert.ToInt16(info.Hw))
            {
                pfLable = false;
                GenerateMessage("hardware", info.Hw, pfLable);
                RequirementMessage("hardware");
            }
            if (Param.Id == "Elan" && Param.Condition == ConditionValue.GREATER_THAN && Convert.ToDouble(Param.Version) > Convert.ToDouble(info.Fw))
            {
                pfLable = false;
                GenerateMessage("elan firmware", info.Fw, pfLable);
                RequirementMessage("elan firmware");
            }
            if (Param.Id == "Kernel" && Param.Condition == ConditionValue.EQUAL && Convert.ToInt16(Param.Version) != Convert.ToInt16(info.Kernel))
            {
                pfLable = false;
                GenerateMessage("kernel", info.Kernel, pfLable);
                RequirementMessage("kernel");
            }
            // This check and the SerialRange, Lamp and MCB checks compare strings with ordinal,
            // case-sensitive equality, so "A1" and "a1" differ.
            if (Param.Id == "HwDrvConfig" && Param.Condition == ConditionValue.EQUAL && Param.Type != info.HwDrvConfig)
            {
                pfLable = false;
                GenerateMessage("hardware driver configuation", info.HwDrvConfig, pfLable);
                RequirementMessage("hardware driver configuation");
            }
            if (Param.Id == "SerialRange" && Param.Condition == ConditionValue.EQUAL && Param.Version != info.SerialRange)
            {
                pfLable = false;
                GenerateMessage("serial range", info.SerialRange, pfLable);
                RequirementMessage("serial range");
            }
            if (Param.Id == "Lamp" && Param.Condition == ConditionValue.EQUAL && Param.Type != info.LampType)
            {
                pfLable = false;
                GenerateMessage("lamp type", info.LampType, pfLable);
                RequirementMessage("lamp type");
            }
            if (Param.Id == "Feeder" && Param.Condition == ConditionValue.EXIT)
            {
                // The feeder counts as installed only when its reported value is exactly four
                // digits, e.g. "0123" passes while "" or "12345" fails; a null value makes
                // Regex.IsMatch throw ArgumentNullException.
                if (!Regex.IsMatch(info.Feeder, @"^\d\d\d\d$"))
                {
                    pfLable = false;
                    GenerateMessage("film feeder", info.Feeder, pfLable);
                    RequirementMessage("film feeder");
                }
            }
            if (Param.Id == "MCB" && Param.Condition == ConditionValue.EQUAL && Param.Version != info.MotorBdFw)
            {
                pfLable = false;
                GenerateMessage("motor control board", info.MotorBdFw, pfLable);
                RequirementMessage("motor control board");
            }
            // Always true, so failures surface only through passResult and the messages.
            return true;
        }

        /// <summary>
        /// Generate failure message to the SubMessageChange event.
        /// </summary>
        private void GenerateMessage(string name, string item, bool pf)
        {
            StringBuilder message = new StringBuilder();
            message.Append("Digitizer's ");
            message.Append(String.Format("{0} {1} doesn't match to setup requirement", name, item));

            MessageEventArgs e = new MessageEventArgs();
            e.SubMessage = message.ToString();
            e.PfLable = pf;
            OnSubMessageChange(this, e);
            passResult = false;
        }

        /// <summary>
        /// Builds the expected-value line that follows GenerateMessage, e.g. for Elan with version
        /// 2.5: "Requirement: Digitizer's elan firmware must be greater than 2.5". Under EQUAL, a
        /// non-null Type is shown instead of Version.
        /// </summary>
        private void RequirementMessage(string name)
        {
            StringBuilder message = new StringBuilder();
            message.Append(String.Format("Requirement: Digitizer's {0} must be ", name));

            if (Param.Condition == ConditionValue.EQUAL)
            {
                if (Param.Type != null)
                    message.Append(String.Format("the same type of {0}", Param.Type));
                else
                    message.Append(String.Format("equal to {0}", Param.Version));
            }

            if (Param.Condition == ConditionValue.GREATER_THAN)
            {

                message.Append(String.Format("greater than {0}", Param.Version));
            }

            if (Param.Condition == ConditionValue.EXIT)
            {
                message.Append("installed before running this test");
            }
            MessageEventArgs e = new MessageEventArgs();
            e.SubMessage = message.ToString();
            OnSubMessageChange(this, e);
        }

    }
}

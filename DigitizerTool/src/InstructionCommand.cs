/*
 * Runs one scripted step against a film digitizer, chosen by the Exe string: "Download" sends a
 * binary file, "Change" sets a passcode and "Get" runs a list of DIAG or SEND commands. Execute
 * resets passResult, dispatches on Exe and then Function, and collects failure lines in a
 * MessageContent; only the Get branch wraps them in an Attachment. It then builds a summary line
 * from Exe, Function, Item and each parameter's Item and raises the sub-message and exe-message
 * events with the same arguments. Instances sort by Function.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using DigitizerEngine;
using System.IO;
using System.Threading;

namespace Digitizer_Tool
{
    public class InstructionCommand : Command, IComparable
    {
        /// <summary>
        /// Success code for DSP, Firmware, FPGA and LUT downloads, for password changes and for
        /// SEND commands.
        /// </summary>
        private static int cNOERROR = 0;
        /// <summary>
        /// The only ExeDiag return that counts as a failure; any other value leaves the DIAG step
        /// passing.
        /// </summary>
        private static int cCHECK_CONDITION = -1;
        /// <summary>
        /// Success code for the Feeder and MCB downloads, which report completion with this value
        /// instead of cNOERROR.
        /// </summary>
        private static int cRECEIVECOMPLETE = 6;

        private String Exe; // Executable method
        private String Function;  // Function's name
        private String Item;    // Item info

        private MessageContent msgContent = new MessageContent();
        private List<InstructionParam> Param = new List<InstructionParam>();

        private bool ReportError;

        public String ExeMethod { get { return Exe; } } 

        //
        // Constructor
        //
        public InstructionCommand(String execute, String function, String item, List<InstructionParam> param)
        {
            Exe = execute;
            Function = function;
            Item = item;
            // The caller's list is kept by reference, replacing the empty list from the field
            // initializer.
            Param = param;
        }

        //
        // Execute a process to communicate with a digitizer
        //
        public override bool Execute()
        {
            // Raised before any work, so the form can show the running step even if a later branch
            // returns early.
            OnStartExeMessageChange(this, null); // Raise a event to show current task running

            // Reset on every run, because each branch below only ever sets it to false; the lines
            // start anew, as the earlier run's attachment keeps its own.
            passResult = true;
            msgContent = new MessageContent();
            string exeMessage = "";

            // Param[0] is read unconditionally, so the parameter list needs at least one entry for
            // every Exe type.
            ReportError = Param[0].ReportError;

            if (Exe == "Download")  // Download a binary code to a digitizer
            {
                // Returns false without raising any message event, unlike every other path, which
                // returns true.
                if (Param[0].Directory == null || Param[0].Item == null)
                    return false;

                Download downLoad = new Download();
                string fileName = string.Format("{0}\\{1}", Settings.Default.AppDirectory + Param[0].Directory, Param[0].Item);

               // A Function not listed here leaves passResult true, so an unknown download type
               // counts as passing.
               if (Function == "DSP" && downLoad.Dsp(fileName) != cNOERROR)
                   passResult = false;
               if (Function == "Firmware" && downLoad.Firmware(fileName) != cNOERROR)
                   passResult = false;
               if (Function == "Feeder" && downLoad.Feeder(fileName) != cRECEIVECOMPLETE)
                   passResult = false;
               if (Function == "MCB" && downLoad.MotorControlBoard(fileName) != cRECEIVECOMPLETE)
                   passResult = false;
               if (Function == "FPGA" && downLoad.FPGA(fileName) != cNOERROR)
                   passResult = false;
               if (Function == "LUT" && downLoad.LUT(fileName) != cNOERROR)
                   passResult = false;

                if (!passResult)
                {
                    exeMessage = string.Format("{0} {1}: Failed to downnload digitizer's binary file \"{2}\"",
                                                       Exe, Function, Param[0].Item);
                    msgContent.Line.Add(exeMessage);
                    // Only the download branch shows a dialog; it is modal, so Execute waits until
                    // the user closes it.
                    System.Windows.Forms.MessageBox.Show(exeMessage, "Download Code", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);                                                     
                }
            }
            if (Exe == "Change")  // Chance passcode
            {
                ChangePassword changePassword = new ChangePassword();
                string szPW = Param[0].Item;

                // The else-if chain calls at most one ChangePassword method; both "full password"
                // and "password" use Full.
                if (Function == "core password" && changePassword.Core(szPW) != cNOERROR)
                    passResult = false;
                else if (Function == "extended password" && changePassword.Extended(szPW) != cNOERROR)
                    passResult = false;
                else if ((Function == "full password" || Function == "password") && changePassword.Full(szPW) != cNOERROR)
                    passResult = false;

                if (!passResult)
                {
                    exeMessage = string.Format("{0} {1}: Failed to change film digitizer's passcode \"{2}\"",
                                               Exe, Function, szPW);
                    msgContent.Line.Add(exeMessage);
                }
            }
            if (Exe == "Get") // Execute a command from the digitizer's user manual
            {
                Function diagFunction = new Function();
                // Created once before the loop and passed to every DIAG call; its entries are
                // copied into the message lines after each call.
                ArrayList diagStatus = new ArrayList();

                msgContent.Title = Function;

                Attachment curAttachment = new Attachment();

                // Every parameter runs even after a failure, and each failure overwrites
                // exeMessage, so the event carries only the last failure while msgContent keeps
                // all of them.
                for (int i = 0; i < Param.Count; i++)
                {
                    string exeType = Param[i].Type;
                    string cmd = Param[i].Item;
                    int lines = Param[i].Lines;

                    if (exeType == "DIAG")
                    {
                        if (diagFunction.ExeDiag(cmd, diagStatus, false, lines) == cCHECK_CONDITION)
                        {
                            passResult = false;
                            
                            exeMessage = string.Format("{0} {1} status: Failed to execute film digitizer command \"{2}\"",
                                        Exe, Function, cmd);
                            msgContent.Line.Add(exeMessage);
                        }

                        foreach (string msg in diagStatus)
                            msgContent.Line.Add(msg);
                    }

                    if (exeType == "SEND")
                    {
                        if (diagFunction.ExeSend(cmd) != cNOERROR)
                        {
                            passResult = false;

                            exeMessage = string.Format("{0} {1} status: Failed to execute film digitizer command \"{2}\"",
                                        Exe, Function, cmd);
                            msgContent.Line.Add(exeMessage);
                        }

                        // Pauses one second after these two commands before the next parameter is
                        // sent.
                        if (cmd == "8 1" || cmd == "8 3")
                            Thread.Sleep(1000);
                    }

                }

                curAttachment.MessageContent.Add(msgContent); // Pass error messages
                AddAttachment(curAttachment);
            }
            
            // Raised even on success, when exeMessage is still empty.
            GenerateMessage(exeMessage);

            return true;
        }

        //
        // Generates a string for the message
        //
        private void GenerateMessage(string subMessage)
        {
            StringBuilder mainMsg = new StringBuilder(); // Generate main message
            // For Exe "Get", Function "status", Item "x" and parameter Items "A" and "B", this
            // gives "Get status x , A, B": the trailing space here comes before each ", ".
            mainMsg.Append(string.Format("{0} {1} {2} ", Exe, Function, Item));

            foreach (InstructionParam param in Param)
            {
                mainMsg.Append(", ");
                mainMsg.Append(param.Item); // Show execute info 
            }

            // Raise main form event
            MessageEventArgs msgEventArgs = new MessageEventArgs(mainMsg.ToString(), subMessage, passResult);

            OnSubMessageChange(this, msgEventArgs);
            // Both events get the same argument object, in this order.
            OnExeMessageChange(this, msgEventArgs);
        }


        public int CompareTo(object obj)
        {
            // The cast throws InvalidCastException when obj is not an InstructionCommand.
            InstructionCommand item = (InstructionCommand)obj;

            return Function.CompareTo(item.Function);
        }
    }
}

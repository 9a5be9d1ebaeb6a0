using System;
using System.IO;
using System.Windows.Forms;
using DigitizerEngine;

namespace Digitizer_Tool
{
    //
    // A command that Checks out the parameters of a command
    // if it passes the requirement
    //
    public class CheckInstruction : Command, IComparable
    {
        // Instruction instance
        private InstructionParam Param;

        // Parameter Setter
        public string StringEnter { set { Param.Item = value; } }

        string subMessage = "";
        //
        // Constructor
        //
        public CheckInstruction(InstructionParam param)
        {
            // Keeps the reference passed in, so later writes through StringEnter change the
            // caller's InstructionParam.
            Param = param;
        }

        //
        // Check the validation of a function's parameter
        //
        public override bool Execute()
        {
            bool pass = true;

            // Cleared on every run so a pass never reports the message left from an earlier
            // failure.
            subMessage = "";

            // Check if a file exist or not
            if (Param.Check == CheckValue.FILE && Param.Condition == ConditionValue.EXIT) // Only file existing checking is supported for now
            {
                // AppDirectory and Directory are joined with no separator, so AppDirectory is
                // expected to end with one; the item is then added after a backslash.
                string filename = string.Format("{0}\\{1}",
                      Settings.Default.AppDirectory + Param.Directory, Param.Item);

                FileInfo file = new FileInfo(filename);
                if (!file.Exists)
                {
                    pass = false;

                    subMessage =
                        GenerateMessage("File", filename, "does not exist.", pass);
                }
            }// Verify if a field character is invalid or not
            else if (Param.Check == CheckValue.COUNT)
            {
                // A "?" entry of the wrong length still fails, but it leaves subMessage empty, so
                // no detail text is shown for it.
                if (Param.Item.Length != Param.Value) // Check if the nubers of characters entered is invalid or not
                {
                    pass = false;

                    if( Param.Item != "?" )
                        subMessage =
                            GenerateMessage("Number of characters enter ", "\"" + Param.Item + "\"",
                                            "is invalid.", pass);
                }
                else  // Check if the characters entered are invalid or not
                {
                    bool matched = false;
                    string itemName = Param.Item;

                    if (Param.Valid.Count == 0)
                        matched = true;
                    else
                    {
                        // The Valid rules match the last characters of the entry. For example,
                        // Value 8 with 3 rules gives offset 5, so rule 0 checks character 5 and
                        // rule 2 checks character 7.
                        int offset = Param.Value - Param.Valid.Count;

                        for (int i = 0; i < Param.Valid.Count; i++)
                        {
                            string values = Param.Valid[i].Values;
                            // Each comma-separated entry is compared by its first character only,
                            // so "AB" in the list accepts 'A'.
                            string[] itemList = values.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                            foreach (string cval in itemList)
                            {
                                // If the rule string has no entries, the loop never runs and
                                // matched keeps its previous value (false on the first rule), so
                                // the check fails.
                                if (itemName[i + offset] == cval[0])
                                {
                                    matched = true;
                                    break;
                                }
                                else
                                    matched = false;
                            }

                            // Stops at the first position that has no match, and the whole entry
                            // is reported as invalid.
                            if (!matched)
                                break;
                        }
                    }

                    if (!matched)
                    {
                        pass = false;
                        subMessage =
                            GenerateMessage("characters enter ", string.Format("\"{0}\"", itemName), "are invalid.", pass);
                    }
                }
            }

            CheckValidMessage(pass);

            // Always returns true, even when the check fails; the failure is passed on through
            // passResult and the event raised above.
            return true;
        }

        //
        // A method that notifies main program if a verification passes or fails
        //
        private void CheckValidMessage(bool pf)
        {
            string msg;
            if (pf)
                msg = "valid";
            else
            {
                msg = "invalid";

                // Only a failure writes passResult; a pass leaves whatever value it already had.
                passResult = false;  // Test Failed
            }

            // Raise main form event
            MessageEventArgs msgEventArgs = new MessageEventArgs();

            msgEventArgs.SubMessage = subMessage;
            msgEventArgs.CheckMessage = msg;
            msgEventArgs.PfLable = pf;

            OnSubMessageChange(this, msgEventArgs);
        }

        //
        // Generates a string with a specific format
        //
        private string GenerateMessage(string name, string item, string msg, bool pf)
        {
            return String.Format("{0} {1} {2}", name, item, msg);
        }


        public int CompareTo(object obj)
        {
            // Every instance compares as equal, so sorting does not put these commands into any
            // particular order.
            return 0;
        }
    }
}

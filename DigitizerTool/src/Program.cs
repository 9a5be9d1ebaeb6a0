/*
 * Checks that required files are present, reads the configured module to pick the warning-dialog
 * title, and asks the user to confirm before continuing. After OK, a named mutex keyed on the
 * process name lets one instance show the splash and run the main form. A second instance fails
 * the zero-wait acquire and exits with no message. A missing file, an unreadable config or an
 * exception while running the form ends startup with an error box.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Digitizer_Tool;
using Digitizer_Tool.Extended_controls;


namespace Digitizer_Tool
{
    internal static class Program
    {
        /// <summary>
        /// Named after the process and held in a static field, so it stays reachable for the whole
        /// Application.Run call.
        /// </summary>
        private static Mutex onlyOne;
        /// <summary>
        /// Set only for the three known OpenModule values; any other value leaves it null when the
        /// warning dialog is built.
        /// </summary>
        private static string messageTitle;
        private static string appName;

        [STAThread]
        private static void Main()
        {
            // Fixes the main thread's culture to en-US without user overrides, so formatting and
            // parsing here do not follow the machine's regional settings.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US", false);
            string sErrorMessage = "";

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Holds "ok" or the name of the first missing file, which starts the error text.
            string missingFile = ValidDllExistance();

            if (missingFile != "ok")
            {
                sErrorMessage = missingFile + " was not found.  Re-installing the application may fix the problem.";
                MessageBox.Show(sErrorMessage,
                                "Film Digitizer Tools",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }


            // Reading any setting loads the config file, so a missing or broken file throws here;
            // the location itself is not used.
            try
            {
                string windowLocation = Settings.Default.WindowLocation.ToString();
                appName = Settings.Default.OpenModule;
            }
            catch (ConfigurationErrorsException)
            {
                sErrorMessage = "The \"Film Digitizer Tool.exe.config\" file was not found.  Re-installing the application may fix the problem.";
                MessageBox.Show(sErrorMessage,
                                "Film Digitizer Tools",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }


            if (appName == "password")//Passcode Editor
            {
                messageTitle = "Passcode Editor                                                          Important";
            }
            if (appName == "update")//Firmware Download
            {
                messageTitle = "Firmware Download                                                    Important";
            }

            if (appName == "status")
            {
                messageTitle = "Digitizer Diagnostics                                                    Important";
            }



            MessageBoxForm msg = new MessageBoxForm(messageTitle, "Do not open another GARTEDOR digitizer application, turn off the digitizer or disconnect the USB or SCSI cable while this application is running.\r\nClick OK button to continue or CANCEL button to exit.", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            DialogResult rst = msg.ShowMessage();
            // Cancel returns before the mutex is created, so nothing is held.
            if (rst == DialogResult.Cancel)
            { return; }




            try
            {
                onlyOne = new Mutex(true, System.Diagnostics.Process.GetCurrentProcess().ProcessName);

                // A zero timeout makes the check immediate: if another process with the same name
                // holds the mutex, the wait returns false and Main returns without showing
                // anything.
                if (onlyOne.WaitOne(0, false))
                {
                    Splash.ShowSplash(500);
                    Application.Run(new DigitizerToolForm());
                }
            }
            catch (Exception errmsg)
            {
                // Uses the inner exception's message when there is one, since a wrapping
                // exception's own message can hide the underlying cause.
                if (errmsg.InnerException != null)
                {
                    sErrorMessage = "Run DigitizerToolForm - " + errmsg.InnerException.Message;
                    MessageBox.Show(sErrorMessage,
                                    "Film Digitizer Tools",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
                else
                {
                    sErrorMessage = "Run DigitizerToolForm - " + errmsg.Message;
                    MessageBox.Show(sErrorMessage,
                                    "Film Digitizer Tools",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }

                return;
            }
        }



        /// <summary>
        /// Tests each name in array order with FileInfo, so the relative names resolve against the
        /// current working directory. It returns the first missing one: with nfop.dll and
        /// ReportFo.xsl both absent it returns "nfop.dll", and only when all seven exist does it
        /// return "ok".
        /// </summary>
        private static string ValidDllExistance()
        {
            string rtrValue = "ok";
            string[] names;
            names = new string[] {"Vscsi32.dll", "DigitizerEngine.dll", "nfop.dll", "NativeUsbLib.dll", "PackageInstruction.xml", "Film Digitizer Tool.exe.config", "ReportFo.xsl" };

            foreach (string s in names)
            {
                FileInfo f = new FileInfo(s);
                if (!f.Exists)
                {
                    return s;
                   
                }
            }

            return rtrValue;
        }


    }
}

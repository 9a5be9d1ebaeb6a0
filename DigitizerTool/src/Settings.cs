using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;

namespace Digitizer_Tool
{
    /// <summary>
    /// The program's settings; the defaults stand in "Film Digitizer Tool.exe.config". The
    /// application-scoped ones are edited there, the user-scoped ones are kept by Save.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The task to run: update, password, status or diagnostic.
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("status")]
        public string OpenModule
        {
            get { return (string)this["OpenModule"]; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("0, 0")]
        public Point WindowLocation
        {
            get { return (Point)this["WindowLocation"]; }
            set { this["WindowLocation"] = value; }
        }

        /// <summary>
        /// Main window messages, read by index.
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>Loading the digitizer instructions . . .</string>
  <string>Connecting to the film digitizer . . .</string>
  <string>Checking the instructions available for this digitizer . . .</string>
  <string>Choose a firmware package.</string>
  <string>Check film digitizer's requirements</string>
  <string>Check the instructions' parameters</string>
  <string>Running the digitizer tasks . . .</string>
  <string>The digitizer tasks completed successfully.</string>
  <string>Click the RESET DIGITIZER button below to reset the digitizer and close this application.</string>
  <string>The digitizer's lamp and feeder do not match.</string>
</ArrayOfString>")]
        public StringCollection MainMessage
        {
            get { return (StringCollection)this["MainMessage"]; }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string LastAttachment
        {
            get { return (string)this["LastAttachment"]; }
            set { this["LastAttachment"] = value; }
        }

        /// <summary>
        /// The program's folder with a trailing separator, set at start.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("")]
        public string AppDirectory
        {
            get { return (string)this["AppDirectory"]; }
            set { this["AppDirectory"] = value; }
        }

        /// <summary>
        /// One title per MainTask value, in the enum's order.
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>Firmware Download</string>
  <string>Passcode Editor</string>
  <string>Digitizer Diagnostics</string>
  <string>Digitizer Diagnostic</string>
</ArrayOfString>")]
        public StringCollection MainTask
        {
            get { return (StringCollection)this["MainTask"]; }
        }

        /// <summary>
        /// One instruction text per MainTask value, in the enum's order.
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>Warning: DO NOT turn off the digitizer or disconnect its cable while the firmware downloads.</string>
  <string>Type the passcode, press Enter, then click UPDATE. Warning: DO NOT turn off the digitizer while the passcode changes.</string>
  <string>Click START to run the digitizer diagnostics. Warning: DO NOT turn off the digitizer while they run.</string>
  <string>Warning: DO NOT turn off the digitizer.</string>
</ArrayOfString>")]
        public StringCollection MedTechMessage
        {
            get { return (StringCollection)this["MedTechMessage"]; }
        }

        /// <summary>
        /// Resets the digitizer by itself once the tasks are done.
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("False")]
        public bool AutoReset
        {
            get { return (bool)this["AutoReset"]; }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("ScreenCaptured.jpg")]
        public string ScreenCaptureFile
        {
            get { return (string)this["ScreenCaptureFile"]; }
        }

        [ApplicationScopedSetting()]
        [DefaultSettingValue("SystemInfo.xml")]
        public string SystemInfoFile
        {
            get { return (string)this["SystemInfoFile"]; }
        }

        /// <summary>
        /// Where the digitizer's device driver is downloaded from.
        /// </summary>
        [ApplicationScopedSetting()]
        [DefaultSettingValue("http://support.example/driver")]
        public string StiDriverDownload
        {
            get { return (string)this["StiDriverDownload"]; }
        }
    }
}

/*
 * Holds two plain data classes for XmlSerializer. Each private field sits behind a public get/set
 * property whose XmlElement attribute fixes the element name. MainFormMessage gathers the window's
 * texts, and DigitizerInformation wraps two engine types.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Digitizer_Tool
{
    /// <summary>
    /// The main window's task, status and messages, kept for the report.
    /// </summary>
    [Serializable()]
    public class MainFormMessage
    {
        private string status;
        private string mainTask;
        private string mainMessage;
        /// <summary>
        /// Starts empty rather than null, so sub-messages can be added to a new object at once.
        /// </summary>
        private List<string> subMessageList = new List<string>();

        [XmlElement(ElementName = "Status")]
        public string Status { get { return status; } set { status = value; } }

        [XmlElement(ElementName = "MainTask")]
        public string MainTask { get { return mainTask; } set { mainTask = value; } }

        [XmlElement(ElementName = "MainMessage")]
        public string MainMessage { get { return mainMessage; } set { mainMessage = value; } }

        /// <summary>
        /// With XmlElement on a list, each item is written as its own SubMessageList element, with
        /// no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "SubMessageList")]
        public List<string> SubMessageList { get { return subMessageList; } set { subMessageList = value; } }
    }

    /// <summary>
    /// The connected digitizer's information and capabilities, written to DigitizerInformation.xml.
    /// </summary>
    [Serializable()]
    public class DigitizerInformation
    {
        private DigitizerEngine.Info information;
        private DigitizerEngine.Capability capability;

        [XmlElement(ElementName = "Information")]
        public DigitizerEngine.Info Information { get { return information; } set { information = value; } }

        [XmlElement(ElementName = "Capability")]
        public DigitizerEngine.Capability Capability { get { return capability; } set { capability = value; } }
    }
}

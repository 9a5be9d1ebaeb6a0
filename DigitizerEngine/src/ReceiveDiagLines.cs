/*
 * Wraps a list of text lines, and each entry is marked to appear as a "line" element in XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DigitizerEngine
{
    [Serializable()]
    public class ReceiveDiagLines
    {
        private List<string> line;
        private ReceiveDiagLines()
        {
            // Starts empty, not null, so Line can be read before the setter replaces the list.
            line = new List<string>();
        }
        [XmlElementAttribute(ElementName = "line")]
        public List<string> Line 
        {
            get
            {
                return line;
            }
            set
            {
                line = value;
            }
        }
    }//end class ReceiveDiagLines

}

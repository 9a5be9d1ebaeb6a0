using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DigitizerEngine
{
    [Serializable()]
    public class ReceiveDiagLines
    {
        /// <summary>
        /// Static, so every instance shares one list, and each constructor call replaces it.
        /// </summary>
        private static List<string> line;
        private ReceiveDiagLines()
        {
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

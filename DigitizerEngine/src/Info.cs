/*
 * Holds digitizer identity and version details as strings in one shared instance, filled from
 * diagnostic command replies and exposed through XML-serializable properties. FillDigitizerInfo
 * sends three commands through Capability.Instance and splits the text replies into lines. For
 * each line, ParseDiagString gives the key, the text after '=' gives the value, and recognized
 * keys are stored in their fields. It then builds Password from its two parts, records the toolkit
 * assembly version and calls DigitizerModel. DigitizerModel maps hardware code, serial number,
 * full width and firmware to a model label.
 */
using System;
using System.Xml.Serialization;
using System.Collections;


namespace DigitizerEngine
{
    [Serializable()]
    public sealed class Info 
    {
        /// <summary>
        /// Single shared instance; the constructor is private, so code outside the class reaches
        /// the data only through this field and the properties.
        /// </summary>
        public static Info Instance = new Info();

        public static string[] table = new string[] {"Linear", "Log","OD","SQRT","Power07","Power05","Power03","Power10"};


        private bool mFirstTime = false;
 
        /// <summary>
        /// Each string field starts as "N/A" unless given its own placeholder, and keeps that value
        /// when the digitizer reply lacks the matching key, so a missing item can be told from a
        /// read one.
        /// </summary>
        private string toolkitVer = "N/A";
        private string hwDrvConfig = "N/A";
        private string serialNo = "N/A";
        private string serialRange = "N/A";
        private string kernel = "N/A";
        private string seed = "N/A";
        private string motorBdFw = "N/A";
        private string dspFw = "N/A";
        private string lutVer = "N/A";
        private string fpgaVer = "N/A";
        private string fw = "N/A";
        private string hw = "N/A";
        private string feederType = "N/A";
        private string feeder = "N/A";
        private string feederSN = "N/A";
        private string model = "N/A";
        private string modelName = "Unknown model";
        private string password = "N/A";
        private string corePassword = "N/A";
        private string extPassword = "N/A";
        /// <summary>
        /// Starts empty; FillDigitizerInfo replaces it with a new list of the words on the "Tables"
        /// line rather than adding to the old one.
        /// </summary>
        private ArrayList tables = new ArrayList();
        private string capabilities = "N/A";
        /// <summary>
        /// feederStastitic, ballastLevel, ballastTime, curItime, filter and isPAYG are not assigned
        /// by FillDigitizerInfo; they change only through their property setters.
        /// </summary>
        private string feederStastitic = "N/A";
        private string ballastLevel = "N/A";
        private string ballastTime = "N/A";
        /// <summary>
        /// No initializer, so CurItime returns null until set, unlike the "N/A" fields.
        /// </summary>
        private string curItime;
        private string arrayBoard = "N/A";
        private string filter = "N/A";
        private string curExposure = "N/A";
        private string lampModule = "N/A";
        private string lampType = "Unknown";
        private string isPAYG = "False";

        private Info()
        {
        }

        /// <summary>
        /// Sets model from the hardware code, the serial number, the real full width from
        /// Capability.Instance and, in one band, firmware and array board. The serial is tested
        /// from the highest threshold down, so the first band it reaches wins; a width of exactly
        /// 14.0 gives a "None CAD" label and any other width a "CAD" label. For an unlisted
        /// hardware code or a serial below 300000, model is left as it was.
        /// </summary>
        public void DigitizerModel()
        {
            Capability cap = Capability.Instance;
            if( hw == "110" || hw == "111" || hw == "111" || hw == "112" || hw == "113" || hw == "114")
            {
                // serialNo must hold digits whenever hw is one of the listed codes:
                // Convert.ToInt32 throws FormatException on text such as the "N/A" default.
                // Example: hw "112", serial "325000", width 14.0 fails the 340000 and 330000 tests
                // and passes 320000, giving "P154 None CAD Phase 3".
                if( Convert.ToInt32(serialNo) >= 340000)
                {
                    if( cap.RealFullWidth == 14.0)
                        model = "P157 None CAD";
                    else
                        model = "P157 CAD";
                }
                else if( Convert.ToInt32(serialNo) >= 330000)
                {
                    if( cap.RealFullWidth == 14.0)
                        model = "P154 None CAD Phase 4";
                    else
                        model = "P154 CAD Phase 4";
                }
                else if( Convert.ToInt32(serialNo) >= 320000)
                {
                    if( cap.RealFullWidth == 14.0)
                        model = "P154 None CAD Phase 3";
                    else
                        model = "P154 CAD Phase 3";
                }
                else if( Convert.ToInt32(serialNo) >= 310000)
                {
                    if( cap.RealFullWidth == 14.0)
                        model = "P154 None CAD Phase 2";
                    else
                    {
                        model = "P154 CAD Phase 2";
                        if( Convert.ToDouble(fw) == 45.5)
                            model = "P152 CAD Velneto Special";
                        if( Convert.ToDouble(fw) > 45.5 && arrayBoard != "N1")
                            model = "P152 CAD Velneto Special" ;
                    }
                }
                else if( Convert.ToInt32(serialNo) >= 300000)
                {
                    if( cap.RealFullWidth == 14.0)
                        model = "P152 None CAD";
                    else
                        model = "P152 CAD";
                }
            }
        }

    
        /// <summary>
        /// Returns the key part of a reply line: the text before the first '-' or '=', trimmed.
        /// Example: "SerialNo = 325000" splits into "SerialNo " and " 325000", giving "SerialNo". A
        /// key containing '-' is cut at it, and a line that is empty or only separators leaves no
        /// pieces, so indexing [0] throws IndexOutOfRangeException.
        /// </summary>
        public string ParseDiagString( string value )
        {
            string[] tempArray =  value.Split( new char[] { '-', '=' }, StringSplitOptions.RemoveEmptyEntries );
            tempArray[0] = tempArray[0].Trim();
            return tempArray[0];
        }

        /// <summary>
        /// Splits on single spaces only, dropping empty pieces, so "Linear  Log" gives two items;
        /// tabs stay inside items.
        /// </summary>
        public string[] ParseDiagStrings( string value )
        {
            return value.Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
        }

        /// <summary>
        /// Tests only the first character, with Char.IsNumber, which also accepts Unicode numeric
        /// characters beyond 0-9; an empty string has no first character and throws
        /// IndexOutOfRangeException.
        /// </summary>
        public bool IsNumber(string value)
        {
            return Char.IsNumber(value.ToCharArray()[0]);
        }

        /// <summary>
        /// Reads the digitizer's version information ("80") and user options ("81"), lines of
        /// "name = value", keeps the capabilities reply ("83") as text, then derives Model. Run
        /// FillDigitizerCap first: the model depends on the real full width. False when the
        /// digitizer does not answer.
        /// </summary>
        public bool FillDigitizerInfo()
        {
            Capability cap = Capability.Instance;
            string version = null;
            string options = null;
            // Reply codes are compared with 6 and any other value returns false. The || chain
            // short-circuits, so "81" and "83" are not sent once an earlier command fails, and no
            // field is parsed unless all three succeed.
            if (cap.RunDiagCmd("80", ref version, true) != 6 || cap.RunDiagCmd("81", ref options, true) != 6
                || cap.RunDiagCmd("83", ref this.capabilities, true) != 6)
                return false;

            // Joining the two replies lets one pass handle both; a key present in both ends with
            // the value from the options reply, since later lines overwrite earlier ones.
            foreach (string line in (version + "\n" + options).Split('\n'))
            {
                // Value is the text after the first '=', trimmed, which also drops a trailing '\r'
                // from CRLF replies. With no '=', IndexOf gives -1, so the whole line is taken.
                // Example: "Tables = Linear Log" gives "Linear Log".
                string item = line.Substring(line.IndexOf('=') + 1).Trim();
                // Keys match exactly and case-sensitively; any other key is ignored and no field
                // changes for that line.
                switch (ParseDiagString(line))
                {
                    case "Kernel":       this.kernel = item; break;
                    case "Hardware":     this.hw = item; break;
                    case "Elan":         this.fw = item; break;
                    case "DSP":          this.dspFw = item; break;
                    case "MCB":          this.motorBdFw = item; break;
                    case "FPGA":         this.fpgaVer = item; break;
                    case "LUT":          this.lutVer = item; break;
                    case "Seed":         this.seed = item; break;
                    case "ModelName":    this.modelName = item; break;
                    case "SerialNo":     this.serialNo = item; break;
                    case "SerialRange":  this.serialRange = item; break;
                    case "HwDrvConfig":  this.hwDrvConfig = item; break;
                    case "Feeder":       this.feeder = item; break;
                    case "FeederType":   this.feederType = item; break;
                    case "FeederSN":     this.feederSN = item; break;
                    case "LampType":     this.lampType = item; break;
                    case "LampModule":   this.lampModule = item; break;
                    case "ArrayBoard":   this.arrayBoard = item; break;
                    case "Tables":       this.tables = new ArrayList(ParseDiagStrings(item)); break;
                    case "CorePassword": this.corePassword = item; break;
                    case "ExtPassword":  this.extPassword = item; break;
                    case "CurExposure":  this.curExposure = item; break;
                }
            }
            // Core part first, then extension part: "AB" and "CD" give "ABCD". When neither key
            // was read, the two defaults join to "N/AN/A".
            this.password = this.corePassword + this.extPassword;
            // Records the version of the assembly that defines Module1, not a value reported by
            // the digitizer.
            this.toolkitVer = typeof(Module1).Assembly.GetName().Version.ToString();
            // Runs last because it reads hw, serialNo, fw and arrayBoard as just parsed.
            DigitizerModel();
            return true;
        }
        /// <summary>
        /// Each property is a plain get/set over its field with no checks; XmlElement sets the
        /// element name used when the instance is serialized to XML.
        /// </summary>
        [XmlElementAttribute(ElementName = "LampType")]
        public string LampType 
        {
            get 
            {
                return this.lampType;
            }
            set 
            {
                this.lampType = value;
            }
        }
        [XmlElementAttribute(ElementName = "ToolkitVer")]
        public string ToolkitVer 
        {
            get 
            {
                return this.toolkitVer;
            }
            set 
            {
                this.toolkitVer = value;
            }
        }
        [XmlElementAttribute(ElementName = "HwDrvConfig")]
        public string HwDrvConfig 
        {
            get 
            {
                return this.hwDrvConfig;
            }
            set 
            {
                this.hwDrvConfig = value;
            }
        }
        [XmlElementAttribute(ElementName = "SerialNo")]
        public string SerialNo 
        {
            get 
            {
                return this.serialNo;
            }
            set 
            {
                this.serialNo = value;
            }
        }
        [XmlElementAttribute(ElementName = "SerialRange")]
        public string SerialRange 
        {
            get 
            {
                return this.serialRange;
            }
            set 
            {
                this.serialRange = value;
            }
        }
        [XmlElementAttribute(ElementName = "Kernel")]
        public string Kernel 
        {
            get 
            {
                return this.kernel;
            }
            set 
            {
                this.kernel = value;
            }
        }
        [XmlElementAttribute(ElementName = "Seed")]
        public string Seed 
        {
            get 
            {
                return this.seed;
            }
            set 
            {
                this.seed = value;
            }
        }
        [XmlElementAttribute(ElementName = "MotorBdFw")]
        public string MotorBdFw 
        {
            get 
            {
                return this.motorBdFw;
            }
            set 
            {
                this.motorBdFw = value;
            }
        }
        [XmlElementAttribute(ElementName = "DspFw")]
        public string DspFw 
        {
            get 
            {
                return this.dspFw;
            }
            set 
            {
                this.dspFw = value;
            }
        }
        [XmlElementAttribute(ElementName = "LutVer")]
        public string LutVer 
        {
            get 
            {
                return this.lutVer;
            }
            set 
            {
                this.lutVer = value;
            }
        }
        [XmlElementAttribute(ElementName = "FpgaVer")]
        public string FpgaVer 
        {
            get 
            {
                return this.fpgaVer;
            }
            set 
            {
                this.fpgaVer = value;
            }
        }

        /// <summary>
        /// Serialized as "Elan", the reply key FillDigitizerInfo reads it from, not as "Fw".
        /// </summary>
        [XmlElementAttribute(ElementName = "Elan")]
        public string Fw 
        {
            get 
            {
                return this.fw;
            }
            set 
            {
                this.fw = value;
            }
        }
        /// <summary>
        /// Setting the hardware code does not re-run the model mapping; call DigitizerModel again
        /// for Model to follow.
        /// </summary>
        [XmlElementAttribute(ElementName = "Hw")]
        public string Hw 
        {
            get 
            {
                return this.hw;
            }
            set 
            {
                this.hw = value;
            }
        }
        [XmlElementAttribute(ElementName = "FeederType")]
        public string FeederType 
        {
            get 
            {
                return this.feederType;
            }
            set 
            {
                this.feederType = value;
            }
        }
        [XmlElementAttribute(ElementName = "Feeder")]
        public string Feeder 
        {
            get 
            {
                return this.feeder;
            }
            set 
            {
                this.feeder = value;
            }
        }
        [XmlElementAttribute(ElementName = "FeederSN")]
        public string FeederSN 
        {
            get 
            {
                return this.feederSN;
            }
            set 
            {
                this.feederSN = value;
            }
        }
        /// <summary>
        /// Written by DigitizerModel; a value set here is replaced on the next FillDigitizerInfo
        /// only if the hardware code and serial fall in a known band.
        /// </summary>
        [XmlElementAttribute(ElementName = "Model")]
        public string Model 
        {
            get 
            {
                return this.model;
            }
            set 
            {
                this.model = value;
            }
        }
        [XmlElementAttribute(ElementName = "ModelName")]
        public string ModelName 
        {
            get 
            {
                return this.modelName;
            }
            set 
            {
                this.modelName = value;
            }
        }
        [XmlElementAttribute(ElementName = "IsPAYG")]
        public string IsPAYG 
        {
            get 
            {
                return this.isPAYG;
            }
            set 
            {
                this.isPAYG = value;
            }
        }
        /// <summary>
        /// Filled as CorePassword followed by ExtPassword; setting either part later does not
        /// update this value, and setting this does not split it.
        /// </summary>
        [XmlElementAttribute(ElementName = "Password")]
        public string Password 
        {
            get 
            {
                return this.password;
            }
            set 
            {
                this.password = value;
            }
        }
        [XmlElementAttribute(ElementName = "CorePassword")]
        public string CorePassword 
        {
            get 
            {
                return this.corePassword;
            }
            set 
            {
                this.corePassword = value;
            }
        }
        [XmlElementAttribute(ElementName = "ExtPassword")]
        public string ExtPassword 
        {
            get 
            {
                return this.extPassword;
            }
            set 
            {
                this.extPassword = value;
            }
        }
        /// <summary>
        /// Holds the strings from the "Tables" reply line; the setter stores the given list
        /// reference as is.
        /// </summary>
        [XmlElementAttribute(ElementName = "Tables")]
        public ArrayList Tables 
        {
            get 
            {
                return this.tables;
            }
            set 
            {
                this.tables = value;
            }
        }
        /// <summary>
        /// Raw text of the "83" reply, stored unparsed.
        /// </summary>
        [XmlElementAttribute(ElementName = "Capabilities")]
        public string Capabilities 
        {
            get 
            {
                return this.capabilities;
            }
            set 
            {
                this.capabilities = value;
            }
        }
        [XmlElementAttribute(ElementName = "FeederStastitic")]
        public string FeederStastitic 
        {
            get 
            {
                return this.feederStastitic;
            }
            set 
            {
                this.feederStastitic = value;
            }
        }
        [XmlElementAttribute(ElementName = "BallastLevel")]
        public string BallastLevel 
        {
            get 
            {
                return this.ballastLevel;
            }
            set 
            {
                this.ballastLevel = value;
            }
        }
        [XmlElementAttribute(ElementName = "BallastTime")]
        public string BallastTime 
        {
            get 
            {
                return this.ballastTime;
            }
            set 
            {
                this.ballastTime = value;
            }
        }
        [XmlElementAttribute(ElementName = "CurItime")]
        public string CurItime 
        {
            get 
            {
                return this.curItime;
            }
            set 
            {
                this.curItime = value;
            }
        }
        /// <summary>
        /// Compared with "N1" by DigitizerModel in the Phase 2 CAD band.
        /// </summary>
        [XmlElementAttribute(ElementName = "ArrayBoard")]
        public string ArrayBoard 
        {
            get 
            {
                return this.arrayBoard;
            }
            set 
            {
                this.arrayBoard = value;
            }
        }
        [XmlElementAttribute(ElementName = "Filter")]
        public string Filter 
        {
            get 
            {
                return this.filter;
            }
            set 
            {
                this.filter = value;
            }
        }
        [XmlElementAttribute(ElementName = "CurExposure")]
        public string CurExposure 
        {
            get 
            {
                return this.curExposure;
            }
            set 
            {
                this.curExposure = value;
            }
        }
        /// <summary>
        /// Read from the "LampModule" key; it defaults to "N/A", while lampType defaults to
        /// "Unknown".
        /// </summary>
        [XmlElementAttribute(ElementName = "LampModule")]
        public string LampModule 
        {
            get 
            {
                return this.lampModule;
            }
            set 
            {
                this.lampModule = value;
            }
        }
    }

}

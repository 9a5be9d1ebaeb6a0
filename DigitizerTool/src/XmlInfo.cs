/*
 * Defines the object shape that XmlSerializer maps to and from an XML document describing
 * digitizer requests and troubleshooting steps. The tree runs from Digitizer, through its Update,
 * Status and Password lists of Request, to Package. Each Package then holds Condition, Requirement
 * and Instruction entries, and each of those holds its own Param list. Scalar data travels as XML
 * attributes, and every list is a run of repeated child elements with no wrapper element.
 * ConnectionTroubleShootStep stands apart from that tree, holding a titled list of step strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Digitizer_Tool
{
    /// <summary>
    /// XmlSerializer does not need the Serializable attribute. It reads public read/write
    /// properties, so each class here needs public get and set accessors for any member that should
    /// round-trip.
    /// </summary>
    [Serializable]
    public class ConnectionTroubleShootStep
    {
        private string title;
        /// <summary>
        /// Initialized here so a document with no step elements yields an empty list rather than
        /// null, since the serializer leaves absent members untouched.
        /// </summary>
        private List<string> step = new List<string>();

        /// <summary>
        /// With no name given, the attribute name is the property name, so the XML must spell it
        /// exactly "Title".
        /// </summary>
        [XmlAttribute]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// The element name is lowercase "step", and matching is case-sensitive, so a "Step"
        /// element would be ignored. Each string becomes the text of one step element.
        /// </summary>
        [XmlElement(ElementName = "step")]
        public List<string> Step
        {
            set { step = value; }
            get { return step; }
        }
    }

    /// <summary>
    /// Used as the root of the request tree. The three lists differ only by element name: the same
    /// Request shape is read from Update, Status or Password elements.
    /// </summary>
    [Serializable]
    public class Digitizer
    {
        private List<Request> update = new List<Request>();
        private List<Request> status = new List<Request>();
        private List<Request> password = new List<Request>();

        /// <summary>
        /// Putting XmlElement on a List makes each Update child a direct sibling, for example
        /// several Update elements in a row, instead of items nested under one container element.
        /// </summary>
        [XmlElement(ElementName = "Update")]
        public List<Request> Update
        {
            set { update = value; }
            get { return update; }
        }

        [XmlElement(ElementName = "Status")]
        public List<Request> Status
        {
            set { status = value; }
            get { return status; }
        }

        [XmlElement(ElementName = "Password")]
        public List<Request> Password
        {
            set { password = value; }
            get { return password; }
        }
    }

    /// <summary>
    /// Every scalar here is an XML attribute named exactly as its property, for example SnRange or
    /// ModelName. The values are kept as raw strings with no parsing or checking.
    /// </summary>
    [Serializable]
    public class Request
    {
        private string seed;
        private string snRange;
        private string modelName;
        private string lampType;
        private string lampModule;
        private string feederType;
        /// <summary>
        /// Starts empty so code walking Package entries can iterate without a null check when the
        /// XML has no Package children.
        /// </summary>
        private List<Package> package = new List<Package >();

        [XmlAttribute]
        public string Seed
        {
            get { return seed; }
            set { seed = value; }
        }

        [XmlAttribute]
        public string ModelName
        {
            get { return modelName; }
            set { modelName = value; }
        }

        [XmlAttribute]
        public string LampType
        {
            get { return lampType; }
            set { lampType = value; }
        }

        [XmlAttribute]
        public string LampModule
        {
            get { return lampModule; }
            set { lampModule = value; }
        }

        [XmlAttribute]
        public string SnRange
        {
            get { return snRange; }
            set { snRange = value;}
        }

        [XmlAttribute]
        public string FeederType
        {
            get { return feederType; }
            set { feederType = value; }
        }

        /// <summary>
        /// Repeated Package elements directly inside the request element fill this list in document
        /// order.
        /// </summary>
        [XmlElement(ElementName = "Package")]
        public List<Package> Package
        {
            set { package = value; }
            get { return package; }
        }
    }

    /// <summary>
    /// Groups one identified package with three independent lists, read from Condition, Requirement
    /// and Instruction child elements.
    /// </summary>
    [Serializable]
    public class Package
    {
        private string id;
        private List<Condition> condition = new List<Condition>();
        private List<Requirement> requirement = new List<Requirement>();
        private List<Instruction> instruction = new List<Instruction>();

        [XmlAttribute]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlElement(ElementName = "Condition")]
        public List<Condition> Condition
        {
            set { condition = value; }
            get { return condition; }
        }

        [XmlElement(ElementName = "Requirement")]
        public List<Requirement> Requirement
        {
            set { requirement = value; }
            get { return requirement; }
        }

        [XmlElement(ElementName = "Instruction")]
        public List<Instruction> Instruction
        {
            set { instruction = value; }
            get { return instruction; }
        }
    }

    /// <summary>
    /// Wraps only a list of Param elements, so several Condition elements each carry their own
    /// separate group of params.
    /// </summary>
    [Serializable]
    public class Condition
    {
        private List<ConditionParam> param = new List<ConditionParam>();

        [XmlElement(ElementName = "Param")]
        public List<ConditionParam> Param
        {
            set { param = value; }
            get { return param; }
        }
    }

    [Serializable]
    public class ConditionParam
    {
        private string id;
        private string type;
        /// <summary>
        /// ConditionValue is not a string, so the serializer must convert the attribute text to and
        /// from that type. Text it cannot convert makes deserialization fail.
        /// </summary>
        private ConditionValue condition;
        private List<Valid> valid = new List<Valid>();
        private string version;

        [XmlAttribute]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlAttribute]
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        [XmlAttribute]
        public ConditionValue Condition
        {
            get { return condition; }
            set { condition = value; }
        }

        [XmlAttribute]
        public string Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Only ConditionParam carries Valid children. RequirementParam has the same attributes
        /// otherwise, but it has no such list.
        /// </summary>
        [XmlElement(ElementName = "Valid")]
        public List<Valid> Valid
        {
            set { valid = value; }
            get { return valid; }
        }
    }

    [Serializable]
    public class Requirement
    {
        private List<RequirementParam> param = new List<RequirementParam>();

        [XmlElement(ElementName = "Param")]
        public List<RequirementParam> Param
        {
            set { param = value; }
            get { return param; }
        }
    }

    /// <summary>
    /// Shares Id, Type, Condition and Version attributes with ConditionParam. It is a separate
    /// class, so the two can differ, as they do over Valid.
    /// </summary>
    [Serializable]
    public class RequirementParam
    {
        private string id;
        private string type;
        private ConditionValue condition;
        private string version;

        [XmlAttribute]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlAttribute]
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        [XmlAttribute]
        public ConditionValue Condition
        {
            get { return condition; }
            set { condition = value; }
        }

        [XmlAttribute]
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
    }

    /// <summary>
    /// All four attributes, DisplayOnly included, are stored as plain strings, so any flag or name
    /// meaning is left to the code that reads them.
    /// </summary>
    [Serializable]
    public class Instruction
    {
        private string execute;
        private string function;
        private string item;
        private string displayOnly;
        private List<InstructionParam> param = new List<InstructionParam>();

        [XmlAttribute]
        public string Execute
        {
            get { return execute; }
            set { execute = value; }
        }

        [XmlAttribute]
        public string Function
        {
            get { return function; }
            set { function = value; }
        }

        [XmlAttribute]
        public string Item
        {
            get { return item; }
            set { item = value; }
        }

        [XmlAttribute]
        public string DisplayOnly
        {
            get { return displayOnly; }
            set { displayOnly = value; }
        }

        /// <summary>
        /// Param child elements of an Instruction map to InstructionParam, a different type from
        /// the Param children of Condition and Requirement even though the element name is the
        /// same.
        /// </summary>
        [XmlElement(ElementName = "Param")]
        public List<InstructionParam> Param
        {
            set { param = value; }
            get { return param; }
        } 
    }
}

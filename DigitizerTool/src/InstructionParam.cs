/*
 * Holds one instruction parameter in a form XmlSerializer can read from or write to XML. Each
 * scalar property maps to an attribute of the element, and the Valid list maps to repeated child
 * elements. Attributes left out of the XML keep their field defaults.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Digitizer_Tool
{
	 [Serializable()]
	 public class InstructionParam
	 {
		  private string id;
		  private string item;
		  private string type;
		  private int lines;
		  private string directory;
		  private CheckValue check;
		  private int value;
		  private ConditionValue condition;
		  private List<Valid> valid = new List<Valid>();
		  /// <summary>
		  /// Starts true, so an element without a ReportError attribute still deserializes with
		  /// error reporting on.
		  /// </summary>
		  private bool reportError = true;

		  [XmlAttribute()]
		  public string Id
		  {
				get { return id; }
				set { id = value; }
		  }
		  [XmlAttribute()]
		  public string Item
		  {
				get { return item; }
				set { item = value; }
		  }
		  [XmlAttribute()]
		  public string Type
		  {
				get { return type; }
				set { type = value; }
		  }
		  [XmlAttribute()]
		  public bool ReportError
		  {
				get { return reportError; }
				set { reportError = value; }
		  }
		  [XmlAttribute()]
		  public string Directory
		  {
				get { return directory; }
				set { directory = value; }
		  }
		  [XmlAttribute()]
		  public ConditionValue Condition
		  {
				get { return condition; }
				set { condition = value; }
		  }
		  [XmlAttribute()]
		  public CheckValue Check
		  {
				get { return check; }
				set { check = value; }
		  }
		  [XmlAttribute()]
		  public int Value
		  {
				get { return value; }
				// The setter's implicit value parameter hides the field of the same name, so the
				// field has to be reached through this.
				set { this.value = value; }
		  }
		  [XmlAttribute()]
		  public int Lines
		  {
				get { return lines; }
				set { lines = value; }
		  }

		  /// <summary>
		  /// Without a wrapper element, each Valid entry is a direct child named Valid. The list
		  /// starts empty rather than null when no such children appear.
		  /// </summary>
		  [XmlElement(ElementName = "Valid")]
		  public List<Valid> Valid
		  {
				get { return valid; }
				set { valid = value; }
		  }
	 }
}

/*
 * Describes one Valid child element of an instruction parameter. All four properties are stored as
 * XML attributes, and Values stays a single raw string.
 */
using System;
using System.Xml.Serialization;

namespace Digitizer_Tool
{
	[Serializable()]
	public class Valid
	{
		private string id;
		private string values;
		private ConditionValue condition;
		private string version;

		[XmlAttribute()]
		public string Id
		{
			get { return id; }
			set { id = value; }
		}
		[XmlAttribute()]
		public string Values
		{
			get { return values; }
			set { values = value; }
		}
		[XmlAttribute()]
		public ConditionValue Condition
		{
			get { return condition; }
			set { condition = value; }
		}
		[XmlAttribute()]
		public string Version
		{
			get { return version; }
			set { version = value; }
		}
	}
}

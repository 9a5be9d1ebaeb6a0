using System.IO;
using System.Xml.Serialization;

namespace DigitizerEngine.Util
{
	/// <summary>
	/// Reads the XML replies the digitizer gives once TKenableXml turned them on.
	/// </summary>
	public static class DiagXml
	{
		/// <summary>
		/// The line entries of a &lt;ReceiveDiagLines&gt; reply.
		/// </summary>
		public static string[] Lines(string xml)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ReceiveDiagLines));
			ReceiveDiagLines reply = (ReceiveDiagLines)serializer.Deserialize(new StringReader(xml));
			return reply.Line.ToArray();
		}
	}
}

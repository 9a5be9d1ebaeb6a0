using System.Collections;

namespace DigitizerEngine.Diagnose
{
	/// <summary>
	/// Reads the reply of a diagnostic command from the digitizer.
	/// </summary>
	public static class DiagReply
	{
		/// <summary>
		/// Adds each reply line to reply until the digitizer reports the reply complete. Returns 6
		/// when it is complete, or the receive failure code (1 or 3).
		/// </summary>
		public static short Receive(ArrayList reply)
		{
			string line;
			short result;
			while ((result = Module1.receiveDiagnostic(out line)) == 0)
				reply.Add(line);
			return result;
		}
	}
}

// Stands in for the film digitizer's driver toolkit Vscsi32.dll: its Module1 calls go to the
// simulated digitizer (Digitizer.cs).
using System.Text;

namespace DigitizerEngine
{
	/// <summary>
	/// The toolkit's device calls. Each returns 0 when done, -1 when the digitizer refused the
	/// command (its sense data are kept for requestSense) and 2 when no digitizer answers.
	/// </summary>
	public static class Module1
	{
		public static short stopDiagnostic()
		{
			Digitizer.reply = null;
			return Digitizer.Good;
		}

		public static short loadMedium()
		{
			return Digitizer.Answers() ? Digitizer.Good : Digitizer.NoAnswer;
		}

		public static short unloadMedium()
		{
			return Digitizer.Answers() ? Digitizer.Good : Digitizer.NoAnswer;
		}

		/// <summary>
		/// Sends a new passcode, len ASCII bytes: the core part, then the extended part.
		/// </summary>
		public static unsafe short sendPasswordEx(byte* pwd, short len)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			return Digitizer.Passcode(new string((sbyte*)pwd, 0, len, Encoding.ASCII));
		}

		/// <summary>
		/// Sends a diagnostic command, hex text such as "83" or "C7 3 1 1"; its reply is then read
		/// with receiveDiagnostic.
		/// </summary>
		public static short sendDiagnostic(string cmd)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			return Digitizer.Diagnose(cmd);
		}

		/// <summary>
		/// Hands out the pending reply a line at a time: 0 with a line, 6 once the reply is
		/// complete, 1 when no reply is pending.
		/// </summary>
		public static short receiveDiagnostic(out string line)
		{
			line = null;
			if (Digitizer.reply == null)
				return 1;
			if (Digitizer.reply.Count == 0)
				return 6;
			line = Digitizer.reply.Dequeue();
			return Digitizer.Good;
		}

		/// <summary>
		/// Sends a SEND command, hex text such as "5 0" (reset).
		/// </summary>
		public static short sendCommand(string cmd)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			return Digitizer.Send(cmd);
		}

		public static short testUnitReady()
		{
			return Digitizer.Answers() ? Digitizer.Good : Digitizer.NoAnswer;
		}

		public static short abortNormalization()
		{
			return Digitizer.Answers() ? Digitizer.Good : Digitizer.NoAnswer;
		}

		/// <summary>
		/// The sense data of the last refused command; all zero when none was refused.
		/// </summary>
		public static short requestSense(out byte key, out byte asc, out byte ascq, out byte intern)
		{
			Digitizer.Sense(out key, out asc, out ascq, out intern);
			return Digitizer.Answers() ? Digitizer.Good : Digitizer.NoAnswer;
		}

		/// <summary>
		/// Downloads a code image to a part of the digitizer ("DSP", "Firmware", "Feeder", "MCB",
		/// "FPGA", "LUT"). The feeder and the motor control board then answer with a reply.
		/// </summary>
		public static short downloadImage(string part, byte[] image)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			return Digitizer.Download(part, image);
		}
	}
}

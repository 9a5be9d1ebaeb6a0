// Stands in for the film digitizer's driver toolkit Vscsi32.dll: its DigScan calls stage the scan
// window of the simulated digitizer (Digitizer.cs), which checks it at initScanner.
namespace DigitizerEngine
{
	/// <summary>
	/// Scan set-up calls. Each returns 0 when done, -1 when the digitizer refused the setting
	/// (its sense data are kept) and 2 when no digitizer answers.
	/// </summary>
	public static class DigScan
	{
		public static short setResolution(ushort resolution)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			Digitizer.resolution = resolution;
			return Digitizer.Good;
		}

		public static short setOffset(ushort xOffset, ushort yOffset)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			Digitizer.xOffset = xOffset;
			return Digitizer.Good;
		}

		public static short setPixelSize(ushort width, ushort length)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			Digitizer.width = width;
			return Digitizer.Good;
		}

		public static short setScanMode(int mode)
		{
			return Digitizer.Answers() ? Digitizer.Good : Digitizer.NoAnswer;
		}

		public static short setOutputMode(int mode)
		{
			return Digitizer.Answers() ? Digitizer.Good : Digitizer.NoAnswer;
		}

		public static short setBitsPerPixel(byte bits)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			Digitizer.bitsPerPixel = bits;
			return Digitizer.Good;
		}

		/// <summary>
		/// Selects one of the digitizer's LUT tables by its place in the Tables list.
		/// </summary>
		public static short setTranslationTable(short table)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			string[] tables = (Digitizer.Get("Tables") ?? "").Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
			return (table >= 0 && table < tables.Length) ? Digitizer.Good : Digitizer.Refuse(0x5260280);
		}

		/// <summary>
		/// Sets the line time (exposure times 10) at once; it must be one of the digitizer's.
		/// </summary>
		public static short setLineTime(ushort time)
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			return Digitizer.SetLineTime(time);
		}

		/// <summary>
		/// Sends the staged window; refused with the sense data of the first setting out of the
		/// digitizer's capabilities.
		/// </summary>
		public static short initScanner()
		{
			if (!Digitizer.Answers())
				return Digitizer.NoAnswer;
			return Digitizer.InitScanner();
		}
	}
}

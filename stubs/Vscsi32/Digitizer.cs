// Stands in for the film digitizer behind its driver toolkit Vscsi32.dll: a simulated digitizer
// that answers from the name = value lines of a state file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;

namespace DigitizerEngine
{
	/// <summary>
	/// The simulated digitizer. Its state file is named by DIGITIZER_STATE, else it is
	/// Digitizer.state beside Vscsi32.dll. The file is read again for every command, so with no
	/// file no digitizer answers, and putting it back brings the digitizer back. Sense data, the
	/// staged scan window and the pending diagnostic reply are kept in memory, as on the device.
	/// </summary>
	internal static class Digitizer
	{
		internal const short Good = 0;
		internal const short CheckCondition = -1;
		internal const short NoAnswer = 2;

		// The names each identity reply lists, and the capabilities "83" lists.
		static readonly string[] version = { "Kernel", "Hardware", "Elan", "DSP", "MCB", "FPGA", "LUT", "Seed" };
		static readonly string[] options = { "ModelName", "SerialNo", "SerialRange", "HwDrvConfig", "Feeder", "FeederType",
			"FeederSN", "LampType", "LampModule", "ArrayBoard", "Tables", "CorePassword", "ExtPassword", "CurExposure" };
		static readonly string[] capabilities = { "Y Resolution", "Intergration time", "Bit depth", "Filter download", "Boost",
			"Full width", "Scale factor", "ED dither", "Matrix dither", "Edge enhanced", "Composition mode", "Image composition",
			"FB stitch", "Fw download Block", "Number of camera", "Fractional speed", "Max pixel", "Number of stitch",
			"Active pixel cam", "Scan pixel cam", "Total pixel cam", "Optical resolution", "Speed at optical 001 IPS",
			"X Resolution", "Number of film", "Backup film", "Real full width", "Number of channels", "Cup feeder",
			"Max length", "Seed" };

		static string path;
		static List<string> state;
		static uint sense;
		static bool xml;
		internal static Queue<string> reply;

		// The scan window staged through DigScan and checked by initScanner, and the line time.
		internal static int resolution, xOffset, width, bitsPerPixel, lineTime;

		/// <summary>
		/// Reads the state file; false when there is none, that is when no digitizer answers.
		/// </summary>
		internal static bool Answers()
		{
			path = Environment.GetEnvironmentVariable("DIGITIZER_STATE");
			if (string.IsNullOrEmpty(path))
				path = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Digitizer).Assembly.CodeBase).LocalPath), "Digitizer.state");
			if (!File.Exists(path))
				return false;
			state = new List<string>(File.ReadAllLines(path));
			return true;
		}

		internal static string Get(string name)
		{
			int i = Find(name);
			return i < 0 ? null : state[i].Substring(state[i].IndexOf('=') + 1).Trim();
		}

		/// <summary>
		/// Keeps a value and writes the state file back.
		/// </summary>
		internal static void Set(string name, string value)
		{
			int i = Find(name);
			if (i < 0)
				state.Add(name + " = " + value);
			else
				state[i] = name + " = " + value;
			File.WriteAllLines(path, state.ToArray());
		}

		static int Find(string name)
		{
			for (int i = 0; i < state.Count; i++)
			{
				int eq = state[i].IndexOf('=');
				if (eq > 0 && state[i].Substring(0, eq).Trim() == name)
					return i;
			}
			return -1;
		}

		static int[] Numbers(string name)
		{
			string[] items = (Get(name) ?? "").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return Array.ConvertAll(items, item => int.Parse(item, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Keeps the sense data of a refused command, coded as in the engine's error table: key,
		/// asc, ascq and intern, one byte each.
		/// </summary>
		internal static short Refuse(uint condition)
		{
			sense = condition;
			return CheckCondition;
		}

		internal static void Sense(out byte key, out byte asc, out byte ascq, out byte intern)
		{
			key = (byte)(sense >> 24);
			asc = (byte)(sense >> 16);
			ascq = (byte)(sense >> 8);
			intern = (byte)sense;
		}

		/// <summary>
		/// Hex command text with single spaces, e.g. " c7  3 1 1" gives "C7 3 1 1".
		/// </summary>
		static string Command(string cmd)
		{
			return string.Join(" ", cmd.ToUpperInvariant().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		}

		/// <summary>
		/// Runs a diagnostic command and keeps its reply for receiveDiagnostic.
		/// </summary>
		internal static short Diagnose(string cmd)
		{
			List<string> lines = new List<string>();
			string command = Command(cmd);
			switch (command)
			{
				case "80":
					Report(lines, "Version Information", version);
					break;
				case "81":
					Report(lines, "User Options", options);
					break;
				case "83":
					double exposure = double.Parse(Get("CurExposure") ?? "0", CultureInfo.InvariantCulture);
					lines.Add(string.Format("Current IT = {0}", Math.Round(exposure * 10)));
					Report(lines, "Capabilities", capabilities);
					break;
				case "8D":
					// The scan line at the staged resolution; before any, at the optical resolution.
					int optical = Numbers("Optical resolution")[0];
					lines.Add(string.Format("{0} pixels", Numbers("Full width")[0] * (resolution == 0 ? optical : resolution) / optical));
					break;
				case "82 0":
					// Normalizes at the line time set last, which becomes the current exposure.
					if (lineTime != 0)
						Set("CurExposure", (lineTime / 10.0).ToString(CultureInfo.InvariantCulture));
					lines.Add("CurExposure = " + Get("CurExposure"));
					lines.Add("Normalization: Passed");
					break;
				case "C7 3 1 1":
				case "C7 3 1 0":
					xml = command == "C7 3 1 1";
					lines.Add("XML replies = " + (xml ? "on" : "off"));
					break;
				default:
					return Refuse(0x5240004);
			}
			Reply(lines);
			return Good;
		}

		static void Report(List<string> lines, string title, string[] names)
		{
			bool passed = true;
			foreach (string name in names)
			{
				string value = Get(name);
				if (value == null)
					passed = false;
				else
					lines.Add(name + " = " + value);
			}
			lines.Add(title + (passed ? ": Passed" : ": Failed"));
		}

		/// <summary>
		/// Keeps a reply: its lines, or one ReceiveDiagLines document while XML replies are on.
		/// </summary>
		static void Reply(List<string> lines)
		{
			if (xml)
			{
				string doc = "<ReceiveDiagLines>";
				foreach (string line in lines)
					doc += "<line>" + SecurityElement.Escape(line) + "</line>";
				lines = new List<string>(new string[] { doc + "</ReceiveDiagLines>" });
			}
			reply = new Queue<string>(lines);
		}

		internal static short Send(string cmd)
		{
			switch (Command(cmd))
			{
				case "5 0":
					// Reset: sense data, XML replies, the reply and the scan window are cleared.
					sense = 0;
					xml = false;
					reply = null;
					resolution = xOffset = width = bitsPerPixel = lineTime = 0;
					return Good;
				case "8 1":
				case "8 3":
					return Good;
				default:
					return Refuse(0x5240002);
			}
		}

		/// <summary>
		/// The first part is as long as the core passcode kept now, the rest is the extended one.
		/// </summary>
		internal static short Passcode(string passcode)
		{
			int core = Math.Min(passcode.Length, (Get("CorePassword") ?? "").Length);
			Set("CorePassword", passcode.Substring(0, core));
			Set("ExtPassword", passcode.Substring(core));
			return Good;
		}

		internal static short Download(string part, byte[] image)
		{
			if (image == null || image.Length == 0)
				return Refuse(0x5240003);
			Set("Download " + part, image.Length + " bytes");
			// The feeder and the motor control board take their code through the main board,
			// which answers with a diagnostic reply once the part has it.
			if (part == "Feeder" || part == "MCB")
				Reply(new List<string>(new string[] { string.Format("{0} = {1} bytes", part, image.Length), "Download: Passed" }));
			return Good;
		}

		internal static short SetLineTime(int time)
		{
			if (Array.IndexOf(Numbers("Intergration time"), time) < 0)
				return Refuse(0x5260280);
			lineTime = time;
			return Good;
		}

		/// <summary>
		/// Checks the staged window against the capabilities before a scan.
		/// </summary>
		internal static short InitScanner()
		{
			if (Array.IndexOf(Numbers("X Resolution"), resolution) < 0)
				return Refuse(0x5260201);
			if (Array.IndexOf(Numbers("Y Resolution"), resolution) < 0)
				return Refuse(0x5260202);
			if (bitsPerPixel != 0 && Array.IndexOf(Numbers("Bit depth"), bitsPerPixel) < 0)
				return Refuse(0x5260207);
			if ((xOffset + width) * Numbers("Optical resolution")[0] > Numbers("Full width")[0] * resolution)
				return Refuse(0x5260204);
			return Good;
		}
	}
}

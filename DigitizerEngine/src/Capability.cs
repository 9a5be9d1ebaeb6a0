/*
 * Holds one shared record of what the attached digitizer can do and fills it from the digitizer's
 * diagnostic reply. FillDigitizerCap sends command "83" through RunDiagCmd, which joins the reply
 * lines into one newline-separated string. Each line is then split at its first '=', named by
 * ParseDiagString, and its numbers are stored either in a list or in a single field. After
 * parsing, Range derives the minimum and maximum Y resolution and bit depth from the filled lists.
 * The XmlElement-marked properties expose the stored values for XML serialization and to other
 * classes such as Function.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using DigitizerEngine;
using Microsoft.Win32;


namespace DigitizerEngine 
{
	/// <summary>
	/// Capabilities xml object
	/// </summary>
	/// 
	[Serializable]
	public sealed class Capability
	{

		/// <summary>
		/// The only instance, since the constructor is private; Function.TKenableXml reads its
		/// Seed, so values filled here are seen across the engine.
		/// </summary>
		public static Capability Instance = new Capability();

		private static string[] capText = new String[28] {
			"Y Resolution",
			"Intergration time",
			"Bit depth",
			"Filter download",
			"Boost",
			"Full width",
			"Scale factor",
			"ED dither",
			"Matrix dither",
			"Edge enhanced",
			"Composition mode",
			"Image composition",
			"FB stitch",
			"Fw download Block",
			"Number of camera",
			"Fractional speed",
			"Max pixel",
			"Number of stitch",
			"Active pixel cam",
			"Scan pixel cam",
			"Total pixel cam",
			"Optical resolution",
			"Speed at optical 001 IPS",
			"X Resolution",
			"Number of film",
			"Backup film",
			"Real full width",
			"Number of channels"
			};
		
		private byte ScanID=	0xFF;
		private ArrayList yresolution;
		private ArrayList xresolution;
		private ArrayList lineTime;
		private ArrayList bitdepth;
		private ArrayList fracSpeed;
		private ushort filterDownload;
		private ushort darkEnhance;
		private ushort fullWidth;
		private ushort numFwDnldBlocks;
		private ushort mNumOfCams;
		private ushort mMaxPixel;
		private ushort mActivePixelCam;
		private ushort mScanPixelCam;
		private ushort mOpticalResolution;
		private ushort numFilms;
		private ushort backupFilm;
		private ushort cupFeeder;

		/// <summary>
		/// These stay zero until FillDigitizerCap reads the matching line, or until Range finds a
		/// non-empty list for the min and max values.
		/// </summary>
		private double realFullWidth =0.0;
		private double maxLength =0.0;
		private int maxRes=0;
		private int minRes=0;
		private int maxBitdepth=0;
		private int minBitdepth=0;
		private int currentIT=0;

		/// <summary>
		/// Starts at 255 and changes only when a Seed line is read; Function.TKenableXml sends its
		/// commands only when this equals 162, so with the default it sends nothing.
		/// </summary>
		private ushort seed=255;


		private Capability()
		{
			this.yresolution= new ArrayList();
			this.lineTime   = new ArrayList();
			this.bitdepth   = new ArrayList();
			this.fracSpeed  = new ArrayList();
			this.xresolution= new ArrayList();
			this.filterDownload =0;
			this.darkEnhance =0;
			this.fullWidth =0;
			this.numFwDnldBlocks = 0;
			this.seed=255;
			this.numFilms =0;
			this.backupFilm =0;
			this.cupFeeder = 0;
			this.mNumOfCams = 0;
			this.mMaxPixel = 0;
			this.mActivePixelCam = 0;
			this.mScanPixelCam = 0;
			this.mOpticalResolution = 0;
		}


		/// <summary>
		/// FillDigitizerCap clears and refills the list this returns in place, so a reference taken
		/// earlier sees the new values.
		/// </summary>
		[XmlElement(ElementName="Yresolution")]
		public ArrayList Yresolution 
		{
			get 
			{
				return yresolution;
			}
			set 
			{
				yresolution = value;
			}
		}

		/// <summary>
		/// Gets the XResolution
		/// </summary>
		[XmlElement(ElementName="Xresolution")]
		public ArrayList Xresolution 
		{
			get 
			{
				return xresolution;
			}
			set 
			{
				xresolution = value;
			}
		}

		[XmlElement(ElementName="LineTime")]
		public ArrayList LineTime 
		{
			get 
			{
				return lineTime;
			}
			set 
			{
				lineTime = value;
			}
		}

		[XmlElement(ElementName="Bitdepth")]
		public ArrayList Bitdepth 
		{
			get 
			{
				return bitdepth;
			}
			set 
			{
				bitdepth = value;
			}
		}

		[XmlElement(ElementName="FracSpeed")]
		public ArrayList FracSpeed 
		{
			get 
			{
				return fracSpeed;
			}
			set 
			{
				fracSpeed = value;
			}
		}

		[XmlElement(ElementName="RealFullWidth")]
		public double RealFullWidth 
		{
			get 
			{
				return realFullWidth;
			}
			set 
			{
				realFullWidth = value;
			}
		}

		[XmlElement(ElementName="MaxLength")]
		public double MaxLength 
		{
			get 
			{
				return maxLength;
			}
			set 
			{
				maxLength = value;
			}
		}

		[XmlElement(ElementName="FilterDownload")]
		public ushort FilterDownload 
		{
			get 
			{
				return filterDownload;
			}
			set 
			{
				filterDownload = value;
			}
		}

		[XmlElement(ElementName="FullWidth")]
		public ushort FullWidth 
		{
			get 
			{
				return fullWidth;
			}
			set 
			{
				fullWidth = value;
			}
		}

		[XmlElement(ElementName="NumFwDnldBlocks")]
		public ushort NumFwDnldBlocks 
		{
			get 
			{
				return numFwDnldBlocks;
			}
			set 
			{
				numFwDnldBlocks = value;
			}
		}

		[XmlElement(ElementName="Seed")]
		public ushort Seed 
		{
			get 
			{
				return seed;
			}
			set 
			{
				seed = value;
			}
		}

		[XmlElement(ElementName="NumFilms")]
		public ushort NumFilms 
		{
			get 
			{
				return numFilms;
			}
			set 
			{
				numFilms = value;
			}
		}
		[XmlElement(ElementName="BackupFilm")]
		public ushort BackupFilm 
		{
			get 
			{
				return backupFilm;
			}
			set 
			{
				backupFilm = value;
			}
		}

		[XmlElement(ElementName="CupFeeder")]
		public ushort CupFeeder
		{
			get 
			{
				return cupFeeder;
			}
			set 
			{
				cupFeeder = value;
			}
		}

		/// <summary>
		/// Filled by Range from the largest entry of Yresolution rather than from a reply line of
		/// its own; MinRes is the smallest entry.
		/// </summary>
		[XmlElement(ElementName="MaxRes")]
		public int MaxRes 
		{
			get 
			{
				return maxRes;
			}
			set 
			{
				maxRes = value;
			}
		}

		/// <summary>
		/// Gets the MinRes
		/// </summary>
		[XmlElement(ElementName="MinRes")]
		public int MinRes 
		{
			get 
			{
				return minRes;
			}
			set 
			{
				minRes = value;
			}
		}

		/// <summary>
		/// Gets the MaxBitdepth
		/// </summary>
		[XmlElement(ElementName="MaxBitdepth")]
		public int MaxBitdepth 
		{
			// Derived like MaxRes, but from the Bitdepth list.
			get 
			{
				return maxBitdepth;
			}
			set 
			{
				maxBitdepth = value;
			}
		}

		/// <summary>
		/// Gets the MinBitdepth
		/// </summary>
		[XmlElement(ElementName="MinBitdepth")]
		public int MinBitdepth 
		{
			get 
			{
				return minBitdepth;
			}
			set 
			{
				minBitdepth = value;
			}
		}

		/// <summary>
		/// Gets the CurrentIT
		/// </summary>
		[XmlElement(ElementName="CurrentIT")]
		public int CurrentIT 
		{
			get 
			{
				return currentIT;
			}
			set 
			{
				currentIT = value;
			}
		}

		/// <summary>
		/// Runs cmd keeping every reply line (Timeout.Infinite), so value gets the whole reply.
		/// </summary>
		public short RunDiagCmd(string cmd,ref string value,bool getXml)
		{
			Function diag=new Function();
			ArrayList data  = new ArrayList();
			short ret = diag.ExeDiag(cmd,data,getXml,System.Threading.Timeout.Infinite);
			// Code 6 is the only one taken as a complete reply; on any other code, value is left
			// as the caller passed it.
			if(ret == 6) 
			{
				System.Text.StringBuilder engineMessage = new System.Text.StringBuilder();
				// Each line is trimmed and joined with "\n", with no trailing newline; e.g. lines
				// " a = 1 " and "b = 2" give "a = 1\nb = 2", which FillDigitizerCap splits back on
				// '\n'.
				for(int i=0;i<data.Count;i++) 
				{
					string buf=data[i].ToString();
					buf=buf.Trim();
					engineMessage.Append(buf);
					if(data.Count>0 && i<data.Count-1)
					{
						engineMessage.Append("\n");
					}
				}
				value= engineMessage.ToString();
			}
			return ret;	
		}

		/// <summary>
		/// Returns the trimmed text before the first '=', e.g. "Y Resolution = 100 200" gives "Y
		/// Resolution", the switch key in FillDigitizerCap. A line without '=' comes back whole and
		/// trimmed. Empty entries are dropped, so an empty or all-'=' string leaves no parts and
		/// parts[0] throws.
		/// </summary>
		public string ParseDiagString(string value)
		{
			 
			//convert diag file to usable formats
			string [] parts=value.Split(new char[] {'='}, StringSplitOptions.RemoveEmptyEntries);

			//remove space i.e. "slowest "
			parts[0]= parts[0].Trim();
			return parts[0];

		}

		/// <summary>
		/// Reads the capabilities from the digitizer's "83" reply, one "name = values" line for
		/// each capText name and for Current IT, Cup feeder, Max length and Seed. False when the
		/// digitizer does not answer.
		/// </summary>
		public bool FillDigitizerCap()
		{
			// Stays null unless RunDiagCmd returns 6, which the check below ensures before Split
			// is called.
			string value = null;
			Info info = Info.Instance;
			if (RunDiagCmd("83", ref value, true) != 6)
				return false;

			foreach (string line in value.Split('\n'))
			{
				// IndexOf gives -1 when a line has no '=', so the whole line goes to
				// ParseDiagStrings; otherwise only the text after the first '=' does.
				string[] items = info.ParseDiagStrings(line.Substring(line.IndexOf('=') + 1));
				// Skips the closing "Capabilities: Passed" line and values that are not numbers.
				if (items.Length == 0 || !info.IsNumber(items[0]))
					continue;
				// Names not listed here, including capText names such as "Scale factor", fall
				// through and are ignored.
				switch (ParseDiagString(line))
				{
					// A list is replaced only when its line appears, so a reply lacking, say, "X
					// Resolution" keeps the values from an earlier call.
					case "Y Resolution":		Numbers(yresolution, items); break;
					case "X Resolution":		Numbers(xresolution, items); break;
					case "Intergration time":	Numbers(lineTime, items); break;
					case "Bit depth":			Numbers(bitdepth, items); break;
					case "Fractional speed":	Numbers(fracSpeed, items); break;
					// Convert.ToUInt16 throws on values above 65535 or with a fraction; fields set
					// by earlier lines stay updated when that happens.
					case "Filter download":		filterDownload = Convert.ToUInt16(items[0]); break;
					case "Boost":				darkEnhance = Convert.ToUInt16(items[0]); break;
					case "Full width":			fullWidth = Convert.ToUInt16(items[0]); break;
					case "Fw download Block":	numFwDnldBlocks = Convert.ToUInt16(items[0]); break;
					case "Number of camera":	mNumOfCams = Convert.ToUInt16(items[0]); break;
					case "Max pixel":			mMaxPixel = Convert.ToUInt16(items[0]); break;
					case "Active pixel cam":	mActivePixelCam = Convert.ToUInt16(items[0]); break;
					case "Scan pixel cam":		mScanPixelCam = Convert.ToUInt16(items[0]); break;
					case "Optical resolution":	mOpticalResolution = Convert.ToUInt16(items[0]); break;
					case "Number of film":		numFilms = Convert.ToUInt16(items[0]); break;
					case "Backup film":			backupFilm = Convert.ToUInt16(items[0]); break;
					case "Cup feeder":			cupFeeder = Convert.ToUInt16(items[0]); break;
					// Invariant culture makes a decimal point read the same whatever the machine's
					// regional settings.
					case "Real full width":		realFullWidth = Convert.ToDouble(items[0], CultureInfo.InvariantCulture); break;
					case "Max length":			maxLength = Convert.ToDouble(items[0], CultureInfo.InvariantCulture); break;
					case "Current IT":			currentIT = Convert.ToInt32(items[0]); break;
					// Read in base 16, so a reply of "10" sets 16.
					case "Seed":				seed = Convert.ToUInt16(items[0], 16); break;
				}
			}
			// Runs after the loop so the ranges come from the lists as just filled; an empty list
			// leaves its min and max unchanged.
			Range(yresolution, ref minRes, ref maxRes);
			Range(bitdepth, ref minBitdepth, ref maxBitdepth);
			return true;
		}

		/// <summary>
		/// Clears first so the list holds exactly this reply's values, converted to int in the
		/// order given.
		/// </summary>
		private void Numbers(ArrayList list, string[] items)
		{
			list.Clear();
			foreach (string item in items)
				list.Add(Convert.ToInt32(item));
		}

		/// <summary>
		/// Sorts a copy so the list keeps the digitizer's order; e.g. {300, 100, 200} gives min 100
		/// and max 300. Items must be boxed ints, which is what Numbers adds.
		/// </summary>
		private void Range(ArrayList list, ref int min, ref int max)
		{
			ArrayList sorted = new ArrayList(list);
			sorted.Sort();
			if (sorted.Count == 0)
				return;
			min = (int)sorted[0];
			max = (int)sorted[sorted.Count - 1];
		}

	}

}//close namespace

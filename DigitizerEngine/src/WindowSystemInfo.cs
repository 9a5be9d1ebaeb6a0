/*
 * Holds Windows, toolkit, still-image and USB device details in a shared instance that serializes
 * to XML. Tiff and Bmp read WinVer from Instance when they are constructed. FillWindowSystemInfo
 * should therefore run before them, or their files record "N/A".
 */
namespace DigitizerEngine
{
	using System;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Runtime.InteropServices;
	
    [Serializable]
	public partial class WindowSystemInfo
	{   
		/// <summary>
		/// Created once when the type initializes; the public constructor can still make other
		/// instances.
		/// </summary>
		static public WindowSystemInfo Instance = new WindowSystemInfo();

		public WindowSystemInfo()
		{
			// Every field starts as "N/A" except dateTime (empty), deviceDesciption ("Not found")
			// and appVer, which stays null.
			string noString = "N/A";

			this.winVer		= noString;
			this.toolkitVer = noString;
			this.stiVer		= noString;
			this.winPlatform= noString;

			this.dateTime  = "";

			this.deviceDesciption = "Not found";
			this.deviceBusSpeed = noString;
		}

		[XmlElement(ElementName="WinPlatform")]
		public string WinPlatform 
		{ 
			get { return winPlatform; }
			set { winPlatform = value; }
		}
		[XmlElement(ElementName="WinVer")]
		public string WinVer 
		{ 
			get { return winVer; }
			set { winVer = value; }
		}
		[XmlElement(ElementName="StiVer")]
		public string StiVer 
		{ 
			get { return stiVer; }
			set { stiVer = value; }
		}
		[XmlElement(ElementName="AppVer")]
		public string AppVer 
		{ 
			get { return appVer; }
			set { appVer = value; }
		}
		/// <summary>
		/// The element is named DateTime, while the property is named DateTime_.
		/// </summary>
		[XmlElement(ElementName="DateTime")]
		public string DateTime_ 
		{ 
			get { return dateTime; }
			set { dateTime = value; }
		}

		[XmlElement(ElementName="DeviceDesciption")]
		public string DeviceDesciption 
		{ 
			get { return deviceDesciption; }
			set { deviceDesciption = value; }
		}

		[XmlElement(ElementName="DeviceBusSpeed")]
		public string DeviceBusSpeed 
		{ 
			get { return deviceBusSpeed; }
			set { deviceBusSpeed = value; }
		}

		#region Private Member
		private string winPlatform;
		private string winVer;
		private string toolkitVer;
		private string stiVer;
		private string appVer;
		private string dateTime;
		private string deviceDesciption;
		private string deviceBusSpeed;
		#endregion

		/// <summary>
		/// The bool is marshaled as one byte for native callers.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool FillWindowSystemInfo()
		{
			this.WindowsVersion();
			this.StiVersion();

			DateTime stDate = DateTime.Now;
			// The timestamp uses the current culture's default format.
			this.dateTime = stDate.ToString();

			return true;
		}
		/// <summary>
		/// Stores the given strings unchecked and always returns true.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool UsbInformation(string deviceDesciption, string deviceBusSpeed)
		{
			this.deviceDesciption = deviceDesciption;
			this.deviceBusSpeed = deviceBusSpeed;

			return true;
		}
	}
}

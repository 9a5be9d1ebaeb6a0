// Stand-in for NativeUsbLib.dll, the USB bus listing library: reads this machine's own USB tree
// from /sys/bus/usb/devices (root hub usbN = one controller; its hubs list the devices below them).
using System;
using System.Collections.Generic;
using System.IO;

namespace NativeUsbLib
{
    public class UsbBus
    {
        private const string UsbDevices = "/sys/bus/usb/devices";

        private List<UsbController> controller = new List<UsbController>();

        public List<UsbController> Controller { get { return controller; } }

        public void Refresh()
        {
            controller.Clear();
            // The bus is read only from Linux sysfs, so on Windows, where the real library lists
            // the bus, this path is not found and Controller stays empty.
            if (!Directory.Exists(UsbDevices))
                return;

            // One controller per root hub (usb1, usb2, ...), every hub on its bus in its list.
            string[] names = Array.ConvertAll(Directory.GetDirectories(UsbDevices), Path.GetFileName);
            Array.Sort(names, StringComparer.Ordinal);
            foreach (string name in names)
            {
                if (!name.StartsWith("usb"))
                    continue;

                UsbController usbController = new UsbController();
                AddHub(usbController, name, names);
                controller.Add(usbController);
            }
        }

        private static void AddHub(UsbController usbController, string hubName, string[] names)
        {
            UsbHub hub = new UsbHub(Path.Combine(UsbDevices, hubName));
            usbController.Hubs.Add(hub);

            foreach (string name in names)
            {
                // Interfaces ("1-1:1.0") and root hubs are no devices of a hub.
                if (name.IndexOf(':') != -1 || name.StartsWith("usb") || ParentName(name) != hubName)
                    continue;

                Device device = new Device(Path.Combine(UsbDevices, name));
                hub.Devices.Add(device);
                if (device.IsHub)
                    AddHub(usbController, name, names);
            }
        }

        // "1-1" hangs on "usb1", "1-1.4" on "1-1".
        private static string ParentName(string name)
        {
            int dot = name.LastIndexOf('.');
            if (dot != -1)
                return name.Substring(0, dot);
            return "usb" + name.Substring(0, name.IndexOf('-'));
        }
    }

    public class UsbController
    {
        private List<UsbHub> hubs = new List<UsbHub>();

        public List<UsbHub> Hubs { get { return hubs; } }
    }

    public class UsbHub : Device
    {
        public UsbHub(string path) : base(path)
        {
        }
    }

    public class Device
    {
        private List<Device> devices = new List<Device>();
        private string path;

        public Device(string path)
        {
            this.path = path;
        }

        public List<Device> Devices { get { return devices; } }

        // sysfs lists only devices that are plugged in.
        public bool IsConnected { get { return Directory.Exists(path); } }

        public string Manufacturer { get { return ReadAttribute("manufacturer"); } }

        public string Product { get { return ReadAttribute("product"); } }

        public string Speed
        {
            get
            {
                switch (ReadAttribute("speed"))
                {
                    case "1.5": return "UsbLowSpeed";
                    case "12": return "UsbFullSpeed";
                    case "480": return "UsbHighSpeed";
                    case "5000": case "10000": case "20000": return "UsbSuperSpeed";
                    default: return "Unknown";
                }
            }
        }

        internal bool IsHub { get { return ReadAttribute("bDeviceClass") == "09"; } }

        private string ReadAttribute(string name)
        {
            try
            {
                return File.ReadAllText(Path.Combine(path, name)).Trim();
            }
            catch (IOException)
            {
                return "";
            }
            catch (UnauthorizedAccessException)
            {
                return "";
            }
        }
    }
}

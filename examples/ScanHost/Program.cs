using System;
using System.IO;
using System.Runtime.InteropServices;
using DigitizerEngine;

namespace ScanHost
{
	/// <summary>
	/// Plays the scanning host: sets up a scan on the simulated digitizer, pushes a made-up image
	/// through Scan's buffer and done events into a TIFF and a BMP, and reads the TIFF back.
	/// </summary>
	class Program
	{
		static int Main()
		{
			Capability cap = Capability.Instance;
			Info info = Info.Instance;
			if (!cap.FillDigitizerCap() || !info.FillDigitizerInfo())
			{
				Console.WriteLine("No digitizer answers.");
				return 1;
			}
			Console.WriteLine("Digitizer: {0} ({1}), serial {2}, firmware {3}", info.ModelName, info.Model, info.SerialNo, info.Fw);

			// 2 x 3 inches at 150 dpi, 8 bits, linear table.
			Scan scan = Scan.Instance;
			short result = scan.SetManualSizeParam(150, 2.0, 3.0, 0.0, 0.0);
			if (result == 0)
				result = scan.SetScanOptionParam(8, LUTTABLE.Linear);
			Console.WriteLine("Scan set-up: {0} ({1} x {2} pixels)", result, scan.mWidth, scan.mLength);

			string file = Path.Combine(Path.GetTempPath(), "scan.tif");
			Tiff tiff = new Tiff();
			tiff.Create("ScanHost", file);
			Bmp bmp = new Bmp();
			bmp.Create("ScanHost", "scan.bmp");

			// A diagonal gradient, handed over in blocks of 100 rows.
			int row = scan.mWidth * scan.mBitcount;
			for (int i = 0; i < scan.readByte.Length; i++)
				scan.readByte[i] = (byte)(i % row + i / row);
			Marshal.Copy(scan.readByte, 0, scan.Scan0, scan.readByte.Length);
			for (int start = 0; start < scan.readByte.Length; start += 100 * row)
			{
				int count = Math.Min(100 * row, scan.readByte.Length - start);
				scan.ReportProgress(scan, (uint)scan.readByte.Length, (uint)count, 0, start);
			}
			scan.ScanDone(scan, scan.mLength);

			Tiff back = new Tiff();
			if (!back.Read(file))
				return 1;
			Console.WriteLine("TIFF read back: {0} x {1} pixels, {2} bits, {3} dpi, {4} bytes",
				back.Width, back.Length, back.Bitdepth, back.Resolution, back.ReadByte.Length);

			// A resolution the digitizer lacks is refused before anything is sent.
			result = scan.SetManualSizeParam(1200, 2.0, 3.0, 0.0, 0.0);
			Console.WriteLine("SetManualSizeParam at 1200 dpi: {0}", result);
			return 0;
		}
	}
}

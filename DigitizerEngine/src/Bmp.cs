using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace DigitizerEngine
{
	public class Bmp
	{
		private int mWidth;
		private int mLength;
		private int mResolution;
		private int Bitdepth;
		private int mBitcount;

		private int mMinValue;
		private int mMaxValue;
		
		private Bitmap image;

		private String mImageDescription; //必要tag
		private String mMake;
		private String Model;
		private String mSoftware;
		private String mDateTime;
		private String mHostComputer; //必要tag
		private String mFile;


		public Bmp()
		{
			WindowSystemInfo winInfo = WindowSystemInfo.Instance;
			Info diginfo = Info.Instance;

			DateTime stDate = DateTime.Now;

			this.mWidth = 0;
			this.mLength = 0;
			this.mResolution = 0;
			this.Bitdepth = 0;
            this.mBitcount = 0;
            this.mMinValue = 0;
            this.mMaxValue = 0;
			this.image = null;

			this.mImageDescription = "";
			this.mMake = "GARTEDOR Systems Corporation";
			this.Model = diginfo.ModelName;
			this.mSoftware = "";
			this.mDateTime = stDate.ToLongDateString() + " " + stDate.ToLongTimeString();
			this.mHostComputer = winInfo.WinVer;
		}
		/// <summary>
		/// Allocates unmanaged memory the scanner fills through Scan0, rows of width samples one
		/// after another, and an 8-bit grey Bitmap that UpdateScanDone copies them into and saves
		/// as file. The Scan done event reaches this Bmp from here until the scan is done.
		/// </summary>
		private bool Create(string file)
		{
			unsafe
			{
				Scan scan = Scan.Instance;
				IntPtr buffer = Marshal.AllocHGlobal(this.mBitcount * this.mWidth * this.mLength);
				scan.Scan0 = buffer;
				this.mFile = file;
				scan.UpdateScanDone += new Scan.ScanEventHandler(UpdateScanDone);

				// The bitmap keeps its own rows, which GDI+ pads to four bytes; 8-bit indexed is the
				// grey format it can both crop and save.
                int width = this.mWidth;	
				Bitmap bmp = new Bitmap(width, this.mLength, PixelFormat.Format8bppIndexed);
				this.image = bmp;
				
				ColorPalette palette = bmp.Palette;
				// Indexed bitmaps need a grey ramp palette; the palette must be reassigned for the
				// change to take effect.
				for (int i = 0; i < palette.Entries.Length; ++i)
				{
					Color c = Color.FromArgb(i, i, i);
					palette.Entries[i] = c;
				}
				image.Palette = palette;
				return true;
			}
		}

		public bool Create(string software, string file)
		{
			Scan scan = Scan.Instance;
			this.mSoftware = software;
			this.mWidth = scan.mWidth;
			this.mLength = scan.mLength;
			this.mResolution = scan.mResolution;
			this.Bitdepth = scan.Bitdepth;
			this.mBitcount = scan.mBitcount;
			this.mMinValue = scan.mMinValue;
			this.mMaxValue = scan.mMaxValue;
			this.mImageDescription = scan.mImageDescription;

			return this.Create(file);
		}
		#region Write the scan-in image buffer to the file
		public bool WriteImageBuffer(int readCount, int startIndex)
		{

			Console.WriteLine("Write buffer length = {0}", readCount);
			try
			{
				Console.WriteLine("Update image...");
			}
			catch(Exception e)
			{
				
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteImageBuffer: {0}",
											e.Message	);
				return false;
			}
			return true;
		}
		#endregion
		#region Private Function
		private void CloseImage()
		{
			Scan scan = null;

			try
			{
				scan = Scan.Instance;
				Marshal.FreeHGlobal(scan.Scan0);
				scan.Scan0 = IntPtr.Zero;
				this.image.Dispose();
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Bmp::CloseImage: {0}",
											e.Message	);
			}
		}
		#endregion

		/// <summary>
		/// Crops to the real scanned length before saving, so rows past it in the buffer are
		/// dropped. Samples of two bytes, low byte first, keep their top eight bits.
		/// </summary>
		private void UpdateScanDone(object sender, ScanBufferEventArgs e)
		{
			Scan scan = Scan.Instance;
			scan.UpdateScanDone -= new Scan.ScanEventHandler(UpdateScanDone);
			try
			{
				int length = e.mLength;
				this.mLength = length;
				
				Rectangle rect = new Rectangle(0,0,image.Width, length);
				BitmapData data = image.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
				unsafe
				{
					byte* sample = (byte*)scan.Scan0;
					for (int y = 0; y < length; y++)
					{
						byte* row = (byte*)data.Scan0 + y * data.Stride;
						for (int x = 0; x < this.mWidth; x++, sample += this.mBitcount)
							row[x] = this.mBitcount == 1 ? *sample : (byte)((sample[0] | sample[1] << 8) >> (this.Bitdepth - 8));
					}
				}
				image.UnlockBits(data);
				
				using (Bitmap newImage = image.Clone(rect,image.PixelFormat))
					newImage.Save(this.mFile, ImageFormat.Bmp);
                
			}
			catch(Exception ex)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Bmp::UpdateScanDone: {0}",
											ex.Message	);
				EngineState.Instance.SetNewState(this, ENGINE_STATE.error, "The scan could not be saved as " + this.mFile + ": " + ex.Message);
			}
			this.CloseImage();
		}
	}
}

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


		public Bmp()
		{
			Scan scan = Scan.Instance;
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

			scan.UpdateScanDone += new Scan.ScanEventHandler(UpdateScanDone);
		}
		/// <summary>
		/// Allocates unmanaged memory the scanner fills through Scan0 and wraps it in a Bitmap
		/// without copying; the buffer must outlive the bitmap. The file argument is not used.
		/// </summary>
		private bool Create(string file)
		{
			unsafe
			{
				Scan scan = Scan.Instance;
				IntPtr buffer = Marshal.AllocHGlobal(this.mBitcount * this.mWidth * this.mLength);
				scan.Scan0 = buffer;
				int bitcount = this.mBitcount;
				PixelFormat format;

				// One byte per sample maps to 8-bit indexed, anything else to 16-bit grayscale;
				// stride is width times bytes per sample.
				if (bitcount == 1)
					format = PixelFormat.Format8bppIndexed;
				else
					format = PixelFormat.Format16bppGrayScale;
                int width = this.mWidth;	
				Bitmap bmp = new Bitmap(width, this.mLength, width * bitcount, format, scan.Scan0);
				this.image = bmp;
				
				ColorPalette palette = bmp.Palette;
				// Indexed bitmaps need a grey ramp palette; the palette must be reassigned for the
				// change to take effect.
				if (this.mBitcount == 1)
				{
					for (int i = 0; i < palette.Entries.Length; ++i)
					{
						Color c = Color.FromArgb(i, i, i);
						palette.Entries[i] = c;
					}
					image.Palette = palette;
				}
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
			Exception except = null;

			Console.WriteLine("Write buffer length = {0}", readCount);
			try
			{
				Console.WriteLine("Update image...");
			}
			catch(Exception e)
			{
				except = e;
				
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteImageBuffer: {0}",
											except.Message	);
				return false;
			}
			return true;
		}
		#endregion
		#region Private Function
		private void CloseImage()
		{
			Exception except = null;
			Scan scan = null;

			try
			{
				scan = Scan.Instance;
				Marshal.FreeHGlobal(scan.Scan0);
			}
			catch(Exception e)
			{
				except = e;
				Console.Error.WriteLine(	"DigitizerEngine::Bmp::CloseImage: {0}",
											except.Message	);
			}
		}
		#endregion

		/// <summary>
		/// Crops to the real scanned length before saving, so rows past it in the buffer are
		/// dropped.
		/// </summary>
		private void UpdateScanDone(object sender, ScanBufferEventArgs e)
		{
			try
			{
				int length = e.mLength;
				this.mLength = length;
				
				Rectangle rect = new Rectangle(0,0,image.Width, length);
				
				Bitmap newImage = image.Clone(rect,image.PixelFormat);
                newImage.Save(@"C:\ScantoBmp.bmp");
                
			}
			catch(Exception ex)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Bmp::UpdateScanDone: {0}",
											ex.Message	);
			}
		}
	}
}

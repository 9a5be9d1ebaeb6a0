/*
 * Writes an uncompressed single-strip grey TIFF while a scan streams in, and reads such a file
 * back into a byte array. Create(software, file) copies the geometry from the Scan singleton,
 * sizes Scan.readByte and subscribes to the Scan buffer and done events. It then writes the
 * header, a 22-entry directory and every out-of-line value before any pixel. Each buffer event
 * appends a slice of Scan.readByte at the end of the file. The done event patches length,
 * rows-per-strip and byte count with the real scanned length, unsubscribes and closes the file.
 * Read parses header and directory, checks the strip bounds and loads the strip into ReadByte.
 */
using System;
using System.IO;

namespace DigitizerEngine
{
	#region TIF description
	/*
	   Tag  Field Type Count  Values
		254    LONG    1      0 For Single-image Tif images 
		256    SHORT   1      Image width, the number of columns 
		257    SHORT   1      Image height, the number of rows 
		258    SHORT   1      Bit per sample 
		259    SHORT   1      Compression 
		262    SHORT   1      Photometric interpretation 
		273    LONG    n(1)   Strip offsets
		274    SHORT   1      Orientation 
		277    SHORT   1      Sample per pixel 
		278    SHORT   1      Rows per strip 
		279    LONG    n(1)   Strip byte counts 
		282  Rational  1      image resolution, in pixels per unit length 
		283  Rational  1      image resolution, in same units as above 
		284    SHORT   1      1 = Chunky
							  2 = Planar
		296    SHORT   2      2 = in inches, 
							  3 = in centimeter 
		320    SHORT n(Map-size)Value map color 
		530    SHORT   2     Subsampling factor
	 */
	#endregion
	public partial class Tiff
	{
		// IFD (Image File Directory) type
		static ushort IFD_ASCII     = 2;	// ASCII
		static ushort IFD_SHORT     = 3;	// Unsigned short
		static ushort IFD_LONG      = 4;	// Unsigned long
		static ushort IFD_RATIONAL  = 5;
		static ushort IFD_UNDEFINE  = 7;
		static ushort IFD_DOUBLE    = 12;

		/// <summary>
		/// During a write, mLengthOffset, mRowPerStripOffset and mStripByteCount hold file
		/// positions of directory value fields that UpdateScanDone patches. After Read,
		/// mStripOffset and mStripByteCount hold the values read from the directory.
		/// </summary>
		private int mLengthOffset;
		private int mStripOffset;
		private int mRowPerStripOffset;
		private int mStripByteCount;
		private int mNextOffset;

		private int mWidth;
		private int mLength;
		private int mResolution;
		private int mBitdepth;
		/// <summary>
		/// mBitcount is bytes per sample and mBitdepth bits per sample; the strip size is mBitcount
		/// * mWidth * mLength.
		/// </summary>
		private int mBitcount;
		private int mMinValue;
		private int mMaxValue;

		/// <summary>
		/// mReadByte is filled only by Read.
		/// </summary>
		byte[]		mReadByte;
		BinaryWriter imageWriter;
		BinaryReader imageReader;
		FileStream	  fs;

		private string mImageDescription; //必要tag
		private string mMake;
		private string Model;
		private string mSoftware;
		private string mDateTime;
		private string mHostComputer; //必要tag		

		/// <summary>
		/// The date/time and host values are fixed at construction, so they describe when this Tiff
		/// was created, not when the scan ended.
		/// </summary>
		public Tiff()
		{
			WindowSystemInfo winInfo = WindowSystemInfo.Instance;
			Info diginfo = Info.Instance;

			DateTime stDate = DateTime.Now;

			this.mWidth = 0;
			this.mLength = 0;
			this.mResolution = 0;
			this.mBitdepth = 0;
            this.mBitcount = 0;
            this.mMinValue = 0;
            this.mMaxValue = 0;
            this.mNextOffset = 0;

			this.fs = null;
			this.imageWriter = null;
			this.imageReader = null;
			this.mReadByte = null;

			this.mImageDescription = "";
			this.mMake = "GARTEDOR Systems Corporation";
			this.Model = diginfo.ModelName;
			this.mSoftware = "";
			this.mDateTime = stDate.ToLongDateString() + " " + stDate.ToLongTimeString();
			this.mHostComputer = winInfo.WinVer;
		}	
		#region Create a tif file with some parameters
		/// <summary>
		/// Create(software, file) overwrites all four of these from Scan, so values set here do not
		/// survive it.
		/// </summary>
		public void ImageParameters(int resolution, int width, int length, int bitdepth)
		{
			this.mWidth = width;
			this.mLength = length;
			this.mResolution = resolution;
			this.mBitdepth = bitdepth;
		}
		
		/// <summary>
		/// Create(software, file) replaces mSoftware but keeps the model set here.
		/// </summary>
		public void OptionParameters(string digitizerModel, string appUsed)
		{
			this.Model = digitizerModel;
			this.mSoftware = appUsed;
		}

		/// <summary>
		/// Writes header, directory and all out-of-line values up front; pixel data then arrives
		/// through UpdateScanBuffer and lands at mStripOffset, so nothing else may be written in
		/// between. The Scan events reach this Tiff from here until the scan is done.
		/// </summary>
		unsafe private bool Create(string file)
		{
			uint	offset;

			Scan scan = Scan.Instance;
			// The buffer is sized for the planned length, for example 2 * 2000 * 3000 = 12,000,000
			// bytes.
			scan.readByte = new byte[this.mBitcount * this.mWidth * this.mLength];
			scan.UpdateScanBuffer += new Scan.ScanEventHandler(UpdateScanBuffer);
			scan.UpdateScanDone += new Scan.ScanEventHandler(UpdateScanDone);

			try
			{
				fs = new FileStream(	file, 
										FileMode.Create, 
										FileAccess.Write);

				if (fs.CanWrite)
				{
					imageWriter = new BinaryWriter(fs, System.Text.Encoding.ASCII);
					this.WriteTifHeader();

					// Number of directory entries
					ushort dirEntries = 22;
					// The 22 here must match the number of WriteTifTag calls below. The strip
					// offset depends on it, and Read walks exactly as many 12-byte entries.
					try
					{
						imageWriter.Write(dirEntries);
					}
					catch(Exception e)
					{
						this.CloseImage();
						return false;
					}

					// This is where out-of-line data starts, right after the header, the entries,
					// the entry count and the four-byte next-directory offset.
					offset = (uint)(sizeof(TiffHdr) + (sizeof(TiffTag)*dirEntries) + sizeof(ushort) + sizeof(uint));
					
					// ASCII values are written as one byte per char with no terminator (the writer
					// is ASCII, so any other char becomes '?'), so string length equals byte count.
					uint lgAdditional;//Additional long type offsets
					lgAdditional	= (uint)(this.mDateTime.Length 
											+ this.mHostComputer.Length 
											+ this.mSoftware.Length 
											+ this.Model.Length 
											+ this.mMake.Length);
					// The strip begins after the strings and the two 8-byte rationals. For
					// example, strings totalling 66 bytes put the pixels 82 bytes past the
					// directory.
					this.mStripOffset	= (int)offset
										+ this.mImageDescription.Length 
										+ (int)lgAdditional 
										+ (sizeof(uint)*4);
					
					this.WriteTifTag(256, Tiff.IFD_LONG, 1, (uint)this.mWidth); //nWidth

					this.WriteTifTag(257, Tiff.IFD_LONG, 1, (uint)this.mLength); //nHeigth
					// Entries are appended at the end of the file with their value last, so
					// fs.Length - 4 is this tag's value field.
					this.mLengthOffset = (int)fs.Length - 4;

					// 1, 8, 12 и 16. 
					// На данном этапе информация про 12 битный нужно ли 16по
					if (this.mBitdepth == 12) this.mBitdepth = 16;
					// A 12-bit depth is recorded as 16 here and stays 16 in mBitdepth and the
					// Bitdepth property.
					this.WriteTifTag(258, Tiff.IFD_SHORT, 1, (uint)this.mBitdepth); //nBits
					this.WriteTifTag(259, Tiff.IFD_SHORT, 1, 1);	//no compression
					this.WriteTifTag(262, Tiff.IFD_SHORT, 1, 1);	//BlackIs0
							
					// The offsets are advanced in the order the Write* calls emit the data:
					// description, make, model, two rationals, software, date, host. Reordering
					// either side points tags at the wrong bytes.
					this.WriteTifTag(270, Tiff.IFD_ASCII, (uint)this.mImageDescription.Length, offset); //image description
					offset += (uint)this.mImageDescription.Length;
					
					//Scanner Make           ASCII 
					this.WriteTifTag(271, Tiff.IFD_ASCII, (uint)this.mMake.Length, offset);
					offset += (uint)this.mMake.Length;

					//Scanner Model          ASCII 
					this.WriteTifTag(272, Tiff.IFD_ASCII, (uint)this.Model.Length, offset);
					offset += (uint)this.Model.Length;
					
					this.WriteTifTag(273, Tiff.IFD_LONG, 1, (uint)mStripOffset);
					this.WriteTifTag(274, Tiff.IFD_SHORT, 1, 1);	//nLeft Top

					this.WriteTifTag(277, Tiff.IFD_SHORT, 1, 1);	//PerPixel
					// Rows per strip equals the full length, so the image is one strip.
					this.WriteTifTag(278, Tiff.IFD_LONG, 1, (uint)this.mLength);//nRowPerStrip
					//记录写入的文件位置
					this.mRowPerStripOffset = (int)fs.Length - 4;

					this.WriteTifTag(279, Tiff.IFD_LONG, 1, (uint)(this.mBitcount * this.mWidth *  this.mLength)); //nTotalBytes
					//记录写入的文件位置
					this.mStripByteCount = (int)fs.Length - 4;
					// These write the scan's minimum and maximum sample values (TIFF tags 280 and
					// 281).
					this.WriteTifTag(280, Tiff.IFD_SHORT, 1, (uint)this.mMinValue);
					this.WriteTifTag(281, Tiff.IFD_SHORT, 1, (uint)this.mMaxValue);
					
					// Rational记录浮点数据
					this.WriteTifTag(282, Tiff.IFD_RATIONAL, 1, offset); // XResolution tag value = DPI = Dots Per Inch
					// A rational is two uints, numerator then denominator, 8 bytes.
					offset += 8; //Skip to 'y'
					this.WriteTifTag(283, Tiff.IFD_RATIONAL, 1, offset); // YResolution tag value = DPI
					offset += 8; //Rational have 8 bytes length
					
					this.WriteTifTag(284, Tiff.IFD_SHORT, 1, 1); // interleaved
					this.WriteTifTag(296, Tiff.IFD_SHORT, 1, 2); // dots per inch

					//Software						ASCII
					this.WriteTifTag(305, Tiff.IFD_ASCII, (uint)this.mSoftware.Length, offset);
					offset += (uint)this.mSoftware.Length;
					//DateTime						ASCII
					this.WriteTifTag(306, Tiff.IFD_ASCII, (uint)this.mDateTime.Length, offset); 
					offset += (uint)this.mDateTime.Length;
					//Host Computer					ASCII
					this.WriteTifTag(316, Tiff.IFD_ASCII, (uint)this.mHostComputer.Length, offset);
					offset += (uint)this.mHostComputer.Length;

					// Write next offset
					uint nextOffset = 0;	
					// A next-directory offset of 0 ends the chain: one image per file.
					try
					{
						imageWriter.Write(nextOffset);
					}
					catch(Exception e)
					{
						this.CloseImage();
						return false;
					}
					//write the additional long type member 
					if (this.WriteImageDescription()
						&& this.WriteMake()
						&& this.WriteModel()
						&& this.WriteResolution()
						&& this.WriteSoftware()
						&& this.WriteDateTime()
						&& this.WriteHostComputer())
						return true;
					// Reached when any writer fails; && stops at the first false.
					this.CloseImage();
					return false;
				}
				else
				{
					this.CloseImage();
					return false;
				}
			}
			catch(Exception e)
			{
				Console.Error.WriteLine("DigitizerEngine::Tiff::Create: {0}",	e.Message);
				this .CloseImage();
				return false;
			}		
		}
		
		/// <summary>
		/// Scan must already hold the planned geometry and description when this is called.
		/// </summary>
		public bool Create(string software, string file)
		{
			Scan scan = Scan.Instance;
			this.mSoftware = software;
			this.mWidth = scan.mWidth;
			this.mLength = scan.mLength;
			this.mResolution = scan.mResolution;
			this.mBitdepth = scan.Bitdepth;
            this.mBitcount = scan.mBitcount;
            this.mMinValue = scan.mMinValue;
            this.mMaxValue = scan.mMaxValue;
			this.mImageDescription = scan.mImageDescription;

			return this.Create(file);
		}
		#endregion
		#region Readin a tif file and write a whole tif file
		public bool Read(string file)
		{
			uint		offset;
			FileStream	fs;

			try
			{
				fs = new FileStream(	file, 
										FileMode.Open,
										FileAccess.Read);
				this.fs = fs;

				if (fs.CanRead)
				{
					this.imageReader = new BinaryReader(fs);

					if (!this.ReadTifHeader())
					{
						this.CloseImage();
						return false;
					}
					
					// mNextOffset, read by the header, is the first directory's position.
					if (fs != null) fs.Seek(this.mNextOffset, SeekOrigin.Begin);
					short nDirEnties = this.imageReader.ReadInt16();
					offset = (uint)this.mNextOffset + sizeof(ushort);
					
					for (int i = 0; i < nDirEnties; ++i)
					{
						this.ReadTifTag(offset);
						offset += 12; // size of one directory entry
					}

					// The subtraction form avoids int overflow from adding offset and count. A
					// 1000-byte file with strip offset 900 allows at most 100 bytes.
					if (this.mStripOffset < 0 || this.mStripByteCount < 0
						|| this.mStripOffset > fs.Length
						|| this.mStripByteCount > fs.Length - this.mStripOffset)
					{
						Console.Error.WriteLine(	"DigitizerEngine::Tiff::Read: {0}",
													"Strip offset or byte count exceeds the file length"	);
						this.CloseImage();
						return false;
					}

					fs.Seek(this.mStripOffset, SeekOrigin.Begin);
					int readCount;
					readCount = this.mStripByteCount;
					byte []readByte = new byte[readCount];    
					this.mReadByte = readByte;
					this.imageReader.Read(readByte,0,readCount);
					// The file is closed once the strip is loaded; the properties keep the parsed
					// values.
					this.CloseImage();
					
					Console.WriteLine("width\t\t= {0}", this.mWidth);
					Console.WriteLine("length\t\t= {0}", this.mLength);
					Console.WriteLine("bitdepth\t= {0}", this.mBitdepth);
					Console.WriteLine("resolution\t= {0}", this.mResolution);
				}
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::Read: {0}",
											e.Message	);
				this.CloseImage();
				return false;
			}
			return true;
		}

		/// <summary>
		/// The char[] overload writes each char through the ASCII encoding with no length prefix,
		/// so the byte count matches the tag count; Write(string) would add a prefix.
		/// </summary>
		public bool WriteImageDescription()
		{
			try
			{
				imageWriter.Write(this.mImageDescription.ToCharArray());
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteModel: {0}",
											e.Message	);
				return false;
			}
			return true;
		}

		public bool WriteMake()
		{
			try
			{
				imageWriter.Write(this.mMake.ToCharArray());
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteModel: {0}",
											e.Message	);
				return false;
			}
			return true;
		}

		public bool WriteModel()
		{
			try
			{
				imageWriter.Write(this.Model.ToCharArray());
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteModel: {0}",
											e.Message	);
				return false;
			}
			return true;
		}
		
		public bool WriteSoftware()
		{
			try
			{
				imageWriter.Write(this.mSoftware.ToCharArray());
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteSoftware: {0}",
											e.Message	);
				return false;
			}
			return true;
		}

		public bool WriteDateTime()
		{
			try
			{
				imageWriter.Write(this.mDateTime.ToCharArray());
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteDateTime: {0}",
											e.Message	);
				return false;
			}
			return true;
		}

		public bool WriteHostComputer()
		{
			try
			{
				imageWriter.Write(this.mHostComputer.ToCharArray());
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteHostComputer: {0}",
											e.Message	);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Appends readCount bytes of Scan.readByte from startIndex at the current end of the file.
		/// Consecutive events, for example 0/4000 then 4000/4000, lay the strip down in order.
		/// </summary>
		public bool WriteImageBuffer(int readCount, int startIndex)
		{
			
			Console.WriteLine("Write buffer length = {0}", readCount);

			Scan scan = Scan.Instance;
			try
			{
				imageWriter.Write(scan.readByte, startIndex, readCount);
			}
			catch(Exception e)
			{
				
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteImageBuffer: {0}",
											e.Message	);
				return false;
			}
			return true;
		}

		/// <summary>
		/// X and Y resolution are the same rational, resolution/1, so 300 is written as 300/1 dots
		/// per inch.
		/// </summary>
		public bool WriteResolution()
		{
			uint		resolution;

			try
			{
				resolution = (uint)this.mResolution;
				uint byInch = 1;
				imageWriter.Write(resolution);
				imageWriter.Write(byInch);
				imageWriter.Write(resolution);
				imageWriter.Write(byInch);	
					
			}
			catch(Exception e)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::WriteResolution: {0}",
											e.Message	);
				return false;
			}
			return true;
		}
		#endregion
		/// <summary>
		/// The fields are nulled, so a second call does nothing.
		/// </summary>
		private void CloseImage()
		{
			FileStream stream;
			stream = this.fs;
			if (null != stream)
			{
				stream.Close();
				this.fs = null;
			}

			BinaryWriter writer;
			writer = this.imageWriter;
			if (null != writer)
			{
				writer.Close();
				this.imageWriter = null;
			}
		}

		/// <summary>
		/// Unsubscribing first keeps a later scan from reaching this instance. It must come after
		/// the last buffer event, because the seeks move off the end of the file. Planned 3000 rows
		/// with 2500 scanned at width 2000 and 2 bytes gives 10,000,000.
		/// </summary>
		private void UpdateScanDone(object sender, ScanBufferEventArgs e)
		{
			Scan scan = Scan.Instance;
			scan.UpdateScanBuffer -= new Scan.ScanEventHandler(UpdateScanBuffer);
			scan.UpdateScanDone -= new Scan.ScanEventHandler(UpdateScanDone);
			try
			{
				this.mLength = e.mLength;
				//得到实际的长度后，修改文件中的对应位置
				this.fs.Seek(this.mLengthOffset, SeekOrigin.Begin);
				this.imageWriter.Write(this.mLength);
				this.fs.Seek(this.mRowPerStripOffset, SeekOrigin.Begin);
				this.imageWriter.Write(this.mLength);
				this.fs.Seek(this.mStripByteCount, SeekOrigin.Begin);
				this.imageWriter.Write((uint)(this.mBitcount * this.mWidth *  this.mLength));
			}
			catch(Exception ex)
			{
				Console.Error.WriteLine(	"DigitizerEngine::Tiff::UpdateScanDone: {0}",
											ex.Message	);
			}
			this.CloseImage();
		}
		
		/// <summary>
		/// Each buffer event is written straight to the file.
		/// </summary>
		private void UpdateScanBuffer(object sender, ScanBufferEventArgs e)
		{
			this.WriteImageBuffer((int)e.mReadCount, e.mStartIndex);
		}

		#region Property
		public  int Width
		{
			get
			{
				return mWidth;
			}
		}
		public  int Length
		{
			get
			{
				return mLength;
			}
		}
		public  int Resolution
		{
			get
			{
				return mResolution;
			}
		}
		public  int Bitdepth
		{
			get
			{
				return mBitdepth;
			}
		}
		public  int Bitcount
		{
			get
			{
				return mBitcount;
			}
		}
		
		public int MinValue
		{
			get
			{
				return this.mMinValue;
			}
		}

		public  int MaxValue
		{
			get
			{
				return this.mMaxValue;
			}
		}

		public byte[] ReadByte
		{
			get
			{
				return this.mReadByte;
			}
		}
		#endregion
	}
}

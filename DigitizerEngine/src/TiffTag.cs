using System;
using System.IO;

namespace DigitizerEngine
{
	public partial class Tiff
	{
		/// <summary>
		/// Little-endian "II", version 42, and the directory right after this 8-byte header.
		/// </summary>
		private bool WriteTifHeader()
		{
			TiffHdr hdr;
			hdr.Id_ = 0x4949;
			hdr.Version_ = 42;
			hdr.IfdOffset_ = 8;
			return hdr.Write(this.imageWriter);
		}

		/// <summary>
		/// One 12-byte directory entry whose last 4 bytes hold the value, or the offset of the
		/// value for ASCII and RATIONAL tags, so fs.Length - 4 right after it is the value field.
		/// </summary>
		private bool WriteTifTag(ushort id, ushort type, uint count, uint value)
		{
			TiffTag tag;
			tag.id = id;
			tag.type = type;
			tag.count = count;
			tag.offset = value;
			return tag.Write(this.imageWriter);
		}

		private bool ReadTifHeader()
		{
			TiffHdr hdr = new TiffHdr();
			if (!hdr.Read(this.imageReader) || hdr.Id_ != 0x4949 || hdr.Version_ != 42)
			{
				Console.Error.WriteLine("DigitizerEngine::Tiff::ReadTifHeader: {0}", "Not a little-endian TIFF file");
				return false;
			}
			this.mNextOffset = (int)hdr.IfdOffset_;
			return true;
		}

		/// <summary>
		/// Reads the directory entry at offset and keeps the values Read needs. A SHORT value sits
		/// in the low 2 bytes of the value field; the resolution is the numerator of its rational.
		/// </summary>
		private bool ReadTifTag(uint offset)
		{
			TiffTag tag = new TiffTag();
			this.fs.Seek(offset, SeekOrigin.Begin);
			if (!tag.Read(this.imageReader))
				return false;
			int value = (int)(tag.type == Tiff.IFD_SHORT ? tag.offset & 0xffff : tag.offset);
			switch (tag.id)
			{
				case 256:
					this.mWidth = value;
					break;
				case 257:
					this.mLength = value;
					break;
				case 258:
					this.mBitdepth = value;
					this.mBitcount = (value != 8) ? 2 : 1;
					break;
				case 273:
					this.mStripOffset = value;
					break;
				case 279:
					this.mStripByteCount = value;
					break;
				case 280:
					this.mMinValue = value;
					break;
				case 281:
					this.mMaxValue = value;
					break;
				case 282:
					this.fs.Seek(tag.offset, SeekOrigin.Begin);
					this.mResolution = (int)this.imageReader.ReadUInt32();
					break;
			}
			return true;
		}
	}
}

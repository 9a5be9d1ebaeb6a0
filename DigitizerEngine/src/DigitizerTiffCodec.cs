/*
 * Reads and writes the fixed-size parts of a TIFF file through BinaryReader and BinaryWriter.
 * These are the 8-byte header (byte-order id, version, first IFD offset) and the 12-byte directory
 * entry (tag, type, count, value or offset). Each method reports success as a bool and turns any
 * stream exception into false.
 */
namespace DigitizerEngine
{
    using System;
    using System.IO;

    internal struct TiffHdr
    {
        public ushort Id_;
        public ushort Version_;
        public uint IfdOffset_;
        /// <summary>
        /// BinaryWriter always writes little-endian, so the output is valid TIFF only when Id_
        /// holds the little-endian byte-order mark.
        /// </summary>
        public bool Write(BinaryWriter bw)
        {
            try
            {
                bw.Write(this.Id_);
                bw.Write(this.Version_);
                bw.Write(this.IfdOffset_);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool Read(BinaryReader br)
        {
            try
            {
                // Signed reads are cast back to unsigned without a range check, keeping the bit
                // pattern. A short stream throws partway through, leaving the earlier fields
                // updated before false is returned.
                this.Id_ = (ushort)br.ReadInt16();
                this.Version_ = (ushort)br.ReadInt16();
                this.IfdOffset_ = (uint)br.ReadInt32();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }

    public struct TiffTag
    {
        public ushort id;
        public ushort type;
        public uint count;
        public uint offset;
        public bool Write(BinaryWriter bw)
        {
            try
            {
                bw.Write(this.id);
                bw.Write(this.type);
                bw.Write(this.count);
                bw.Write(this.offset);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool Read(BinaryReader br)
        {
            try
            {
                this.id = (ushort)br.ReadInt16();
                this.type = (ushort)br.ReadInt16();
                this.count = (uint)br.ReadInt32();
                this.offset = (uint)br.ReadInt32();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}

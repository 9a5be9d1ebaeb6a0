/*
 * Turns digitizer status codes into readable text and configures one shared scan session.
 * DigitizerErrorCode looks condition codes up in a fixed table whose entries pack four bytes, and
 * builds error messages from the current ErrorCode. Scan is reached through Scan.Instance. It
 * checks the requested size, resolution, bit depth and lookup table against the capability and
 * info singletons, converts inches to pixels, and sends the geometry and output options to
 * DigScan. Failures come back as short codes, and some checks also move EngineState into its error
 * state; progress and completion reach listeners through events carrying ScanBufferEventArgs.
 */
namespace DigitizerEngine
{
    using System;

    public partial class DigitizerErrorCode
    {
        /// <summary>
        /// Each code packs four bytes from high to low, in the same order GetConditionString(key,
        /// asc, ascq, intern) builds them. The shorter overloads mask off the high bytes, so a
        /// lookup returns the first entry in this order whose remaining bytes match.
        /// </summary>
        private static ScanErr[] ScannerErrors = new ScanErr[] {
            new ScanErr(0x1370000, "Width has been rounded"), new ScanErr(0x12a0000, "Fractional speed has changed"), new ScanErr(0x2040100, "System is warming up"), new ScanErr(0x2040200, "Illegal scan parameter"), new ScanErr(0x204ff00, "Digitizer is busy"), new ScanErr(0x3610000, "Buffer overflow - scan corrupted"), new ScanErr(0x4150100, "Digitizer stalled while scanning"), new ScanErr(0x43e0000, "Digitizer program corrupted - download new code"), new ScanErr(0x4400300, "Internal values have been reset"), new ScanErr(0x4400400, "Error normalizing digitizer"), new ScanErr(0x4400401, "Error in dark normalization"), new ScanErr(0x4440001, "Internal error - no E buffers"), new ScanErr(0x50c0000, "Could not write FLASH"), new ScanErr(0x5240000, "Error in SCSI Command"), new ScanErr(0x5240001, "Error in SCSI Command Length"), new ScanErr(0x5240002, "Illegal Send Command"), new ScanErr(0x5240003, "Error in Send Command length"), new ScanErr(0x5240004, "Illegal Diagnostic Command"),
            new ScanErr(0x5240005, "Error in Diagnostic Command length"), new ScanErr(0x5240006, "Requested Diagnostic information not available (not started)"), new ScanErr(0x5250000, "No device at this logical unit"), new ScanErr(0x5260200, "Illegal parameter"), new ScanErr(0x5260201, "Illegal X resolution"), new ScanErr(0x5260202, "Illegal Y resolution"), new ScanErr(0x5260203, "Illegal X offset"), new ScanErr(0x5260204, "Illegal Width"), new ScanErr(0x5260205, "Illegal grayscale brightness value"), new ScanErr(0x5260206, "Illegal composition"), new ScanErr(0x5260207, "Illegal bits per pixel"), new ScanErr(0x5260208, "Illegal image format"), new ScanErr(0x5260209, "Illegal compression type"), new ScanErr(0x526020a, "Illegal area adaptive brightness"), 
            new ScanErr(0x526020b, "Illegal area adaptive contrast"), new ScanErr(0x526020c, "Illegal document type"), new ScanErr(0x526020d, "Illegal enhance mode"), new ScanErr(0x526020e, "Illegal scan mode"), new ScanErr(0x526020f, "Illegal gamma, direction, or threshold mode"), new ScanErr(0x5260210, "Illegal test options"), new ScanErr(0x5260211, "Illegal fractional speed value"), new ScanErr(0x5260212, "Illegal bit order"), new ScanErr(0x5260213, "Scale is not consistent with DPI"), new ScanErr(0x5260214, "Illegal ID on scan"), new ScanErr(0x5260215, "Compression is not consistent with bits per pixel"), new ScanErr(0x5260216, "Compression not supported"), new ScanErr(0x5260280, "Illegal send parameter"), new ScanErr(0x5260281, "Illegal send 2nd parameter"), 
            new ScanErr(0x5260282, "Illegal send 3rd parameter"), new ScanErr(0x5260283, "Illegal send 4th parameter"), new ScanErr(0x5260284, "Illegal send 5th parameter"), new ScanErr(0x5260285, "Illegal send 6yh parameter"), new ScanErr(0x5260286, "Illegal send 7th parameter"), new ScanErr(0x5260288, "Illegal send 9th parameter"), new ScanErr(0x5260294, "Illegal diagnostic 1st parameter"), new ScanErr(0x5260295, "Illegal diagnostic 2nd parameter"), new ScanErr(0x5260296, "Illegal diagnostic 3rd parameter"), new ScanErr(0x5260298, "Illegal diagnostic 5th parameter"), new ScanErr(0x526029a, "Illegal diagnostic 7th parameter"), new ScanErr(0x526029c, "Illegal diagnostic 9th parameter"), new ScanErr(0x526029e, "Illegal diagnostic 11th parameter"), 
            new ScanErr(0x52c0000, "Previous scan is still in progress"), new ScanErr(0x52c0001, "Object position not allowed while scanning"), new ScanErr(0x52c0002, "Previous object position is still in progress"), new ScanErr(0x52c0003, "Color LUT has not been completely downloaded"), new ScanErr(0x63a0000, "No paper present"), new ScanErr(0x63a0100, "Time out"), new ScanErr(0x63b0900, "End of medium reached"), new ScanErr(0x63b0d00, "Feed film manual mode"), new ScanErr(0x6530000, "No histogram data available"), new ScanErr(0x65a0000, "Scan aborted"), new ScanErr(0x6290000, "Digitizer has been reset"), new ScanErr(0x9110a00, "Internal error - condition false"), new ScanErr(0xe1d0000, "Error writing FLASH"), new ScanErr(0xe1d0001, "Error verifying FLASH"), new ScanErr(0xe1d0002, "Password is incorrect") };
        /// <summary>
        /// Scan stores DigScan.initScanner results here before calling ErrorMsg(string), which
        /// reads the code from this field.
        /// </summary>
        public short ErrorCode;

        /// <summary>
        /// Stores the code, then for any value other than 0 or 6 builds a two-line message. The
        /// first line comes from GetGartedorErrorCode called under that code, the second from the
        /// same call under -1. For 0 and 6 nothing is rebuilt, so the text left by an earlier call,
        /// or null, is returned. Unlike the title overload, the default case leaves ErrorCode at
        /// -1.
        /// </summary>
        public string ErrorMsg(short errorCode)
        {
            this.ErrorCode = errorCode;
            switch (errorCode)
            {
                case 0:
                    break;

                case 6:
                    break;

                default: {
                        string message = this.GetGartedorErrorCode();
                        this.ErrorCode = -1;
                        string sense = this.GetGartedorErrorCode();
                        this.s_errorMsg = string.Format("{0}\n{1}", message, sense);
                        break;
                    }
            }
            return this.s_errorMsg;
        }

        public string ErrorMsg(string title)
        {
            // Works on the code already held in ErrorCode rather than taking one, and puts the
            // title first of three lines.
            switch (this.ErrorCode)
            {
                case 0:
                    break;

                case 6:
                    break;

                // The sense condition is read under -1, then ErrorCode gets its own code back.
                default: {
                        short code = this.ErrorCode;
                        string message = this.GetGartedorErrorCode();
                        this.ErrorCode = -1;
                        string sense = this.GetGartedorErrorCode();
                        this.ErrorCode = code;
                        this.s_errorMsg = string.Format("{0}\n{1}\n{2}", title, message, sense);
                        break;
                    }
            }
            return this.s_errorMsg;
        }

        /// <summary>
        /// Matches only the middle two bytes of each entry: the argument is shifted up one byte and
        /// compared with code &amp; 0xffff00. For 0x2602 the search key is 0x260200, which first
        /// meets 0x5260200 and gives "2602: Illegal parameter", even though 0x5260201 and later
        /// entries also match. The loop leaves i equal to the table length only when no break
        /// happened, and that selects the unknown text.
        /// </summary>
        public string GetConditionString(int ascascq)
        {
            int i;
            string text = null;
            string condition = string.Format("{0:X}", ascascq);
            // Argument bits above the low 16 end up outside the mask after the shift, so such
            // inputs never match.
            uint code = (uint)(ascascq << 8);
            for (i = 0; i < ScannerErrors.Length; i++)
            {
                if (code == (ScannerErrors[i].code & 0xffff00))
                {
                    text = string.Format("{0}: {1}", condition, ScannerErrors[i].Message);
                    break;
                }
            }
            if (i == ScannerErrors.Length)
            {
                text = string.Format("Unknown Condition: {0}", condition);
            }
            return text;
        }

        /// <summary>
        /// Packs asc, ascq and intern into three bytes and compares them with the low 24 bits of
        /// each entry, ignoring the key byte. For asc 0x26, ascq 0x02 and intern 0x04 the value is
        /// 0x260204, which matches the illegal width entry.
        /// </summary>
        public string GetConditionString(int asc, int ascq, int intern)
        {
            string text = null;
            int i;
            string condition = string.Format("S:{0:X}   Q:{1:X}   I:{2:X}", asc, ascq, intern);
            // Each part is expected below 0x100; a larger value spills into the neighbouring byte,
            // so the lookup finds a different entry or none.
            uint code = (uint)((((asc * 0x100) + ascq) * 0x100) + intern);
            for (i = 0; i < ScannerErrors.Length; i++)
            {
                if (code == (ScannerErrors[i].code & 0xffffff))
                {
                    text = string.Format("{0}: {1}", condition, ScannerErrors[i].Message);
                    break;
                }
            }
            if (i == ScannerErrors.Length)
            {
                text = string.Format("Unknown Condition: {0}", condition);
            }
            return text;
        }

        /// <summary>
        /// Compares the full four-byte value, so the key byte must match too. Key 5 with the
        /// example above gives 0x5260204 and a match, while key 6 finds nothing.
        /// </summary>
        public string GetConditionString(int key, int asc, int ascq, int intern)
        {
            int i;
            string text = null;
            string condition = string.Format("K:{0:X}   S:{1:X}   Q:{2:X}   I:{3:X}", key, asc, ascq, intern);
            uint code = (uint)((((((key * 0x100) + asc) * 0x100) + ascq) * 0x100) + intern);
            for (i = 0; i < ScannerErrors.Length; i++)
            {
                if (code == ScannerErrors[i].code)
                {
                    text = string.Format("{0}: {1}", condition, ScannerErrors[i].Message);
                    break;
                }
            }
            if (i == ScannerErrors.Length)
            {
                text = string.Format("Unknown Condition: {0}", condition);
            }
            return text;
        }
        private string ErrorString;
        /// <summary>
        /// Last message built by ErrorMsg; codes 0 and 6 return it unchanged.
        /// </summary>
        public string s_errorMsg;
        public string s_title;

        /// <summary>
        /// Pairs a packed four-byte condition code with its display text.
        /// </summary>
        private struct ScanErr
        {
            public uint code;
            public string Message;

            public ScanErr(uint code, string message)
            {
                this.code = code;
                this.Message = message;
            }
        }
    }

    /// <summary>
    /// Carries one of two payloads. The done event gets a completed length; a progress report gets
    /// a snapshot with the lookup table in use, image size, byte counts and buffer start index.
    /// </summary>
    public class ScanBufferEventArgs : EventArgs
    {
        public LUTTABLE mLuttable;
        public uint mImgSize = 0;
        public uint mByteRev = 0;
        public uint mReadCount = 0;
        public int mStartIndex;
        public int mLength;

        public ScanBufferEventArgs(int length)
        {
            this.mLength = length;
        }
        /// <summary>
        /// Progress form: mLength is always 0 here, while the other constructor leaves the progress
        /// fields at their defaults.
        /// </summary>
        public ScanBufferEventArgs(LUTTABLE luttable, uint imgSize, uint byteRev, uint readCount, int startIndex)
        {
            this.mLength = 0;
            this.mLuttable = luttable;
            this.mImgSize = imgSize;
            this.mByteRev = byteRev;
            this.mReadCount = readCount;
            this.mStartIndex = startIndex;
        }
    }

    /// <summary>
    /// One shared scan session: the constructor is private, Instance is created once, and the
    /// error, function, capability, state and info helpers are static, so every caller changes the
    /// same geometry and option fields.
    /// </summary>
    public sealed class Scan
    {
        public static Scan Instance = new Scan();
        private static int mBlockSize = 0x10000;
        private TRANSFER mXfer;
        private SCANSIZE mScanSize;
        public LUTTABLE mLuttable;
        /// <summary>
        /// Width, length and the offsets are in pixels, converted from inches by multiplying by the
        /// resolution in dots per inch.
        /// </summary>
        public int mWidth = 0;
        public int mLength = 0;
        public int mResolution = 0;
        public int Bitdepth;
        public int mBitcount;
        private int mXoffset = 0;
        private int mYoffset = 0;
        public int mMinValue = 0;
        public int mMaxValue = 0;
        private int mScanmode = 0;
        private double mItime = 0.0;
        /// <summary>
        /// Each Set...Param call appends a fragment. Nothing here resets it, so the text builds up
        /// across calls.
        /// </summary>
        public string mImageDescription = null;
        public IntPtr Scan0;
        public byte[] readByte = null;
        private static DigitizerErrorCode cmdError = new DigitizerErrorCode();
        private static Function objFunct = new Function();
        private static Capability objCap = Capability.Instance;
        private static EngineState objState = EngineState.Instance;
        private static Info objInfo = Info.Instance;

        public event ScanEventHandler UpdateScanBuffer;

        public event ScanEventHandler UpdatePreviewBuffer;

        public event ScanEventHandler UpdateScanDone;

        /// <summary>
        /// Reorders its arguments into the constructor's order (imgSize, byteRev, readCount,
        /// startIndex) and attaches the current mLuttable. The handler is copied to a local first,
        /// so a listener removed between the null check and the call cannot cause a null
        /// invocation.
        /// </summary>
        public void ReportProgress(object sender, uint imgSize, uint readCount, uint byteRev, int startIndex)
        {
            ScanBufferEventArgs e = new ScanBufferEventArgs(this.mLuttable, imgSize, byteRev, readCount, startIndex);
            ScanEventHandler handler = this.UpdateScanBuffer;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        public void ScanDone(object sender, int length)
        {
            ScanBufferEventArgs e = new ScanBufferEventArgs(length);
            ScanEventHandler handler = this.UpdateScanDone;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        private Scan()
        {
        }

        /// <summary>
        /// Loads film first, then checks and sends the resolution and initialises the scanner
        /// before running the 8D diagnostic. The length is fixed at 20 inches, e.g. 6000 rows at
        /// 300 dpi, with both offsets 0 and scan mode 1. Any nonzero step result is returned as is.
        /// </summary>
        public short SetAutoSizeParam(int resolution)
        {
            this.mScanSize = SCANSIZE.AutoSize;
            short result = objFunct.ExeLoadFilm();
            if (result != 0)
            {
                return result;
            }
            result = this.CheckScanResolution(resolution);
            if (result != 0)
            {
                return result;
            }
            if ((result = DigScan.setResolution((ushort)resolution)) != 0)
                return result;
            // Stores the init result in the shared error object so that ErrorMsg("initScanner")
            // builds its text from this code.
            if ((cmdError.ErrorCode = DigScan.initScanner()) != 0)
            {
                objState.SetNewState(this, ENGINE_STATE.error, cmdError.ErrorMsg("initScanner"));
                return cmdError.ErrorCode;
            }
            // Proceeds only when the 8D diagnostic returns 6; any other value, including 0, is
            // returned to the caller.
            result = objFunct.ExeDiag("8D");
            if (result != 6)
            {
                return result;
            }
            // Keeps the text before the first space of the reply, e.g. "2048 ..." gives "2048". A
            // reply without a space makes IndexOf return -1, and Remove then throws.
            string width = objFunct.recString.Remove(objFunct.recString.IndexOf(' '), objFunct.recString.Length - objFunct.recString.IndexOf(" "));
            // Unlike the other modes, this width is not rounded to a multiple of four.
            this.mWidth = (int)Convert.ToUInt32(width);
            this.mLength = resolution * 20;
            this.mResolution = resolution;
            this.mXoffset = 0;
            this.mYoffset = 0;
            this.mScanmode = 1;
            this.mImageDescription = this.mImageDescription + "Auto size, ";
            return this.SendScanParameter();
        }

        /// <summary>
        /// Width comes from the digitizer's 8D reply; length and yOffset are inches scaled by the
        /// resolution. Only length minus yOffset is checked against the 20 inch limit. No film load
        /// is done here, unlike in the auto size and auto length modes.
        /// </summary>
        public short SetAutoWidthParam(int resolution, double length, double yOffset)
        {
            this.mScanSize = SCANSIZE.AutoWidth;
            short result = this.CheckScanResolution(resolution);
            if (result != 0)
            {
                return result;
            }
            result = this.CheckScanLength(length - yOffset);
            if (result != 0)
            {
                return result;
            }
            result = DigScan.setResolution((ushort)resolution);
            if (result != 0)
            {
                return result;
            }
            if ((cmdError.ErrorCode = DigScan.initScanner()) != 0)
            {
                objState.SetNewState(this, ENGINE_STATE.error, cmdError.ErrorMsg("initScanner"));
                return cmdError.ErrorCode;
            }
            result = objFunct.ExeDiag("8D");
            if (result != 6)
            {
                return result;
            }
            string width = objFunct.recString.Remove(objFunct.recString.IndexOf(' '), objFunct.recString.Length - objFunct.recString.IndexOf(" "));
            // Division binds tighter than the shift, so this clears the low two bits: 2050 becomes
            // 512 << 2 = 2048.
            this.mWidth = ((int)Convert.ToUInt32(width)) / 4 << 2;
            float dpi = resolution;
            this.mLength = (int)(((float)length) * dpi);
            this.mResolution = resolution;
            this.mXoffset = 0;
            this.mYoffset = (int)(((float)yOffset) * dpi);
            this.mScanmode = 0;
            this.mImageDescription = this.mImageDescription + "Auto width, ";
            return this.SendScanParameter();
        }

        /// <summary>
        /// Width and xOffset are in inches. The length is fixed at 18 times the resolution with
        /// scan mode 1, and only width minus xOffset is checked against RealFullWidth.
        /// </summary>
        public short SetAutoLengthParam(int resolution, double width, double xOffset)
        {
            this.mScanSize = SCANSIZE.AutoLength;
            short result = objFunct.ExeLoadFilm();
            if (result != 0)
            {
                return result;
            }
            result = this.CheckScanResolution(resolution);
            if (result != 0)
            {
                return result;
            }
            result = this.CheckScanWidth(width - xOffset);
            if (result != 0)
            {
                return result;
            }
            float dpi = resolution;
            // E.g. 8.5 in at 300 dpi gives 2550 pixels, rounded down to 2548. The cast to int
            // truncates, so fractional pixels are dropped.
            this.mWidth = ((int)(((float)width) * dpi)) / 4 << 2;
            this.mLength = resolution * 18;
            this.mResolution = resolution;
            this.mXoffset = (int)(((float)xOffset) * dpi);
            this.mYoffset = 0;
            this.mScanmode = 1;
            this.mImageDescription = this.mImageDescription + "Auto length, ";
            return this.SendScanParameter();
        }

        /// <summary>
        /// All four sizes are inches from the caller. Validation checks the net extent after
        /// subtracting each offset, so a width equal to RealFullWidth plus a positive xOffset still
        /// passes. Scan mode is 0, as for auto width.
        /// </summary>
        public short SetManualSizeParam(int resolution, double width, double length, double xOffset, double yOffset)
        {
            this.mScanSize = SCANSIZE.ManualSize;
            short result = this.CheckScanResolution(resolution);
            if (result != 0)
            {
                return result;
            }
            result = this.CheckScanWidth(width - xOffset);
            if (result != 0)
            {
                return result;
            }
            result = this.CheckScanLength(length - yOffset);
            if (result != 0)
            {
                return result;
            }
            float dpi = resolution;
            this.mWidth = ((int)(((float)width) * dpi)) / 4 << 2;
            this.mLength = (int)(((float)length) * dpi);
            this.mResolution = resolution;
            this.mXoffset = (int)(((float)xOffset) * dpi);
            this.mYoffset = (int)(((float)yOffset) * dpi);
            this.mScanmode = 0;
            this.mImageDescription = this.mImageDescription + "Manual size, ";
            return this.SendScanParameter();
        }

        /// <summary>
        /// Accepts a resolution only if it equals an entry of the capability's Yresolution list
        /// after Convert.ToInt16. A failure logs to standard error and returns 9 without changing
        /// the engine state.
        /// </summary>
        private short CheckScanResolution(int resolution)
        {
            foreach (object value in objCap.Yresolution.ToArray())
            {
                if (resolution == Convert.ToInt16(value))
                {
                    return 0;
                }
            }
            Console.Error.WriteLine(string.Format("Scan resolution {0} is not in the scan resolution list", resolution));
            return 9;
        }

        /// <summary>
        /// Values equal to RealFullWidth pass, and zero or negative extents are not rejected.
        /// </summary>
        private short CheckScanWidth(double width_xOffset)
        {
            if (width_xOffset > objCap.RealFullWidth)
            {
                Console.Error.WriteLine(string.Format("{0}: Width is too large", this.ToString()));
                Console.Error.WriteLine(string.Format("Input scan width is {0}inch. Maximum width allow is {1}inch", width_xOffset, objCap.RealFullWidth));
                return 9;
            }
            return 0;
        }

        /// <summary>
        /// The 20 inch limit is fixed here rather than read from the capability object, and it
        /// matches the 20 times resolution length used by SetAutoSizeParam.
        /// </summary>
        private short CheckScanLength(double length_yOffset)
        {
            if (length_yOffset > 20.0)
            {
                Console.Error.WriteLine(string.Format("{0}: Length is too large", this.ToString()));
                Console.Error.WriteLine(string.Format("Input scan length is {0}inch. Maximum length allow is {1}inch", length_yOffset, 20));
                return 9;
            }
            return 0;
        }

        /// <summary>
        /// Validates bit depth and table, each of which sets the error state on failure, then
        /// stores them and scales the exposure by ten into mItime before sending. A zero iTime
        /// gives mItime 0, which SendScanOptionParameter replaces with the current exposure.
        /// </summary>
        public short SetScanOptionParam(int bitdepth, LUTTABLE luttable, double iTime)
        {
            short result = this.CheckScanBitdept(bitdepth);
            if (result != 0)
            {
                return result;
            }
            result = this.CheckLutTable(luttable);
            if (result != 0)
            {
                return result;
            }
            this.Bitdepth = bitdepth;
            this.mLuttable = luttable;
            // 1 for 8-bit and 2 for any other accepted depth.
            this.mBitcount = (bitdepth != 8) ? 2 : 1;
            this.mItime = 10.0 * iTime;
            this.mMinValue = 0;
            // A depth other than 8, 12 or 16 that passes the capability check leaves mMaxValue at
            // its previous value.
            if (bitdepth == 8)
            {
                this.mMaxValue = 0xff;
            }
            else if (bitdepth == 12)
            {
                this.mMaxValue = 0xfff;
            }
            else if (bitdepth == 16)
            {
                this.mMaxValue = 0xffff;
            }
            this.mImageDescription = this.mImageDescription + string.Format("Bitdepth: {0}, Lut: {1}, IT: {2}, ", bitdepth, Enum.GetName(typeof(LUTTABLE), luttable), this.mItime);
            return this.SendScanOptionParameter();
        }

        /// <summary>
        /// Same as the overload above but leaves mItime untouched, so the last explicit or derived
        /// exposure is reused. On a first call mItime is 0 and gets filled from the current
        /// exposure.
        /// </summary>
        public short SetScanOptionParam(int bitdepth, LUTTABLE luttable)
        {
            short result = this.CheckScanBitdept(bitdepth);
            if (result != 0)
            {
                return result;
            }
            result = this.CheckLutTable(luttable);
            if (result != 0)
            {
                return result;
            }
            this.Bitdepth = bitdepth;
            this.mLuttable = luttable;
            this.mBitcount = (bitdepth != 8) ? 2 : 1;
            this.mMinValue = 0;
            if (bitdepth == 8)
            {
                this.mMaxValue = 0xff;
            }
            else if (bitdepth == 12)
            {
                this.mMaxValue = 0xfff;
            }
            else if (bitdepth == 16)
            {
                this.mMaxValue = 0xffff;
            }
            this.mImageDescription = this.mImageDescription + string.Format("Bitdepth: {0}, Lut: {1}, ", bitdepth, Enum.GetName(typeof(LUTTABLE), luttable));
            return this.SendScanOptionParameter();
        }

        /// <summary>
        /// Matches the same way as CheckScanResolution, but a failure also moves the engine into
        /// the error state.
        /// </summary>
        public short CheckScanBitdept(int bitdepth)
        {
            foreach (object depth in objCap.Bitdepth.ToArray())
            {
                if (bitdepth == Convert.ToInt16(depth))
                {
                    return 0;
                }
            }
            Console.Error.WriteLine(string.Format("Scan bit depth {0} is not in the scan bit depth list", bitdepth));
            objState.SetNewState(this, ENGINE_STATE.error, string.Format("Scan bit depth {0} is not in the scan bit depth list", bitdepth));
            return 9;
        }

        /// <summary>
        /// Compares the table's enum name with each entry's ToString, so the Tables list must use
        /// the same spelling as the enum member names.
        /// </summary>
        public short CheckLutTable(LUTTABLE table)
        {
            string name = null;
            // If Tables is empty, name stays null and the message shows an empty table name.
            foreach (object entry in objInfo.Tables.ToArray())
            {
                name = Enum.GetName(typeof(LUTTABLE), table);
                if (name == entry.ToString())
                {
                    return 0;
                }
            }
            Console.Error.WriteLine(string.Format("Scan table {0} is not in the scan table list", name));
            objState.SetNewState(this, ENGINE_STATE.error, string.Format("Scan table {0} is not in the scan table list", name));
            return 9;
        }

        /// <summary>
        /// Waits for the digitizer, then sends resolution, offsets, pixel size and scan mode in
        /// that order, stopping at the first nonzero result. Each value is cast to ushort, which
        /// keeps only its low 16 bits. The setScanMode result is not checked before initScanner; it
        /// is what gets returned when initScanner succeeds.
        /// </summary>
        private short SendScanParameter()
        {
            short result = objFunct.WaitDigitizerReady();
            if (result != 0)
            {
                return result;
            }
            if ((result = DigScan.setResolution((ushort)this.mResolution)) != 0)
                return result;
            if ((result = DigScan.setOffset((ushort)this.mXoffset, (ushort)this.mYoffset)) != 0)
                return result;
            if ((result = DigScan.setPixelSize((ushort)this.mWidth, (ushort)this.mLength)) != 0)
                return result;
            result = DigScan.setScanMode(this.mScanmode);
            if ((cmdError.ErrorCode = DigScan.initScanner()) != 0)
            {
                objState.SetNewState(this, ENGINE_STATE.error, cmdError.ErrorMsg("initScanner"));
                return cmdError.ErrorCode;
            }
            return result;
        }

        /// <summary>
        /// Output mode is 4 for 8-bit and 6 otherwise. The results of setOutputMode,
        /// setBitsPerPixel and setTranslationTable are not checked, so only setLineTime can make
        /// this method fail.
        /// </summary>
        private short SendScanOptionParameter()
        {
            if (this.Bitdepth == 8)
            {
                DigScan.setOutputMode(4);
            }
            else
            {
                DigScan.setOutputMode(6);
            }
            DigScan.setBitsPerPixel((byte)this.Bitdepth);
            // Convert.ToInt16 on the enum gives its underlying numeric value.
            DigScan.setTranslationTable(Convert.ToInt16(this.mLuttable));
            if (this.mItime == 0.0)
            {
                this.mItime = Convert.ToDouble(objInfo.CurExposure) * 10.0;
            }
            // The line time is mItime truncated to an integer and cut to its low 16 bits, e.g.
            // 15.7 sends 15.
            short result = DigScan.setLineTime((ushort)((uint)this.mItime & 0xffff));
            if (result != 0)
            {
                return result;
            }
            // Exact comparison: after the zero case above the two values are equal and nothing
            // more runs. E.g. iTime 1.5 gives mItime 15; with CurExposure "1.2" the product is 12,
            // so exposure 1.5 is taken. CurExposure is updated only when Seed equals "0xA2", after
            // the normalize state is set and the "82 0" diagnostic runs.
            if ((Convert.ToDouble(objInfo.CurExposure) * 10.0) != this.mItime)
            {
                double exposure = this.mItime / 10.0;
                if (objInfo.Seed == "0xA2")
                {
                    objState.SetNewState(this, ENGINE_STATE.normalize, "Digitizer is preparing due to exposure changed");
                    objFunct.ExeDiag("82 0");
                    objInfo.CurExposure = Convert.ToString(exposure);
                }
            }
            return 0;
        }

        /// <summary>
        /// Signature shared by the three scan events.
        /// </summary>
        public delegate void ScanEventHandler(object sender, ScanBufferEventArgs e);
    }
}

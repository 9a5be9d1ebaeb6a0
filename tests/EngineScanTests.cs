/*
 * Tests the engine's scan file writers, diagnostic reply parsing, error-code lookup, state events,
 * manual size limits and model bands, all against the shared Scan, EngineState, Capability and
 * Info singletons. The "Digitizer" collection keeps these tests from running at the same time.
 * Because earlier tests leave values behind in the singletons, each test first sets every field it
 * depends on. A writer is fed by creating it for a file, putting data in the scan buffer and
 * raising ReportProgress and ScanDone; the asserts then read the written file back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DigitizerEngine;
using Xunit;

namespace DigitizerTests
{
    /// <summary>
    /// Engine tests that need no digitizer answer of their own, though they share its singletons.
    /// </summary>
    [Collection("Digitizer")]
    public class EngineScanTests : SimulatedDigitizerTest
    {
        [Theory]
        [InlineData("en-US")]
        [InlineData("ru-RU")] // a long date that is not ASCII
        public void TiffWrittenThroughScanEventsReadsBack(string culture)
        {
            // The culture is changed only around the constructor and restored at once, so only
            // what the Tiff takes from the culture while it is built sees the Russian setting.
            System.Globalization.CultureInfo before = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(culture);
            Tiff tiff = new Tiff();
            System.Threading.Thread.CurrentThread.CurrentCulture = before;
            Scan scan = Scan.Instance;
            // Six samples of two bytes make rows of 12 bytes, so the four rows fill 48 bytes of
            // readByte.
            scan.mWidth = 6;
            scan.mLength = 4;
            scan.mResolution = 300;
            scan.Bitdepth = 16;
            scan.mBitcount = 2;
            scan.mImageDescription = "Test scan";
            string file = Path.GetTempFileName();
            Assert.True(tiff.Create("EngineTests", file));
            for (int i = 0; i < scan.readByte.Length; i++)
                scan.readByte[i] = (byte)(i * 7);
            // The first report covers 24 bytes from offset 0, which is two rows; the second covers
            // 12 bytes from offset 24, which is the third row.
            scan.ReportProgress(this, (uint)scan.readByte.Length, 24, 0, 0);
            scan.ReportProgress(this, (uint)scan.readByte.Length, 12, 0, 24);
            scan.ScanDone(this, 3); // the film ended after 3 of the 4 rows

            Tiff back = new Tiff();
            Assert.True(back.Read(file));
            // With three rows reported done, the file holds 3 × 12 = 36 bytes, the first 36 of
            // readByte.
            Assert.Equal(new[] { 6, 3, 16, 300, 2 }, new[] { back.Width, back.Length, back.Bitdepth, back.Resolution, back.Bitcount });
            Assert.Equal(scan.readByte.Take(36), back.ReadByte);
            // The directory's tags in ascending order, as TIFF readers expect.
            byte[] bytes = File.ReadAllBytes(file);
            // The tag count is read at byte 8 and each tag at 10 + 12·i, which assumes the first
            // directory follows the 8-byte little-endian header directly.
            ushort[] tags = Enumerable.Range(0, BitConverter.ToUInt16(bytes, 8)).Select(i => BitConverter.ToUInt16(bytes, 10 + 12 * i)).ToArray();
            Assert.Equal(tags.OrderBy(t => t), tags);
            File.Delete(file);
        }

        [Fact]
        public void BmpSavesEachScanToItsOwnFile()
        {
            Scan scan = Scan.Instance;
            scan.mWidth = 6; // rows of 6 bytes, not a multiple of four
            scan.mLength = 4;
            scan.Bitdepth = 8;
            scan.mBitcount = 1;
            string eight = Path.GetTempFileName(), sixteen = Path.GetTempFileName();
            Assert.True(new Bmp().Create("EngineTests", eight));
            // The Bmp writer takes its pixels from the unmanaged Scan0 buffer, not from readByte,
            // so the data is copied there.
            System.Runtime.InteropServices.Marshal.Copy(Enumerable.Range(0, 24).Select(i => (byte)(i * 10)).ToArray(), 0, scan.Scan0, 24);
            scan.ScanDone(this, 3);
            // Pixel (1, 1) is byte 6 + 1 = 7 of the buffer, which holds 7 × 10 = 70. This shows
            // that rows are placed correctly even though 6 is padded to 8 in the file.
            Assert.Equal(new[] { 6, 3, 70 }, Pixels(eight, 1, 1));
            // Deleting the file here lets the later check see whether the first writer writes
            // again on the second ScanDone.
            File.Delete(eight);

            scan.Bitdepth = 16;
            scan.mBitcount = 2;
            Assert.True(new Bmp().Create("EngineTests", sixteen));
            System.Runtime.InteropServices.Marshal.Copy(Enumerable.Range(0, 48).Select(i => (byte)(i * 5)).ToArray(), 0, scan.Scan0, 48);
            scan.ScanDone(this, 4);
            Assert.Equal(new[] { 6, 4, 45 }, Pixels(sixteen, 4, 0)); // sample 4 is 40, 45: its high byte
            Assert.False(File.Exists(eight)); // the first Bmp was done with its scan
            File.Delete(sixteen);
        }

        /// <summary>
        /// Width, height and the grey value at x, y of a BMP file.
        /// </summary>
        private static int[] Pixels(string file, int x, int y)
        {
            // The using block releases the file before the caller deletes it.
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(file))
            {
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Bmp, image.RawFormat);
                return new[] { image.Width, image.Height, image.GetPixel(x, y).R };
            }
        }

        /// <summary>
        /// After a second reply is read, the first object's Line must still hold only "A". That
        /// rules out lists shared between instances.
        /// </summary>
        [Fact]
        public void EachDiagnosticReplyKeepsItsOwnLines()
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ReceiveDiagLines));
            ReceiveDiagLines first = (ReceiveDiagLines)serializer.Deserialize(new StringReader("<ReceiveDiagLines><line>A</line></ReceiveDiagLines>"));
            serializer.Deserialize(new StringReader("<ReceiveDiagLines><line>B</line></ReceiveDiagLines>"));
            Assert.Equal(new[] { "A" }, first.Line);
        }

        [Fact]
        public void ErrorTableLookups()
        {
            DigitizerErrorCode codes = new DigitizerErrorCode();
            // The four-argument form adds K to the text, and the single code 0x2602 is printed as
            // four hex digits. A combination that is not in the table gives "Unknown Condition"
            // followed by its fields.
            Assert.Equal("K:5   S:26   Q:2   I:1: Illegal X resolution", codes.GetConditionString(5, 0x26, 2, 1));
            Assert.Equal("S:26   Q:2   I:7: Illegal bits per pixel", codes.GetConditionString(0x26, 2, 7));
            Assert.Equal("2602: Illegal parameter", codes.GetConditionString(0x2602));
            Assert.Equal("Unknown Condition: K:7   S:1   Q:2   I:3", codes.GetConditionString(7, 1, 2, 3));
        }

        [Fact]
        public void EngineStateDropsRepeatsAndSwitchesControls()
        {
            EngineState es = EngineState.Instance;
            List<string> seen = new List<string>();
            EngineState.EnableControlHandler enable = s => seen.Add("enable");
            EngineState.DisableControlHandler disable = s => seen.Add("disable");
            EngineState.StateEventHandler update = (s, e) => seen.Add(e.statusTitle);
            es.EnableControl += enable;
            es.DisableControl += disable;
            es.UpdateState += update;
            try
            {
                // A fresh message keeps the first call from counting as a repeat of something an
                // earlier test left. The third call changes only the message and still raises
                // nothing.
                string msg = Guid.NewGuid().ToString();
                es.SetNewState(this, ENGINE_STATE.ready, msg);
                es.SetNewState(this, ENGINE_STATE.error, msg);
                es.SetNewState(this, ENGINE_STATE.error, msg + "!");
                Assert.Equal(new[] { "enable", "READY", "disable", "ERROR" }, seen);
            }
            finally
            {
                es.EnableControl -= enable;
                es.DisableControl -= disable;
                es.UpdateState -= update;
            }
        }

        [Fact]
        public void ManualSizeRefusesWidthAndLengthPastLimits()
        {
            Assert.True(Capability.Instance.FillDigitizerCap());
            Scan scan = Scan.Instance;
            // A width of 14 with a length of 20 is accepted. Half a unit more on either side
            // returns 9.
            Assert.Equal(9, scan.SetManualSizeParam(300, 14.5, 10, 0, 0));
            Assert.Equal(9, scan.SetManualSizeParam(300, 10, 20.5, 0, 0));
            Assert.Equal(0, scan.SetManualSizeParam(300, 14, 20, 0, 0));
        }

        [Theory]
        [InlineData("112", "345000", 14.0, "44.0", "P157 None CAD")]
        [InlineData("112", "335000", 17.0, "44.0", "P154 CAD Phase 4")]
        [InlineData("110", "315000", 17.0, "45.5", "P152 CAD Velneto Special")]
        [InlineData("114", "305000", 14.0, "44.0", "P152 None CAD")]
        [InlineData("100", "345000", 14.0, "44.0", "N/A")]
        public void DigitizerModelBands(string hw, string serial, double width, string fw, string model)
        {
            Info info = Info.Instance;
            info.Hw = hw;
            info.SerialNo = serial;
            info.Fw = fw;
            // Resetting Model first means a case with no band, such as hardware 100, shows "N/A"
            // and not the previous case's model.
            info.Model = "N/A";
            Capability.Instance.RealFullWidth = width;
            info.DigitizerModel();
            Assert.Equal(model, info.Model);
        }
    }
}

/*
 * Tests the engine against the simulated digitizer. Each test gets its own copy of Digitizer.state
 * and points DIGITIZER_STATE at it. The base class then sends the "5 0" reset, because the
 * simulation keeps sense data, the reply and the scan window in static fields that outlive a test.
 * Dispose clears the variable and deletes the copy. The tests check the values the engine reads,
 * the writes the engine makes back into the file, and the error text for a refused scan window.
 */
using System;
using System.IO;
using DigitizerEngine;
using Xunit;

namespace DigitizerTests
{
    /// <summary>
    /// Points the simulated digitizer at a fresh copy of its default state file for each test,
    /// and resets it.
    /// </summary>
    public abstract class SimulatedDigitizerTest : IDisposable
    {
        /// <summary>
        /// GetTempFileName already creates an empty file, so File.Copy needs overwrite set to true.
        /// </summary>
        protected readonly string StateFile = Path.GetTempFileName();

        protected SimulatedDigitizerTest()
        {
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Digitizer.state"), StateFile, true);
            Environment.SetEnvironmentVariable("DIGITIZER_STATE", StateFile);
            // Without this reset, a staged resolution or XML-reply mode left by an earlier test
            // would change the replies in this one.
            Module1.sendCommand("5 0");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DIGITIZER_STATE", null);
            File.Delete(StateFile);
        }
    }

    /// <summary>
    /// The tests share the static simulation and a process-wide environment variable, so they run
    /// in one xUnit collection, which keeps them from running in parallel.
    /// </summary>
    [Collection("Digitizer")]
    public class EngineDeviceTests : SimulatedDigitizerTest
    {
        [Fact]
        public void FillGivesTheSimulatedDigitizersValues()
        {
            Capability cap = Capability.Instance;
            Info info = Info.Instance;
            Assert.True(cap.FillDigitizerCap());
            Assert.True(info.FillDigitizerInfo());
            Assert.Equal(new object[] { 75, 150, 300, 600 }, cap.Xresolution.ToArray());
            Assert.Equal(new object[] { 8, 12, 16 }, cap.Bitdepth.ToArray());
            Assert.Equal(new object[] { 10, 15, 20 }, cap.LineTime.ToArray());
            Assert.Equal(new double[] { 14.0, 8400, 162, 600, 75, 15 },
                new double[] { cap.RealFullWidth, cap.FullWidth, cap.Seed, cap.MaxRes, cap.MinRes, cap.CurrentIT });
            Assert.Equal(new[] { "CAD PRO Advantage", "335000", "330000-339999", "0xA2", "49.5", "0415", "White LED, wide mammo, no rollers", "ABCDEFGH12345678", "P154 None CAD Phase 4" },
                new[] { info.ModelName, info.SerialNo, info.SerialRange, info.Seed, info.Fw, info.Feeder, info.LampModule, info.Password, info.Model });
            Assert.Equal(Info.table, info.Tables.ToArray());

            // The digitizer answers from its state file at each command; with none it does not answer.
            File.WriteAllText(StateFile, File.ReadAllText(StateFile).Replace("Elan = 49.5", "Elan = 49.6"));
            Assert.True(info.FillDigitizerInfo());
            Assert.Equal("49.6", info.Fw);
            File.Delete(StateFile);
            Assert.NotEqual(0, new Function().WaitDigitizerReady());
            Assert.False(cap.FillDigitizerCap());
            Assert.False(info.FillDigitizerInfo());
        }

        [Fact]
        public void CorePasscodeKeepsTheExtendedPart()
        {
            Assert.True(Capability.Instance.FillDigitizerCap());
            Assert.True(Info.Instance.FillDigitizerInfo());
            // Both Info and the state file are checked, so the new core must reach the simulated
            // digitizer's file while the extended part, 12345678, stays.
            Assert.Equal(0, new ChangePassword().Core("NEWCORE1"));
            Assert.Equal("NEWCORE1", Info.Instance.CorePassword);
            Assert.Equal("12345678", Info.Instance.ExtPassword);
            Assert.Contains("CorePassword = NEWCORE1", File.ReadAllLines(StateFile));
        }

        [Fact]
        public void DownloadOfMissingOrEmptyFileFails()
        {
            Download download = new Download();
            string file = Path.GetTempFileName();
            // A fresh temp file has zero bytes, and the simulation refuses an empty image, so the
            // result is non-zero.
            Assert.NotEqual(0, download.Dsp(file));
            Assert.NotEqual(6, download.Feeder(file + ".missing"));
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            // With 3 bytes, Feeder returns 6, and the simulation records "Download Feeder = 3
            // bytes" in the state file.
            Assert.Equal(6, download.Feeder(file));
            Assert.Equal(0, download.LUT(file));
            Assert.Contains("Download Feeder = 3 bytes", File.ReadAllLines(StateFile));
            File.Delete(file);
        }

        [Fact]
        public void ErrorMsgAfterRefusedInitScannerNamesTheCondition()
        {
            // The result of setResolution is not checked. 1200 is not in the X resolutions 75,
            // 150, 300 and 600, so initScanner refuses at its first check, the X resolution,
            // before it looks at Y.
            DigScan.setResolution(1200);
            short code = DigScan.initScanner();
            Assert.NotEqual(0, code);
            Assert.Contains("Illegal X resolution", new DigitizerErrorCode().ErrorMsg(code));
        }
    }
}

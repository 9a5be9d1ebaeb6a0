using System.Collections;
using System.IO;
using DigitizerEngine.Diagnose;

namespace DigitizerEngine 
{
	/// <summary>
	/// Downloads code files to the parts of the digitizer. Dsp, Firmware, FPGA and LUT give 0
	/// when the part took the code; Feeder and MotorControlBoard, whose code goes through the
	/// main board, give 6 once its reply is complete. A missing file gives 9, a file the
	/// digitizer refuses (an empty one) -1, and 2 means no digitizer answers.
	/// </summary>
	public class Download 
	{
		public Download()
		{
		}

		public short Dsp(string fileName)
		{
			return this.Send("DSP", fileName, false);
		}

		public short Firmware(string fileName)
		{
			return this.Send("Firmware", fileName, false);
		}

		public short Feeder(string fileName)
		{
			return this.Send("Feeder", fileName, true);
		}

		public short MotorControlBoard(string fileName)
		{
			return this.Send("MCB", fileName, true);
		}

		public short FPGA(string fileName)
		{
			return this.Send("FPGA", fileName, false);
		}

		public short LUT(string fileName)
		{
			return this.Send("LUT", fileName, false);
		}

		private short Send(string part, string fileName, bool relayed)
		{
			EngineState es = EngineState.Instance;
			if (!File.Exists(fileName))
			{
				es.SetNewState(this, ENGINE_STATE.error, string.Format("Cannot find the {0} code file {1}", part, fileName));
				return 9;
			}
			es.SetNewState(this, ENGINE_STATE.USBBULKEXCHANGEPROCESS, string.Format("Downloading {0} code . . .", part));
			short result = Module1.downloadImage(part, File.ReadAllBytes(fileName));
			if (result == 0 && relayed)
			{
				result = DiagReply.Receive(new ArrayList());
				Module1.stopDiagnostic();
			}
			if (result == (relayed ? 6 : 0))
				es.SetNewState(this, ENGINE_STATE.ready, "");
			else
				es.SetNewState(this, ENGINE_STATE.error, string.Format("Downloading {0} code failed ({1})", part, result));
			return result;
		}
	}//close main class

}//close namespace

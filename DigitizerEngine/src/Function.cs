/*
 * Wraps diagnostic and media commands for the digitizer and reports their progress through the
 * shared EngineState, whose SetNewState raises the enable, disable and update events. TKenableXml
 * depends on Capability.Instance having been filled first. DiagnosticCommandError turns a
 * diagnostic result code into a state change and a 0 or 1 result.
 */
using System;
using System.Collections;
using System.Threading;
using System.Xml.XPath;

namespace DigitizerEngine 
{
	public partial class Function 
	{
		public string recString;
		public ArrayList listReceive;

		public Function()
		{

		}

		public void SleepInSecond(int second) 
		{
			Console.WriteLine("Going to sleep in {0} seconds", second);
			Thread.Sleep(second*1000);
		}
				
		public short TKenableXml(bool enable)
		{
			short result=0;
			Capability cap = Capability.Instance;
			// Seed stays 255 until FillDigitizerCap reads it, so before that no command is sent
			// and 0 is returned.
			if(cap.Seed == 162) 
			{
				if (enable)
					result=this.ExeDiag("C7 3 1 1");
				else
					result=this.ExeDiag("C7 3 1 0"); 
			}
			//M1, XL-1, XL-4 don't do XML
			return result;
		}

		/// <summary>
		/// Returns 1 only for codes 2, 3 and unknown ones; code 1 is reported as an error but still
		/// returns 0.
		/// </summary>
		public short DiagnosticCommandError(short result) 
		{
			EngineState es = EngineState.Instance;
			short ret=0;
			switch(result) 
			{
				// Codes 0 and 5 set the state field directly rather than through SetNewState, so
				// no events fire.
				case 0:
					es.state = ENGINE_STATE.info;
					break;

				case 1: // receive error
					es.SetNewState(this,ENGINE_STATE.error, 
						"Receive diagnostic failed.");
					break;

				case 2: // send error
					es.SetNewState(this,ENGINE_STATE.error,
						"Send diagnostic failed.");
					ret = 1;
					break;
				case 3: // receive error
					es.SetNewState(this,ENGINE_STATE.error,
						"Receive diagnostic fatal error.");
					ret = 1;
					break;

				case 4:
					break;

				case 5:
					es.state = ENGINE_STATE.info;
					break;

				case 6:
					Module1.stopDiagnostic();
					break;

				default:
					es.SetNewState(this,ENGINE_STATE.error, 
						"Unknown error.");
					ret = 1;
					break;
			}
			return ret;
		}

		public short ResetDigitizer()
		{
			EngineState es=EngineState.Instance;
			es.SetNewState(this,ENGINE_STATE.reset, 
				"Resetting the digitizer . . .");			
			this.ExeSend("5 0");
			es.SetNewState(this,ENGINE_STATE.reset,
				"Resetting the digitizer . . .");
			// Waits a fixed 50 seconds after the reset command before polling for readiness; the
			// state becomes ready whatever WaitDigitizerReady returns.
			System.Threading.Thread.Sleep(50000);
			short result=this.WaitDigitizerReady();
			es.SetNewState(this,ENGINE_STATE.ready, "");
			return result;
		}
		
		public short CheckDigitizerIdle()
		{
			return 0;
		}

		public short ExeRewindFilm()
		{
			return Module1.loadMedium();
		}

		public short ExeEjectFilm()
		{
			EngineState es=EngineState.Instance;
			es.SetNewState(this,ENGINE_STATE.eject,
				"Ejecting film . . .");
			short result=Module1.unloadMedium();
			es.SetNewState(this,ENGINE_STATE.ready, "");
			return result;
		}
	}//close main class

}//close namespace

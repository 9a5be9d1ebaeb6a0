using System;
using System.Collections;
using System.Threading;
using DigitizerEngine.Diagnose;
using DigitizerEngine.Util;

namespace DigitizerEngine 
{
	/// <summary>
	/// The commands sent to the digitizer. Results: 0 done, 6 diagnostic reply complete, -1 check
	/// condition (refused; the digitizer keeps its sense data), 1 or 3 receive failed, 2 no
	/// digitizer answers.
	/// </summary>
	public partial class Function 
	{
		/// <summary>
		/// Runs a diagnostic command; listReceive gets the reply lines and recString the lines
		/// joined with "\n".
		/// </summary>
		public short ExeDiag(string cmd)
		{
			this.listReceive = new ArrayList();
			short result = this.ExeDiag(cmd, this.listReceive, false, Timeout.Infinite);
			this.recString = string.Join("\n", (string[])this.listReceive.ToArray(typeof(string)));
			return result;
		}

		/// <summary>
		/// Runs a diagnostic command and adds up to lines reply lines (Timeout.Infinite: all) to
		/// list, keeping what list held. With getXml an XML reply is read as ReceiveDiagLines.
		/// </summary>
		public short ExeDiag(string cmd, ArrayList list, bool getXml, int lines)
		{
			short result = Module1.sendDiagnostic(cmd);
			if (result == 0)
			{
				ArrayList reply = new ArrayList();
				result = DiagReply.Receive(reply);
				string text = string.Join("", (string[])reply.ToArray(typeof(string)));
				if (result == 6 && getXml && text.StartsWith("<"))
					reply = new ArrayList(DiagXml.Lines(text));
				for (int i = 0; i < reply.Count && (lines == Timeout.Infinite || i < lines); i++)
					list.Add(reply[i]);
			}
			if (result != -1)
				this.DiagnosticCommandError(result);
			return result;
		}

		public short ExeSend(string cmd)
		{
			return Module1.sendCommand(cmd);
		}

		/// <summary>
		/// Asks the digitizer three times, 300 ms apart, so one that does not answer is reported
		/// within a second.
		/// </summary>
		public short WaitDigitizerReady()
		{
			short result = 0;
			for (int i = 0; i < 3; i++)
			{
				if ((result = Module1.testUnitReady()) == 0)
					break;
				Thread.Sleep(300);
			}
			return result;
		}

		public short AbortNormalization()
		{
			return Module1.abortNormalization();
		}

		public short ExeLoadFilm()
		{
			EngineState es=EngineState.Instance;
			es.SetNewState(this,ENGINE_STATE.load,
				"Loading film . . .");
			short result=Module1.loadMedium();
			es.SetNewState(this,ENGINE_STATE.ready, "");
			return result;
		}
	}
}

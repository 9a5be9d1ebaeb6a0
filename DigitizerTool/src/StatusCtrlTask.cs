using System;
using System.Windows.Forms;
using DigitizerEngine;

namespace Digitizer_Tool
{
	public partial class StatusCtrl
	{
		/// <summary>
		/// Shows a task row's check, then its command's run: the turning circle while it runs and
		/// valid or invalid from its result, which also goes on to the package form.
		/// </summary>
		public void FollowTask(PackageForm packageForm, CheckInstruction check, InstructionCommand command)
		{
			check.SubMessageChange += new Command.MessageHandler(CheckMessageChange);
			command.StartExeMessageChange += new Command.MessageHandler(StartExeMessageChange);
			command.ResultMessageChange += new Command.MessageHandler(ResultMessageChange);
			command.ResultMessageChange += new Command.MessageHandler(packageForm.ResultMessageChange);
		}

		private void CheckMessageChange(object sender, MessageEventArgs e)
		{
			ShowStatus = true;
			PfLable = e.PfLable;
			Status = e.CheckMessage;
		}

		// The command's events come from the task thread; closing is refused while it runs.
		private void StartExeMessageChange(object sender, MessageEventArgs e)
		{
			EngineState.Instance.SetNewState(this, ENGINE_STATE.RUNINGTASKS, string.Format("Running the {0} task . . .", ((InstructionCommand)sender).ExeMethod));
			BeginInvoke((MethodInvoker)delegate { ActiveWaitCircle = true; });
		}

		private void ResultMessageChange(object sender, MessageEventArgs e)
		{
			BeginInvoke((MethodInvoker)delegate
			{
				ActiveWaitCircle = false;
				PfLable = e.PfLable;
				Status = e.PfLable ? "valid" : "invalid";
				ShowStatus = true;
			});
		}
	}
}

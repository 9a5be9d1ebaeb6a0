using Microsoft.Win32;
using System;

namespace DigitizerEngine
{
	/// <summary>
	/// Summary description for EngineState.
	/// </summary>
	public sealed class EngineState
	{
		/// <summary>
		/// Single shared instance; every caller reads and raises state through this one object.
		/// </summary>
		public static EngineState Instance = new EngineState();
		public delegate void StateEventHandler(object sender, StateEventArgs e);
		public event StateEventHandler UpdateState;
		public delegate void EnableControlHandler(object sender);
		public event EnableControlHandler EnableControl;
		public delegate void DisableControlHandler(object sender);
		public event DisableControlHandler DisableControl;
		private string previousMessage;

		//state is the main loop state
		public ENGINE_STATE state;
		
		private EngineState()
		{			
		}
		
		/// <summary>
		/// Writes msg to the registry, then raises EnableControl or DisableControl, then
		/// UpdateState, in that order.
		/// </summary>
		public void SetNewState(object sender, ENGINE_STATE s, string msg)
		{
			//For Debugging Only
			Console.WriteLine("{0} {1} {2}",sender.ToString(),s.ToString(),msg);
			// A call whose message matches the last one is dropped whole, even if the state
			// differs: no registry write and no events.
			if (this.previousMessage==msg) 
				return;
			this.previousMessage=msg;

			// set the last state to registry. This is required for remote access
			RegistryKey cdkey;
			const String subkey="SOFTWARE\\Gartedor\\CurrentDigitizer";
			// Opens for writing; creates the key when it does not yet exist.
			cdkey = Registry.CurrentUser.OpenSubKey(subkey,true);
			if(cdkey == null)
				cdkey = Registry.CurrentUser.CreateSubKey(subkey);
			cdkey.SetValue("Status",msg);
			cdkey.Close();
			

			StateEventArgs states=new StateEventArgs(s,msg);
			switch (s) 
			{
				//enable control
				case ENGINE_STATE.ready:
				case ENGINE_STATE.idle:
     		    case ENGINE_STATE.diagnostic:
     		    case ENGINE_STATE.setLamp:
     		    case ENGINE_STATE.login:
     		    case ENGINE_STATE.logout:
     		    case ENGINE_STATE.waitingkey:
     				if (EnableControl != null)
					{
						EnableControl(sender); // call event's subscribers
					}
					break;
			
				//disable control
				case ENGINE_STATE.powerreset:
				case ENGINE_STATE.reset:
				case ENGINE_STATE.setIT:
				case ENGINE_STATE.unloadMedia:
				case ENGINE_STATE.load:
				case ENGINE_STATE.eject:
				case ENGINE_STATE.scan:
				case ENGINE_STATE.busy:
     			case ENGINE_STATE.offline:
				// Any state not listed above, such as error, also disables controls.
				default:
					if (DisableControl != null)
					{
						DisableControl(sender); // call event's subscribers
					}			
					break;
				    
			}
			
			//enables is dependent of the state event handlers
			if (UpdateState != null)
			{
				UpdateState(sender,states); // call event's subscribers
			}
		}
			
	}//close main class
	
	

}

/*
 * Changes the digitizer's passcode and then reloads the engine's view of the device.
 * ChangePassword builds the full passcode from a new part and the stored other part, and passes it
 * to SendPassword. SendPassword hands a native ASCII copy, made by StringConvertor, to the driver
 * call. It then waits for the digitizer, aborts normalization, waits again and refills the
 * capability and info singletons, reporting each step through EngineState.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DigitizerEngine
{
	internal partial class StringConvertor : StringConvertorBase
    {
		protected String m_String;

		/// <summary>
		/// Makes a native ASCII copy of s, s.Length bytes, read through NativeCharPtr as byte*.
		/// </summary>
		public StringConvertor(string s)
		{
			m_String = s;
			// Byte count equals character count because Encoding.ASCII writes one byte per char,
			// turning any non-ASCII char into '?'. An empty string allocates nothing.
			m_nLen = s.Length;
			if (m_nLen == 0)
				return;
			unsafe
			{
				m_CharPtr = (char*)Marshal.AllocHGlobal(m_nLen);
				Marshal.Copy(Encoding.ASCII.GetBytes(s), 0, (IntPtr)m_CharPtr, m_nLen);
			}
		}

         override public string ToString()
         {
            return m_String;
         }
        
        public String op_Implicit()
        {
            return m_String;
        }

		public Char[] CharArray
		{
			get
			{
				return m_String.ToCharArray();
			}
		}
    }

	public class ChangePassword
	{
		unsafe short SendPassword(string password)
		{
			Function f;
			Info di;
			short status;
			
			EngineState engine = EngineState.Instance;
			f = new Function();
			using (StringConvertor pwd = new StringConvertor(password))
			{
				// A nonzero status from the first wait is returned before anything is sent.
				if ((status = f.WaitDigitizerReady()) != 0)
				{
					return status;
				}
				
				engine.SetNewState(this, ENGINE_STATE.wait, "Changing the digitizer's passcode . . .");
				Module1.sendPasswordEx((byte*)pwd.NativeCharPtr, (short)password.Length);
				di = Info.Instance;
				// Only passcodes of 14 or more characters on the four listed models get the 50
				// second wait; every other case waits 10 seconds.
				if (password.Length >= 14) 
				{ 
					if ((di.ModelName == "SIERRA Advantage") 
						||(di.ModelName == "Dental Film Digitizer")
						||(di.ModelName == "TeleradPRO")
						||(di.ModelName =="VETradPRO")) 	//DMX DD,VD need normalization after
					{//changing passcode
						f.SleepInSecond(50); 
					}
					else
					{
						f.SleepInSecond(10); 
					}
				}
				else
				{
					f.SleepInSecond(10); 
				}

				f.AbortNormalization();

				// This status is returned only when both refills succeed; if either fails, the
				// state becomes error and the result is 0.
				status = f.WaitDigitizerReady();
				if (!Capability.Instance.FillDigitizerCap())
				{
					engine.SetNewState(this, ENGINE_STATE.error, 
						"Cannot fill digitizer capabilities");
					return 0;
				}

				if (!di.FillDigitizerInfo())
				{
					engine.SetNewState(this, ENGINE_STATE.error, 
						"Cannot fill digitizer informations");
					return 0;
				}

				engine.SetNewState(this, ENGINE_STATE.ready, "");

				return status;
			}
		}

		public short Full(string password)
		{			
			return SendPassword(password);
		}
		
		public short Core(string password)
		{
			Info info = Info.Instance;
			string corePasswd;

			// The new core part comes first, then the stored extended part; Extended builds the
			// reverse. For example, "ABC" with a stored extended part "XYZ" sends "ABCXYZ".
			corePasswd = password + info.ExtPassword;
			return SendPassword(corePasswd);
		}

		public short Extended(string password)
		{
			Info info = Info.Instance;
			string extPasswd;

			extPasswd = info.CorePassword + password;
			return SendPassword(extPasswd);
		}
	}
}

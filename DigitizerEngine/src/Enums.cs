/*
 * Enumerations shared across the engine: LUT table choices, byte-array or pointer transfer,
 * scan-size modes, and the states that EngineState.SetNewState reports.
 */
#region Using directives

using System;
using System.Drawing.Imaging;

#endregion

namespace DigitizerEngine
{
	public enum LUTTABLE
	{
		Linear,
		Log,
		OD,
		SQRT,
		Power07,
		Power05,
		Power03,
		Power10,
		Power10_Measure,
		AllTable	
	}
	
	public enum TRANSFER
	{
		ByteArray,
		IntPtr 
	}

	public enum SCANSIZE
	{
		ManualSize,
		AutoSize,
		AutoLength,
		AutoWidth
	}
	
	/// <summary>
	/// ChangePassword reports wait, error and ready from this list while a passcode change runs.
	/// </summary>
	public enum ENGINE_STATE
	{
		trying,
		connect,
		disconnect,
		kernel,
		reset,
		giveup,
		idle,
		ready,
		wait,
		stop,
		error,
		info,
		abort,
		startScan,
		scanning,
		stopScan,
		normalize,
		load,
		nofilm,
		eject,
		download,
		diagnostic,
		setLamp,
		login,
		logout,
		waitingkey,
		powerreset,
		setIT,
		unloadMedia,
		scan,
		busy,
		offline,
		INITIAL,
		INITIALIZE_FAIL,
		HWPROCESS,
		USBBULKEXCHANGEPROCESS,
		USBCONTROLEXCHANGEPROCESS,
		BUWARMUPPROCESS,
		REQUIREMENTCHECK,
		WAITING,
		PACKAGEAVAILABLE,
		RUNINGTASKS,
		GENERALDIAGNOSTIC
	}


}

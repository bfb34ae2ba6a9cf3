/*
 * Wraps the native pen connection layer as a lazily created singleton. Native callbacks are queued
 * by HandlePenEvent and processed in arrival order by one worker started from
 * InitilizeDeviceListening. The worker maps each event to a serial number and raises the public
 * dock, undock, DFU and transfer events, so subscribers run on that worker one event at a time. A
 * per-serial-number lock table lets callers take exclusive use of a pen, and the other static
 * methods pass single commands straight to the native API.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using GARTATRO.Common.Util.Logger;
using GARTATRO.LDSlim.PulseAccessSDK.Interop;

namespace GARTATRO.LDSlim.PulseAccessSDK
{
	public partial class PenConnection
	{
		/// <summary>
		/// Created on the first CreateInstance call; the constructor is private, so that is the
		/// only way to get an instance.
		/// </summary>
		private static PenConnection _instance;

		/// <summary>
		/// Caches serial numbers by handle. Entries are added on Attached and removed on Detached,
		/// and only the worker thread touches the dictionary.
		/// </summary>
		private Dictionary<PenHandle, ulong> _penSerialNumberDictionary = new Dictionary<PenHandle, ulong>();

		private static CultureInfo _culture;

		/// <summary>
		/// Kept in a readonly field so the delegate handed to RegisterEventCallback stays reachable
		/// for as long as this instance does.
		/// </summary>
		private readonly PulsePenConnection.PenEvent PenEventCallback;

		private AutoResetEvent m_penEventAddedToList = new AutoResetEvent(false);

		/// <summary>
		/// Set by the finalizer; the worker checks it at the top of each pass.
		/// </summary>
		private bool m_exitPenEventThread;

		private List<PulsePenConnection.MarshalledPenEventCallbackInfo> m_handleEventArgsList = new List<PulsePenConnection.MarshalledPenEventCallbackInfo>();

		/// <summary>
		/// Holds one AutoResetEvent per serial string. Each is created signalled so the first taker
		/// succeeds, and entries are never removed.
		/// </summary>
		private static Dictionary<string, AutoResetEvent> _penLockList = new Dictionary<string, AutoResetEvent>();

		/// <summary>
		/// Set up by InitilizeDeviceListening; once it is non-null, listening counts as started.
		/// </summary>
		private event InternalPenEventHandler InternalPenEvent;

		public event PenDocked OnPenDocked;

		public event PenUnDocked OnPenUnDocked;

		public event PenUnDocked OnPenUnDockedFirstLevel;

		public event PenFindCompleteHandler PenFindComplete;

		public event PenThreadEnterHandler PenThreadEnter;

		public event PenThreadStatusHandler PenThreadStatus;

		public event PenThreadExitHandler PenThreadExit;

		public event PenInDfuStateHandler PenInDfuState;

		public static PenConnection CreateInstance()
		{
			if (_instance == null)
			{
				_instance = new PenConnection();
			}
			return _instance;
		}

		/// <summary>
		/// Takes the pen's signal without waiting. True means the caller holds the pen until
		/// UnlockPen; false means another caller holds it. The table lock guards only the lookup,
		/// and the wait happens outside it so a blocked LockPen caller does not hold up other pens.
		/// </summary>
		public static bool TryLockPen(string penSerNo)
		{
			AutoResetEvent penLock;
			lock (_penLockList)
			{
				if (!_penLockList.ContainsKey(penSerNo))
				{
					_penLockList.Add(penSerNo, new AutoResetEvent(true));
				}
				penLock = _penLockList[penSerNo];
			}
			if (penLock.WaitOne(0, true))
			{
				Logger.LogCategory("Try Pen Lock=True SN:" + penSerNo, "PEN LOCK");
				return true;
			}
			Logger.LogCategory("Try Pen Lock=False SN:" + penSerNo, "PEN LOCK");
			return false;
		}

		public static void LockPen(string penSerNo)
		{
			AutoResetEvent penLock;
			lock (_penLockList)
			{
				if (!_penLockList.ContainsKey(penSerNo))
				{
					_penLockList.Add(penSerNo, new AutoResetEvent(true));
				}
				penLock = _penLockList[penSerNo];
			}
			penLock.WaitOne();
			Logger.LogCategory("Pen Locked SN:" + penSerNo, "PEN LOCK");
		}

		/// <summary>
		/// Unlocking an unknown serial does nothing. Extra unlocks do not stack because an
		/// AutoResetEvent holds at most one signal: after two UnlockPen calls, only one later
		/// TryLockPen succeeds.
		/// </summary>
		public static void UnlockPen(string penSerNo)
		{
			lock (_penLockList)
			{
				if (_penLockList.ContainsKey(penSerNo))
				{
					Logger.LogCategory("Pen Unlocked SN:" + penSerNo, "PEN LOCK");
					_penLockList[penSerNo].Set();
				}
			}
		}

		/// <summary>
		/// The ulong overloads key on the number's ToString text, so they share locks with string
		/// callers that use the same digits.
		/// </summary>
		public static bool TryLockPen(ulong penSerNo)
		{
			return TryLockPen(penSerNo.ToString());
		}

		public static void LockPen(ulong penSerNo)
		{
			LockPen(penSerNo.ToString());
		}

		public static void UnlockPen(ulong penSerNo)
		{
			UnlockPen(penSerNo.ToString());
		}

		public int GetConnectedPenCount()
		{
			return PenInfo.GetConnectedPenCount();
		}

		/// <summary>
		/// Called from native code. It only forwards the event to the queue and returns 0.
		/// </summary>
		private int PenEventCallbackFunction(PulsePenConnection.MarshalledPenEventCallbackInfo penEventInfo)
		{
			InternalPenEvent(penEventInfo);
			return 0;
		}

		/// <summary>
		/// Runs on the native caller's thread. It adds the event under the list lock, then signals
		/// the worker.
		/// </summary>
		private void HandlePenEvent(PulsePenConnection.MarshalledPenEventCallbackInfo penEventInfo)
		{
			lock (m_handleEventArgsList)
			{
				m_handleEventArgsList.Add(penEventInfo);
			}
			m_penEventAddedToList.Set();
		}

		/// <summary>
		/// Events are handled outside the lock so native callbacks can keep adding to the list. The
		/// worker waits only when the list is empty, and it empties the list before waiting again,
		/// so several adds covered by one AutoResetEvent signal are all processed.
		/// </summary>
		private void HandlePenEventThread(object data)
		{
			Thread.CurrentThread.CurrentCulture = _culture;
			bool eventTaken = false;
			PulsePenConnection.MarshalledPenEventCallbackInfo marshalledPenEventCallbackInfo = null;
			while (!m_exitPenEventThread)
			{
				lock (m_handleEventArgsList)
				{
					if (m_handleEventArgsList.Count > 0)
					{
						marshalledPenEventCallbackInfo = m_handleEventArgsList[0];
						m_handleEventArgsList.RemoveAt(0);
						eventTaken = true;
					}
				}
				if (eventTaken)
				{
					eventTaken = false;
					HandlePenEventFunc(marshalledPenEventCallbackInfo);
				}
				else
				{
					m_penEventAddedToList.WaitOne();
				}
			}
		}

		private void HandlePenEventFunc(PulsePenConnection.MarshalledPenEventCallbackInfo marshalledEventInfo)
		{
			// For any event other than Attached on an uncached handle, the serial stays 0; a
			// Detached event for such a handle reports serial 0.
			ulong penSerNo = 0uL;
			if (!_penSerialNumberDictionary.TryGetValue(marshalledEventInfo.penHandle, out penSerNo) && marshalledEventInfo.eventType == PulsePenConnection.PenEventTypes.Attached)
			{
				penSerNo = PulseNativeAPI.pcGetPenId(marshalledEventInfo.penHandle);
				_penSerialNumberDictionary.Add(marshalledEventInfo.penHandle, penSerNo);
				Logger.LogCategory("Pen serial number ADDED to dictionary (" + penSerNo + ")", "PULSE");
			}
			PulsePenConnection.PenEventCallbackInfo eventInfo = new PulsePenConnection.PenEventCallbackInfo(marshalledEventInfo, penSerNo);
			switch (eventInfo.eventType)
			{
			case PulsePenConnection.PenEventTypes.State:
				Logger.LogCategory("STATE CHANGED (" + eventInfo.ToString() + ")", "PULSE");
				// DFU state is reported from both State and Attached events, so PenInDfuState can
				// fire through either path.
				if (eventInfo.penState == PulsePenConnection.PenStateTypes.DFU && PenInDfuState != null)
				{
					PenInDfuState(eventInfo.penHandle);
				}
				break;
			case PulsePenConnection.PenEventTypes.FindCompleted:
				Logger.LogCategory("FIND COMPLETE (" + eventInfo.ToString() + ")", "PULSE");
				if (PenFindComplete != null)
				{
					PenFindComplete();
				}
				break;
			case PulsePenConnection.PenEventTypes.ThreadEnter:
				Logger.LogCategory("THREAD ENTER (" + eventInfo.ToString() + ")", "PULSE");
				if (PenThreadEnter != null)
				{
					PenThreadEnter(eventInfo.size);
				}
				break;
			case PulsePenConnection.PenEventTypes.ThreadExit:
				Logger.LogCategory("THREAD EXIT  (" + eventInfo.ToString() + ")", "PULSE");
				if (PenThreadExit != null)
				{
					PenThreadExit(eventInfo);
				}
				break;
			case PulsePenConnection.PenEventTypes.ThreadStatus:
				if (PenThreadStatus != null)
				{
					PenThreadStatus(eventInfo.size);
				}
				break;
			case PulsePenConnection.PenEventTypes.Attached:
				if (eventInfo.penState == PulsePenConnection.PenStateTypes.DFU)
				{
					Logger.LogCategory("PEN ATTACHED - DFU (" + eventInfo.ToString() + ")", "PULSE");
					if (PenInDfuState != null)
					{
						PenInDfuState(eventInfo.penHandle);
					}
					break;
				}
				// A pen is reported as docked only if its hardware information is read without an
				// exception and is not null.
				HardwarePen penInfo;
				try
				{
					penInfo = PenInfo.GetPenInfo(eventInfo.penHandle, false);
				}
				catch (Exception ex)
				{
					Logger.LogError("PEN ATTACHED - Error getting Hardware Pen information: " + ex.Message);
					break;
				}
				if (penInfo == null)
				{
					Logger.LogError("Pen hardware information was null, ignoring pen.");
					break;
				}
				Logger.LogCategory("PEN ATTACHED FW:" + penInfo.FirmwareVersion + " (" + eventInfo.ToString() + ")", "PULSE");
				if (OnPenDocked != null)
				{
					OnPenDocked(penInfo);
				}
				break;
			case PulsePenConnection.PenEventTypes.Detached:
				// The logged serial is the one looked up at the top. Removing the entry makes a
				// reused handle get a fresh serial on its next Attached.
				Logger.LogCategory("PEN DETACHED SN:" + penSerNo + " (" + eventInfo.ToString() + ")", "PULSE");
				if (_penSerialNumberDictionary.TryGetValue(eventInfo.penHandle, out penSerNo))
				{
					_penSerialNumberDictionary.Remove(eventInfo.penHandle);
					Logger.LogCategory("Pen serial number REMOVED from dictionary (" + penSerNo + ")", "PULSE");
				}
				// Both undock events are skipped for a zero handle, and the first-level event
				// always fires before OnPenUnDocked.
				if (OnPenUnDockedFirstLevel != null && eventInfo.penHandle != 0)
				{
					OnPenUnDockedFirstLevel(penSerNo);
				}
				if (OnPenUnDocked != null && eventInfo.penHandle != 0)
				{
					OnPenUnDocked(penSerNo);
				}
				break;
			case PulsePenConnection.PenEventTypes.ConnectFailed:
				Logger.LogCategory("PEN CONNECT FAILED (" + eventInfo.ToString() + ")", "PULSE");
				break;
			}
		}

		/// <summary>
		/// Setup runs only once, since InternalPenEvent is non-null after the first call. The
		/// worker is queued before the native callback is registered, and notification setup comes
		/// before the initial FindPulse, whose results arrive as events. The worker uses the
		/// calling thread's culture.
		/// </summary>
		public void InitilizeDeviceListening()
		{
			if (InternalPenEvent == null)
			{
				Logger.LogCategory("Setup Device Notification", "PULSE");
				_culture = Thread.CurrentThread.CurrentCulture;
				ThreadPool.QueueUserWorkItem(HandlePenEventThread);
				InternalPenEvent += HandlePenEvent;
				PulsePenConnection.RegisterEventCallback(PenEventCallback);
				PenInfo.SetupDeviceNotification();
				Logger.LogCategory("Find pulse devices.", "PULSE");
				PenInfo.FindPulse();
			}
		}

		public void CheckForConnectedPens()
		{
			PenInfo.FindPulse();
		}

		private PenConnection()
		{
			PenEventCallback = PenEventCallbackFunction;
		}

		/// <summary>
		/// Sets the flag and signals, since the worker may be waiting on an empty list and would
		/// not otherwise see the flag.
		/// </summary>
		~PenConnection()
		{
			PenInfo.UnSetupDeviceNotification();
			m_exitPenEventThread = true;
			m_penEventAddedToList.Set();
		}

		/// <summary>
		/// StartObex, StopObex and MasterReset report true only when the native call returns 0.
		/// </summary>
		public static bool StartObex(PenHandle penHandle)
		{
			return PulseNativeAPI.pcStartObex(penHandle) == 0;
		}

		public static bool StopObex(PenHandle penHandle)
		{
			return PulseNativeAPI.pcStopObex(penHandle) == 0;
		}

		public static string GetPASVersion()
		{
			PulseVersionInfo versionInfo = new PulseVersionInfo();
			// Returns whatever text the native call writes into the builder; the builder has
			// capacity 85 and the call is given 83.
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(85);
			PulseNativeAPI.pcVersion(versionInfo, stringBuilder, 83);
			return stringBuilder.ToString();
		}

		public static bool MasterReset(PenHandle penHandle)
		{
			return PulseNativeAPI.pcPenCommand(penHandle, "masterreset") == 0;
		}
	}
}

/*
 * Drives a firmware update of a pen over DFU. UploadFirmware flushes and locks the pen's file
 * system, then puts the pen into DFU mode unless it is already usable, starts the download, and
 * blocks until the transfer ends, the pen is undocked or time runs out. Progress reaches it
 * through handlers subscribed to the PenConnection singleton. Those handlers run on that class's
 * event thread and signal the AutoResetEvent fields that UploadFirmware waits on. The same
 * handlers re-raise upload start and progress as this class's own events. Every subscription is
 * removed in the finally block, so each call starts without handlers left from an earlier one.
 */
using System.IO;
using System.Threading;
using GARTATRO.Common.Util.Logger;
using GARTATRO.LDSlim.PulseAccessSDK.Interop;

namespace GARTATRO.LDSlim.PulseAccessSDK
{
	public partial class DfuManager
	{
		/// <summary>
		/// Signalled on each find-complete notification and on undock; each signal releases one
		/// wait in the find loop.
		/// </summary>
		private AutoResetEvent penFindEvent = new AutoResetEvent(false);

		private AutoResetEvent penThreadEnterEvent = new AutoResetEvent(false);

		private AutoResetEvent penThreadExitEvent = new AutoResetEvent(false);

		private AutoResetEvent penUndockedEvent = new AutoResetEvent(false);

		/// <summary>
		/// Set by the DFU-state handler and checked after each wait in the find loop. It is cleared
		/// before detaching so a value from an earlier call cannot end that loop.
		/// </summary>
		private bool penInDfuState;

		private HardwarePen _pen;

		/// <summary>
		/// Handle used for the download: the pen's own handle when no detach is done, otherwise the
		/// handle reported by the DFU-state event.
		/// </summary>
		private PenHandle _dfuPenHandle;
		/// <summary>
		/// Preset to failure before the download and overwritten by the thread-exit handler. An
		/// undock signals the exit event without touching it, so that path reads as failure.
		/// </summary>
		private PulsePenConnection.PenActionExitTypes _exitType;

		public event PenFirmwareDfuDetachStartHandler PenFirmwareDfuDetachStart;

		public event PenFirmwareUploadStartHandler PenFirmwareUploadStart;

		public event PenFirmwareUploadStatusHandler PenFirmwareUploadStatus;

		/// <summary>
		/// Returns true only when a thread-exit event reports Success. It must not be called on
		/// PenConnection's event thread, because that thread raises events one at a time and the
		/// waits here would stop it from delivering their signals.
		/// </summary>
		public bool UploadFirmware(HardwarePen pen, string file)
		{
			if (!File.Exists(file))
			{
				Logger.LogCategory("Firmware file not found : " + file, "DFU");
				return false;
			}
			try
			{
				PenFirmwareDfuDetachStartHandler detachStartHandler = this.PenFirmwareDfuDetachStart;
				if (detachStartHandler != null)
				{
					detachStartHandler();
				}
				this._pen = pen;
				Logger.LogCategory("Flush and lock the file system", "DFU");
				PulseNativeAPI.pcPenCommand(pen.PenHandle, "flushandlockfs");
				// Subscriptions are made before the detach so a DFU-state notification raised
				// during it is not missed.
				this.penFindEvent.Reset();
				this.penInDfuState = false;
				PenConnection.CreateInstance().PenFindComplete += new PenConnection.PenFindCompleteHandler(this.DfuManager_PenFindComplete);
				PenConnection.CreateInstance().PenInDfuState += new PenConnection.PenInDfuStateHandler(this.DfuManager_PenInDfuState);
				PenConnection.CreateInstance().OnPenUnDocked += new PenConnection.PenUnDocked(this.DfuManager_OnPenUnDocked);
				PenHandle penHandle = pen.PenHandle;
				// When PenletCount is 65535, the detach and search are skipped and the current
				// handle is used as the DFU handle.
				if (pen.PenletCount == 65535)
				{
					this._dfuPenHandle = pen.PenHandle;
				}
				else
				{
					Logger.LogCategory("Before DetachDevice", "DFU");
					if (!Dfu.DetachDevice(penHandle))
					{
						Logger.LogCategory("After DetachDevice - FAILED", "DFU");
						return false;
					}
					Logger.LogCategory("After DetachDevice - SUCCEEDED", "DFU");
					Thread.Sleep(3000);
					Logger.LogCategory("Before FindPulse", "DFU");
					// Up to 15 searches, each waiting up to 5000 ms for find-complete and then
					// pausing 1000 ms. That gives about 90 s on top of the 3000 ms settle before
					// giving up.
					for (int i = 0; i < 15; i++)
					{
						PenInfo.FindPulse();
						this.penFindEvent.WaitOne(5000, false);
						if (this.penInDfuState)
						{
							break;
						}
						Thread.Sleep(1000);
					}
					Logger.LogCategory("After FindPulse", "DFU");
					if (!this.penInDfuState)
					{
						Logger.LogCategory("DFU ERROR - pen not detected in DFU state after detach", "DFU");
						return false;
					}
				}
				// Clears signals left from the find phase or an earlier call, so only events from
				// this download count.
				this.penUndockedEvent.Reset();
				this.penThreadEnterEvent.Reset();
				this.penThreadExitEvent.Reset();
				this._exitType = PulsePenConnection.PenActionExitTypes.PA_EXIT_FAILED;
				PenConnection.CreateInstance().PenThreadEnter += new PenConnection.PenThreadEnterHandler(this.DfuManager_PenThreadEnter);
				PenConnection.CreateInstance().PenThreadStatus += new PenConnection.PenThreadStatusHandler(this.DfuManager_PenThreadStatus);
				PenConnection.CreateInstance().PenThreadExit += new PenConnection.PenThreadExitHandler(this.DfuManager_PenThreadExit);
				Logger.LogCategory("Before DFU transfer start", "DFU");
				if (!Dfu.DownLoad(this._dfuPenHandle, file))
				{
					Logger.LogCategory("DFU FAILED: DFU transfer start - FAILED", "DFU");
				}
				else
				{
					Logger.LogCategory("After DFU transfer start - SUCCEEDED", "DFU");
					Logger.LogCategory("Waiting for thread enter event", "DFU");
					if (!this.penThreadEnterEvent.WaitOne(3000, false))
					{
						Logger.LogCategory("DFU FAILED: Timeout waiting for threadEnterEvent", "DFU");
					}
					else
					{
						Logger.LogCategory("Thread enter event set", "DFU");
						Logger.LogCategory("Waiting for thread exit event", "DFU");
						WaitHandle[] waitHandles = new WaitHandle[]
						{
							this.penThreadExitEvent,
							this.penUndockedEvent
						};
						// 1200 waits of 3000 ms give about one hour, and a WaitAny timeout matches
						// no case, so the loop continues. The logged time j * 3000 counts only
						// completed waits; for example, j = 4 logs about 12000 ms.
						for (int j = 0; j < 1200; j++)
						{
							// An undock sets both handles, and WaitAny then returns the lowest
							// index, 0. The preset failure exit type makes that case return false.
							switch (WaitHandle.WaitAny(waitHandles, 3000, false))
							{
							case 0:
								if (this._exitType == PulsePenConnection.PenActionExitTypes.Success)
								{
									Logger.LogCategory("DFU SUCCESS - (Time:~" + j * 3000 + "ms)", "DFU");
									return true;
								}
								Logger.LogCategory(string.Concat(new string[]
								{
									"DFU FAILED - ExitType(",
									this._exitType.ToString("G"),
									") - (Time:~",
									(j * 3000).ToString(),
									"ms)"
								}), "DFU");
								return false;
							case 1:
								Logger.LogCategory("DFU FAILED - Pen Undocked - (Time:~" + j * 3000 + "ms)", "DFU");
								return false;
							}
						}
						Logger.LogCategory("DFU FAILED: Timeout waiting for threadExitEvent", "DFU");
					}
				}
				return false;
			}
			finally
			{
				// Removing a new delegate instance works because delegate equality compares target
				// and method.
				PenConnection.CreateInstance().OnPenUnDocked -= new PenConnection.PenUnDocked(this.DfuManager_OnPenUnDocked);
				PenConnection.CreateInstance().PenInDfuState -= new PenConnection.PenInDfuStateHandler(this.DfuManager_PenInDfuState);
				PenConnection.CreateInstance().PenFindComplete -= new PenConnection.PenFindCompleteHandler(this.DfuManager_PenFindComplete);
				PenConnection.CreateInstance().PenThreadEnter -= new PenConnection.PenThreadEnterHandler(this.DfuManager_PenThreadEnter);
				PenConnection.CreateInstance().PenThreadStatus -= new PenConnection.PenThreadStatusHandler(this.DfuManager_PenThreadStatus);
				PenConnection.CreateInstance().PenThreadExit -= new PenConnection.PenThreadExitHandler(this.DfuManager_PenThreadExit);
			}
		}

		private void DfuManager_PenInDfuState(PenHandle penHandle)
		{
			this.penInDfuState = true;
			this._dfuPenHandle = penHandle;
		}

		private void DfuManager_PenFindComplete()
		{
			this.penFindEvent.Set();
		}

		/// <summary>
		/// The enter event is signalled before subscribers run, so the wait in UploadFirmware is
		/// released even while a subscriber is still busy.
		/// </summary>
		private void DfuManager_PenThreadEnter(int transferSize)
		{
			this.penThreadEnterEvent.Set();
			PenFirmwareUploadStartHandler uploadStartHandler = this.PenFirmwareUploadStart;
			if (uploadStartHandler != null)
			{
				uploadStartHandler(transferSize);
			}
		}

		private void DfuManager_PenThreadStatus(int bytesTransfered)
		{
			PenFirmwareUploadStatusHandler uploadStatusHandler = this.PenFirmwareUploadStatus;
			if (uploadStatusHandler != null)
			{
				uploadStatusHandler(bytesTransfered);
			}
		}

		private void DfuManager_PenThreadExit(PulsePenConnection.PenEventCallbackInfo eventInfo)
		{
			// The exit type is stored before Set so the woken waiter reads the new value.
			this._exitType = eventInfo.penActionExit;
			this.penThreadExitEvent.Set();
		}

		/// <summary>
		/// Only the pen being updated counts. Setting every event wakes whichever wait
		/// UploadFirmware is in; in the transfer phases this leads to a false result.
		/// </summary>
		private void DfuManager_OnPenUnDocked(ulong penSerNo)
		{
			if (penSerNo == _pen.PenID)
			{
				this.penUndockedEvent.Set();
				this.penFindEvent.Set();
				this.penThreadEnterEvent.Set();
				this.penThreadExitEvent.Set();
			}
		}
	}
}

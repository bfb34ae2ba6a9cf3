/*
 * Declares the handler signatures for PenConnection's events; the private one carries raw native
 * event data to the internal queue.
 */
using GARTATRO.LDSlim.PulseAccessSDK.Interop;

namespace GARTATRO.LDSlim.PulseAccessSDK
{
	public partial class PenConnection
	{
		private delegate void InternalPenEventHandler(PulsePenConnection.MarshalledPenEventCallbackInfo penEventInfo);

		public delegate void PenDocked(HardwarePen pen);

		public delegate void PenFindCompleteHandler();

		public delegate void PenInDfuStateHandler(PenHandle penHandle);

		/// <summary>
		/// Receives the event's size field, as a total for ThreadEnter and as a progress count for
		/// ThreadStatus.
		/// </summary>
		public delegate void PenThreadEnterHandler(int data);

		public delegate void PenThreadExitHandler(PulsePenConnection.PenEventCallbackInfo eventInfo);

		public delegate void PenThreadStatusHandler(int data);

		/// <summary>
		/// Receives the serial number, which is 0 when the handle had no cached serial.
		/// </summary>
		public delegate void PenUnDocked(ulong penSerNo);
	}
}

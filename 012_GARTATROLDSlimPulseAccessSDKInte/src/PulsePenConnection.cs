using System.Runtime.InteropServices;

namespace GARTATRO.LDSlim.PulseAccessSDK.Interop {
    /// <summary>
    /// Names one pen to the native library; a plain int on the native side, 0 for none.
    /// </summary>
    public enum PenHandle : int { }

    /// <summary>
    /// Pen events: the native library reports them through the registered Cdecl callback.
    /// </summary>
    public static class PulsePenConnection {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int PenEvent(MarshalledPenEventCallbackInfo penEventInfo);

        public enum PenEventTypes { Attached, Detached, State, FindCompleted, ThreadEnter, ThreadStatus, ThreadExit, ConnectFailed }
        public enum PenStateTypes { Normal, DFU }
        public enum PenActionTypes { PA_NONE, PA_INSTALL_PENLET, PA_REFLASH_PEN, PA_GET_CHANGELIST, PA_GET_PENDATA, PA_DFU_DOWNLOAD }
        public enum PenActionExitTypes { PA_EXIT_SUCCESS, Success = PA_EXIT_SUCCESS, PA_EXIT_FAILED }

        /// <summary>The event record as native code passes it (by pointer).</summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MarshalledPenEventCallbackInfo {
            public PenEventTypes eventType;
            public PenHandle penHandle;
            public PenStateTypes penState;
            public int size;
            public PenActionTypes penAction;
            public PenActionExitTypes penActionExit;
        }

        public class PenEventCallbackInfo {
            public PenEventTypes eventType;
            public PenStateTypes penState;
            public PenHandle penHandle;
            public int size;
            public PenActionTypes penAction;
            public PenActionExitTypes penActionExit;
            public ulong penSerial;

            public PenEventCallbackInfo(MarshalledPenEventCallbackInfo info, ulong serial) {
                eventType = info.eventType;
                penState = info.penState;
                penHandle = info.penHandle;
                size = info.size;
                penAction = info.penAction;
                penActionExit = info.penActionExit;
                penSerial = serial;
            }

            public override string ToString() {
                return "Event:" + eventType + " Handle:" + (int)penHandle + " SN:" + penSerial + " State:" + penState
                    + " Size:" + size + " Action:" + penAction + " Exit:" + penActionExit;
            }
        }

        // Native code keeps the pointer after registering: hold the delegate as long as the process runs.
        private static PenEvent _penEvent;

        /// <summary>
        /// Starts the library and registers the callback for all pen events.
        /// </summary>
        internal static int RegisterEventCallback(PenEvent penEvent) {
            _penEvent = penEvent;
            PulseNativeAPI.pcLibraryInit(false);
            return PulseNativeAPI.pcRegisterEventCallback(penEvent);
        }
    }
}

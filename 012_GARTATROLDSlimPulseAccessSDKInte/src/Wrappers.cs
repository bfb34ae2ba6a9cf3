/*
 * Internal wrappers that turn PulseNativeAPI calls into managed results. Many return true only
 * when the native call returns 0, and the readers return null on failure. PenInfo finds pens and
 * assembles a HardwarePen, Dfu wraps the detach and download steps, PenData pulls files and
 * properties and sends LSP commands, and WeddingRing reads and writes a GUID. Only PenData holds
 * state: a dictionary that keeps LSP callbacks reachable while native code may still call them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace GARTATRO.LDSlim.PulseAccessSDK.Interop {
    /// <summary>Finding pens and reading what they hold.</summary>
    internal static class PenInfo {
        internal static int GetConnectedPenCount() {
            return PulseNativeAPI.pcGetPenCount();
        }

        /// <summary>Reads the pen's id, firmware and penlet count (and penlets); null when the pen does not answer.</summary>
        internal static HardwarePen GetPenInfo(PenHandle penHandle, bool withPenlets) {
            // Three checks can fail the whole read: a zero id, or a non-zero status from the
            // version call or the count call. Because || short-circuits, a later native call runs
            // only after the earlier ones pass.
            ulong id = PulseNativeAPI.pcGetPenId(penHandle);
            MarshalledVersionData version = new MarshalledVersionData();
            int count = 0;
            if (id == 0 || PulseNativeAPI.pcGetVersionInfo(penHandle, version) != 0 || PulseNativeAPI.pcGetPenletCount(penHandle, ref count) != 0) {
                return null;
            }
            HardwarePen pen = new HardwarePen { PenHandle = penHandle, PenID = id, FirmwareVersion = version.FirmwareVersion, PenletCount = count };
            // With withPenlets false, Penlets stays null. With it true, one failing
            // pcGetPenletItem drops the whole pen. For example, with count 3 and item 1 failing,
            // the result is null rather than a one-item list.
            if (withPenlets) {
                pen.Penlets = new List<HardwarePenlet>();
                for (int i = 0; i < count; i++) {
                    MarshalledPenletData data = new MarshalledPenletData();
                    if (PulseNativeAPI.pcGetPenletItem(penHandle, i, data) != 0) {
                        return null;
                    }
                    // The native ClassName is stored as UniqueID.
                    pen.Penlets.Add(new HardwarePenlet { FullPath = data.FullPath, UniqueID = data.ClassName, PenletName = data.PenletName });
                }
            }
            return pen;
        }

        internal static bool SetupDeviceNotification() {
            return PulseNativeAPI.pcSetupDeviceNotification(true);
        }

        internal static bool UnSetupDeviceNotification() {
            return PulseNativeAPI.pcUnSetupDeviceNotification();
        }

        /// <summary>Starts a search; attached pens and FindCompleted come as events.</summary>
        internal static bool FindPulse() {
            return PulseNativeAPI.pcFindPulse();
        }
    }

    internal static class Dfu {
        internal static bool DetachDevice(PenHandle penHandle) {
            return PulseNativeAPI.pcDfuDetach(penHandle, false) == 0;
        }

        internal static bool DownLoad(PenHandle penHandle, string firmwareFile) {
            return PulseNativeAPI.pcDfuDownload(penHandle, firmwareFile) == 0;
        }
    }

    internal static class PenData {
        // pcLSPCommand answers later, from its own thread: each pen's last callback stays referenced.
        private static readonly Dictionary<PenHandle, PulseNativeAPI.LSPCommandCallback> _lspCallbacks = new Dictionary<PenHandle, PulseNativeAPI.LSPCommandCallback>();

        internal static bool GetChangeList(PenHandle penHandle, ref ulong time, string destFile) {
            return PulseNativeAPI.pcGetChangeList(penHandle, ref time, destFile) == 0;
        }

        internal static bool GetPenData(PenHandle penHandle, string penletClassName, ref ulong time, string destFile) {
            return PulseNativeAPI.pcGetPenData(penHandle, penletClassName, ref time, destFile) == 0;
        }

        internal static bool LSPCommand(PenHandle penHandle, string classNameOrGuid, string command, PulseNativeAPI.LSPCommandCallback callback, IntPtr userData) {
            lock (_lspCallbacks) {
                _lspCallbacks[penHandle] = callback;
            }
            // The callback is stored before the native call, so it is already referenced when
            // native code can first invoke it.
            return PulseNativeAPI.pcLSPCommand(penHandle, classNameOrGuid, command, callback, userData) == 0;
        }

        internal static bool GetPenProperty(PenHandle penHandle, int property, ref string value) {
            // A 4096-char buffer whose capacity is passed as the limit. The size written back by
            // the native call is not used for the result, and value stays unchanged on failure.
            StringBuilder store = new StringBuilder(4096);
            int size = 0;
            if (PulseNativeAPI.pcGetPenProperty(penHandle, property, store, store.Capacity, ref size) != 0) {
                return false;
            }
            value = store.ToString();
            return true;
        }

        internal static bool SetPenProperty(PenHandle penHandle, int property, string value) {
            // A null value is passed with length 0. Otherwise the length counts the string's
            // chars.
            return PulseNativeAPI.pcSetPenProperty(penHandle, property, value, value == null ? 0 : value.Length) == 0;
        }

        internal static bool GetDebugRamList(PenHandle penHandle, string file) {
            return PulseNativeAPI.pcGetDebugRamList(penHandle, file) == 0;
        }
    }

    /// <summary>The wedding ring is a GUID held on the pen as its 16 bytes.</summary>
    internal static class WeddingRing {
        internal static string GetWeddingRing(PenHandle penHandle) {
            // 16 bytes of unmanaged memory, freed in the finally block on every path, including
            // the early null return.
            IntPtr buffer = Marshal.AllocHGlobal(16);
            try {
                if (PulseNativeAPI.pcGetWeddingRing(penHandle, buffer) != 0) {
                    return null;
                }
                byte[] bytes = new byte[16];
                Marshal.Copy(buffer, bytes, 0, 16);
                // Guid(byte[]) and ToByteArray in SetWeddingRing use the same byte order, so a
                // ring that is written reads back as the same string.
                return new Guid(bytes).ToString();
            } finally {
                Marshal.FreeHGlobal(buffer);
            }
        }

        internal static bool SetWeddingRing(PenHandle penHandle, string ring) {
            Guid guid;
            // A string that does not parse as a GUID returns false without calling native code.
            return Guid.TryParse(ring, out guid) && PulseNativeAPI.pcSetWeddingRing(penHandle, guid.ToByteArray()) == 0;
        }
    }
}

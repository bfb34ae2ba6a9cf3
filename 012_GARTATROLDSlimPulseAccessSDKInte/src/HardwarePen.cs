/*
 * Plain data holders for a pen and its penlets, plus fixed-size ANSI layouts that native calls
 * fill in. GetPenInfo reads MarshalledVersionData and MarshalledPenletData and copies their
 * strings into a HardwarePen and its HardwarePenlet list. CopyFrom lets an existing HardwarePen
 * object take over another pen's values.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GARTATRO.LDSlim.PulseAccessSDK.Interop {
    /// <summary>A pen as read from the native library.</summary>
    public class HardwarePen {
        public PenHandle PenHandle { get; set; }
        public ulong PenID { get; set; }
        public string FirmwareVersion { get; set; }
        /// <summary>65535 for a pen in DFU state.</summary>
        public int PenletCount { get; set; }
        /// <summary>Null unless read with the penlets.</summary>
        public List<HardwarePenlet> Penlets { get; set; }

        /// <summary>
        /// Copies every property. Penlets is assigned by reference and not cloned, so later changes
        /// to that list through either object show in both.
        /// </summary>
        public void CopyFrom(HardwarePen pen) {
            PenHandle = pen.PenHandle;
            PenID = pen.PenID;
            FirmwareVersion = pen.FirmwareVersion;
            PenletCount = pen.PenletCount;
            Penlets = pen.Penlets;
        }
    }

    public class HardwarePenlet {
        public string FullPath { get; set; }
        public string UniqueID { get; set; }
        public string PenletName { get; set; }
    }

    /// <summary>
    /// Sequential layout with ByValTStr fields. The native side sees three inline ANSI arrays of
    /// 64, 64 and 260 chars in this order. A string is cut on marshalling to fit its array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class MarshalledPenletData {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string ClassName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string PenletName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string FullPath;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class MarshalledVersionData {
        /// <summary>
        /// One inline 32-char ANSI field. pcGetVersionInfo fills it, and GetPenInfo copies it into
        /// FirmwareVersion.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string FirmwareVersion;
    }

    // Declared by PulseNativeAPI; no member of these is read here.
    [StructLayout(LayoutKind.Sequential)] public class MarshalledPenTypeInfo { }
    [StructLayout(LayoutKind.Sequential)] public class MarshalledPenBatteryData { }
    [StructLayout(LayoutKind.Sequential)] public class MarshalledPenMemoryData { }
    [StructLayout(LayoutKind.Sequential)] public class PulseVersionInfo { }
}

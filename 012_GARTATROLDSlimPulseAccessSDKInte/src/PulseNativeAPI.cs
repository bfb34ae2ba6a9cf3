/*
 * Declares the exported functions of one native pen library as static P/Invoke stubs, so managed
 * wrappers can call them directly. Every stub uses ANSI string marshalling and SetLastError, so
 * Marshal.GetLastWin32Error returns the native error code right after a call. Results come back as
 * a bool or Int32 return value, or the library fills a caller-supplied StringBuilder, ref variable
 * or marshalled class object. Most calls take a PenHandle that names the pen. pcLibraryInit and
 * pcLibraryDeInit pair up as start and stop calls, and so do the two notification calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace GARTATRO.LDSlim.PulseAccessSDK.Interop {
    internal static class PulseNativeAPI {
        #region Constants

        /// <summary>
        /// All entry points bind to this one file name. Windows looks for it through its usual DLL
        /// search on the first call to any stub, so a missing file shows up as DllNotFoundException
        /// at that call.
        /// </summary>
        private const string PULSE_DLL_NAME = "PulseAccessSdk.dll";

        #endregion

        /// <summary>
        /// Initializes the library
        /// </summary>
        /// <param name="noOBEXConnect">if set to <c>true</c> [no obex connect].</param>
        /// <returns></returns>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool pcLibraryInit(bool noOBEXConnect);

        /// <summary>
        /// De-Initializes the library
        /// </summary>
        /// <returns></returns>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool pcLibraryDeInit();
        /// <summary>
        /// bool arguments and results here marshal as a four-byte Win32 BOOL by default, so any
        /// nonzero native result reads as true.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool pcSetupDeviceNotification(bool hideWindow);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool pcUnSetupDeviceNotification();
        /// <summary>
        /// Native code calls this with the Cdecl convention. It passes an ANSI buffer, which is
        /// marshalled into a managed string, along with a size and the userData pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LSPCommandCallback(
         [MarshalAs(UnmanagedType.LPStr)] string buffer,
         Int32 size,
         IntPtr userData);

        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int pcRegisterEventCallback(PulsePenConnection.PenEvent pEvent);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool pcFindPulse();
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int pcStartObex(PenHandle penHandle);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int pcStopObex(PenHandle penHandle);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcAbort(PenHandle penHandle, bool quit, Int32 timeout);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetPenCount();

        /// <summary>
        /// The id comes back as a 64-bit unsigned return value rather than a status code, so a
        /// failure can show only in the value itself or in the last-error code.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern ulong pcGetPenId(PenHandle penHandle);
        /// <summary>
        /// The StringBuilder's capacity must be at least size, for example new StringBuilder(4096)
        /// with size 4096. The marshaller sizes the native buffer from the capacity and copies the
        /// ANSI text back up to its first null.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int pcGetPenInfo(PenHandle penHandle,
            [MarshalAs(UnmanagedType.LPStr)]StringBuilder XmlOut,
            int size);
        /// <summary>
        /// The class object goes to native code as a pointer to a marshalled copy. In and Out copy
        /// its fields in before the call and back afterwards, so the caller reads the results from
        /// the same object.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int pcGetPenType(PenHandle penHandle,
            [MarshalAs(UnmanagedType.LPStruct), In, Out] 
            MarshalledPenTypeInfo penTypeInfo);

        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcUsbCyclePort(PenHandle penHandle);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcUsbReset(PenHandle penHandle);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcDfuDetach(PenHandle penHandle, bool argusMode);
        /// <summary>
        /// The path is converted to the current ANSI code page, so characters that code page cannot
        /// represent do not reach native code intact.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcDfuDownload(PenHandle penHandle,[MarshalAs(UnmanagedType.LPStr)]string firmwareFile);

        /// <summary>
        /// The ref argument passes a pointer, so the library can write the count into the caller's
        /// variable.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetPenletCount(PenHandle penHandle, ref Int32 penletCount);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetPenletInfo(PenHandle penHandle, 
            [MarshalAs(UnmanagedType.LPStr)]StringBuilder penletInfo,
            Int32 size);
        /// <summary>
        /// penletInfo is filled in place, as with pcGetPenType. pcUninstallPenlet takes the same
        /// type, so an item read here has the shape that call expects.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetPenletItem(PenHandle penHandle, Int32 penletIndex,
            [MarshalAs(UnmanagedType.LPStruct), In, Out]
            MarshalledPenletData penletInfo);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcInstallPenlet(PenHandle penHandle, 
            [MarshalAs(UnmanagedType.LPStr)]string penletPath, Int32 timeout);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcUninstallPenlet(PenHandle penHandle,
            [MarshalAs(UnmanagedType.LPStruct), In, Out]
            MarshalledPenletData penletInfo);

        /// <summary>
        /// time is passed by pointer, so the library reads the caller's value and can overwrite it
        /// before returning.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetChangeList(PenHandle penHandle, ref ulong time, [MarshalAs(UnmanagedType.LPStr)]string destFile);

        /// <summary>
        /// pcGetPenData handles time the same way as pcGetChangeList and also takes a class name
        /// string.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetPenData(PenHandle penHandle, 
            [MarshalAs(UnmanagedType.LPStr)]string penletClassName,
            ref ulong time,
            [MarshalAs(UnmanagedType.LPStr)]string destFile);

        /// <summary>
        /// The marshaller keeps the callback delegate alive only for the duration of this call. If
        /// the library calls it later, the caller must hold a reference, or the garbage collector
        /// may reclaim it while native code still holds the pointer.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcLSPCommand(PenHandle penHandle, 
            [MarshalAs(UnmanagedType.LPStr)]string classNameOrGuid,
            [MarshalAs(UnmanagedType.LPStr)]string command,
            LSPCommandCallback callback,
            IntPtr userData);
        /// <summary>
        /// Battery, memory and version data come back in the passed object, like pcGetPenType.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetBatteryStatus(PenHandle penHandle,
                    [MarshalAs(UnmanagedType.LPStruct), In, Out]
            MarshalledPenBatteryData batteryData);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetMemoryStatus(PenHandle penHandle,
                    [MarshalAs(UnmanagedType.LPStruct), In, Out]
            MarshalledPenMemoryData memorydata);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetVersionInfo(PenHandle penHandle,
                    [MarshalAs(UnmanagedType.LPStruct), In, Out]
            MarshalledVersionData versionInfo);

        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetRtcTime (PenHandle penHandle, ref ulong time);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetUserTime (PenHandle penHandle, ref ulong time);

        /// <summary>
        /// The array goes in as a pointer to its first byte with no length argument, so its size
        /// must already match what the library reads.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcSetWeddingRing(PenHandle penHandle, byte[] p_szWeddingRing);
        /// <summary>
        /// The raw address is passed unchanged, so the caller must supply memory that is valid and
        /// large enough and must free it afterwards.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetWeddingRing(PenHandle penHandle, IntPtr p_guid);

        /// <summary>
        /// iStoreSize gives p_Store's capacity. p_iPenProperySize is passed by pointer so the
        /// library can report a size back.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetPenProperty(PenHandle p_iPenHandle, Int32 iPropery, [MarshalAs(UnmanagedType.LPStr)]StringBuilder p_Store, Int32 iStoreSize, ref Int32 p_iPenProperySize);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcSetPenProperty(PenHandle p_iPenHandle, Int32 iPropery, [MarshalAs(UnmanagedType.LPStr)]string p_PenProperty, Int32 iPenProperySize);

        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcPenCommand(PenHandle penHandle, [MarshalAs(UnmanagedType.LPStr)]string szCommand);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetDebugRam(PenHandle penHandle, [MarshalAs(UnmanagedType.LPStr)]string szDebugFile);
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcGetDebugRamList(PenHandle penHandle, [MarshalAs(UnmanagedType.LPStr)]string szDebugFile);

        /// <summary>
        /// pcVersion takes no PenHandle. The StringBuilder has no MarshalAs, but it still marshals
        /// as ANSI because of CharSet.Ansi, and verLen must not exceed its capacity.
        /// </summary>
        [DllImport(PULSE_DLL_NAME, CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern Int32 pcVersion(
                    [MarshalAs(UnmanagedType.LPStruct), In, Out]
            PulseVersionInfo versionInfo,
            StringBuilder szVer, 
            Int32 verLen);
    }
}

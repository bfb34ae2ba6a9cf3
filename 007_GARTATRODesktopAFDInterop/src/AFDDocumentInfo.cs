/*
 * Exposes the document-info functions exported by afpdocument_win32_dyn.dll as public static
 * methods that take the native handle as their first argument. The class holds no state of its
 * own; the native object behind the handle holds everything. A caller gets a handle from create or
 * load, reads text fields into StringBuilder buffers, sets text fields from strings, and reads or
 * sets page and copy numbers. It can save through a write callback and finally releases the handle
 * with destroy. Only create and load check for failure; every other wrapper passes the native
 * result straight back.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace GARTATRO.Desktop.AFD.Interop
{
    public sealed class AFDDocumentInfo
    {
        /// <summary>
        /// SetLastError = true on every import makes the runtime store the native last-error value
        /// right after each call, which is what lets create and load read it with
        /// Marshal.GetLastWin32Error. CharSet.Ansi makes string and StringBuilder arguments cross
        /// as single-byte ANSI text.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDDocumentInfoPtr diCreate();

        /// <summary>
        /// The handle is passed by reference, so the native side receives the address of the
        /// caller's variable and can change that variable as well as free the object behind it.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void diDestroy(ref AFDDocumentInfoPtr documentInfo);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diIsDirty(AFDDocumentInfoPtr documentInfo);
 
        /// <summary>
        /// String getters of this shape copy text into a caller-supplied StringBuilder, and
        /// buffersize tells the native side how many characters it may write. The bool result,
        /// marshaled by default as a four-byte Win32 BOOL, is the native success flag.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diGetFileType(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diGetAFDVersion(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diGetInfoVersion(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diGetGUID(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diGetTargetURI(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diGetOwner(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diGetTitle(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diGetAuthor(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diGetBackgrounds(AFDDocumentInfoPtr documentInfo, StringBuilder result, int buffersize);
 
        /// <summary>
        /// Page numbers cross as unsigned 64-bit values, and no range check happens on the managed
        /// side.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern UInt64 diGetPageStart(AFDDocumentInfoPtr documentInfo);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern UInt64 diGetPageStop(AFDDocumentInfoPtr documentInfo);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int diGetCurrentCopy(AFDDocumentInfoPtr documentInfo);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int diGetTotalCopies(AFDDocumentInfoPtr documentInfo);
 
        /// <summary>
        /// Takes no flag argument, so from managed code the dirty state can only be set, never
        /// cleared.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void diSetDirty(AFDDocumentInfoPtr documentInfo);
 
        /// <summary>
        /// String setters receive a null-terminated ANSI copy of the .NET string for the duration
        /// of the call, and return the native success flag.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetFileType(AFDDocumentInfoPtr documentInfo, string value);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetAFDVersion(AFDDocumentInfoPtr documentInfo, string value);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetInfoVersion(AFDDocumentInfoPtr documentInfo, string value);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetGUID(AFDDocumentInfoPtr documentInfo, string value);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetTargetURI(AFDDocumentInfoPtr documentInfo, string value);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetOwner(AFDDocumentInfoPtr documentInfo, string value);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetTitle(AFDDocumentInfoPtr documentInfo, string value);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetAuthor(AFDDocumentInfoPtr documentInfo, string value);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetBackgrounds(AFDDocumentInfoPtr documentInfo, string value);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetPageStart(AFDDocumentInfoPtr documentInfo, UInt64 pageStart);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetPageStop(AFDDocumentInfoPtr documentInfo, UInt64 pageStop);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetCurrentCopy(AFDDocumentInfoPtr documentInfo, int currentCopy);
 
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool diSetTotalCopies(AFDDocumentInfoPtr documentInfo, int totalCopies);
 
        /// <summary>
        /// userData is an opaque pointer passed along with the callback; the managed side never
        /// reads it. The load wrapper treats a zero handle from this call as failure.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDDocumentInfoPtr diLoad(AFDCommon.AnotoReadFunc readFunc, IntPtr userData);
 
        /// <summary>
        /// Unlike the setters, this returns an int status rather than a bool.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int diSave(AFDDocumentInfoPtr documentInfo, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData);

        #region AFDDocumentInfo Wrappers

        /// <summary>
        /// Allocates a new native document-info object and returns its handle, which the caller
        /// owns and releases with destroy. A zero handle becomes a Win32Exception carrying the
        /// error code stored after diCreate.
        /// </summary>
        public static AFDDocumentInfoPtr create()
        {
            AFDDocumentInfoPtr documentInfo = diCreate();
            if (IntPtr.Zero == documentInfo)
            {
                // The stored last-error value must be read before any other P/Invoke call with
                // SetLastError runs, because that call would overwrite it.
                int hr = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(hr);
            }
            else
            {
                return documentInfo;
            }
        }

        /// <summary>
        /// Frees the native object. Pass the same variable that holds the handle, because the
        /// native side may update it through the reference.
        /// </summary>
        public static void destroy(ref AFDDocumentInfoPtr documentInfo)
        {
            diDestroy(ref documentInfo);
        }

        /// <summary>
        /// Returns the native dirty flag unchanged.
        /// </summary>
        public static bool isDirty(AFDDocumentInfoPtr documentInfo)
        {
            return diIsDirty(documentInfo);
        }

        /// <summary>
        /// Every string getter forwards its arguments untouched. The caller must size the builder
        /// first, for example new StringBuilder(256) with buffersize 256, and must check the
        /// returned flag before using the text.
        /// </summary>
        public static bool getFileType(
            AFDDocumentInfoPtr documentInfo,
            StringBuilder resultString,
            int buffersize
            )
        {
            return diGetFileType(documentInfo, resultString, buffersize);
        }

        public static bool getAFDVersion(
            AFDDocumentInfoPtr documentInfo, 
            StringBuilder resultString, 
            int buffersize
            )
        {
            return diGetAFDVersion(documentInfo, resultString, buffersize);
        }

        public static bool getInfoVersion(
            AFDDocumentInfoPtr documentInfo, 
            StringBuilder resultString, 
            int buffersize
            )
        {
            return diGetInfoVersion(documentInfo, resultString, buffersize);
        }

        public static bool getGUID(
            AFDDocumentInfoPtr documentInfo, 
            StringBuilder resultString, 
            int buffersize
            )
        {
            return diGetGUID(documentInfo, resultString, buffersize);
        }

        public static bool getTargetURI(
            AFDDocumentInfoPtr documentInfo, 
            StringBuilder resultString, 
            int buffersize
            )
        {
            return diGetTargetURI(documentInfo, resultString, buffersize);
        }

        public static bool getOwner(
            AFDDocumentInfoPtr documentInfo, 
            StringBuilder resultString, 
            int buffersize
            )
        {
            return diGetOwner(documentInfo, resultString, buffersize);
        }

        public static bool getTitle(
            AFDDocumentInfoPtr documentInfo, 
            StringBuilder resultString, 
            int buffersize
            )
        {
            return diGetTitle(documentInfo, resultString, buffersize);
        }

        public static bool getAuthor(
            AFDDocumentInfoPtr documentInfo, 
            StringBuilder resultString, 
            int buffersize
            )
        {
            return diGetAuthor(documentInfo, resultString, buffersize);
        }

        public static bool getBackgrounds(
            AFDDocumentInfoPtr documentInfo, 
            StringBuilder resultString, 
            int buffersize
            )
        {
            return diGetBackgrounds(documentInfo, resultString, buffersize);
        }

        /// <summary>
        /// Returns the raw native value. No error value is checked here, so this method alone
        /// cannot tell a failure from a real page number.
        /// </summary>
        public static UInt64 getPageStart(AFDDocumentInfoPtr documentInfo)
        {
            return diGetPageStart(documentInfo);
        }

        public static UInt64 getPageStop(AFDDocumentInfoPtr documentInfo)
        {
            return diGetPageStop(documentInfo);
        }

        /// <summary>
        /// Copy numbers are plain int values returned without interpretation.
        /// </summary>
        public static int getCurrentCopy(AFDDocumentInfoPtr documentInfo)
        {
            return diGetCurrentCopy(documentInfo);
        }

        public static int getTotalCopies(AFDDocumentInfoPtr documentInfo)
        {
            return diGetTotalCopies(documentInfo);
        }

        /// <summary>
        /// Marks the object dirty, so a later isDirty call reflects the change.
        /// </summary>
        public static void setDirty(AFDDocumentInfoPtr documentInfo)
        {
            diSetDirty(documentInfo);
        }

        /// <summary>
        /// Forwards the string unchanged. Null or empty input is handled, if at all, by the native
        /// function.
        /// </summary>
        public static bool setFileType(AFDDocumentInfoPtr documentInfo, string value)
        {
            return diSetFileType(documentInfo, value);
        }

        public static bool setAFDVersion(AFDDocumentInfoPtr documentInfo, string value)
        {
            return diSetAFDVersion(documentInfo, value);
        }

        public static bool setInfoVersion(AFDDocumentInfoPtr documentInfo, string value)
        {
            return diSetInfoVersion(documentInfo, value);
        }

        public static bool setGUID(AFDDocumentInfoPtr documentInfo, string value)
        {
            return diSetGUID(documentInfo, value);
        }

        public static bool setTargetURI(AFDDocumentInfoPtr documentInfo, string value)
        {
            return diSetTargetURI(documentInfo, value);
        }

        public static bool setOwner(AFDDocumentInfoPtr documentInfo, string value)
        {
            return diSetOwner(documentInfo, value);
        }

        public static bool setTitle(AFDDocumentInfoPtr documentInfo, string value)
        {
            return diSetTitle(documentInfo, value);
        }

        public static bool setAuthor(AFDDocumentInfoPtr documentInfo, string value)
        {
            return diSetAuthor(documentInfo, value);
        }

        public static bool setBackgrounds(AFDDocumentInfoPtr documentInfo, string value)
        {
            return diSetBackgrounds(documentInfo, value);
        }

        /// <summary>
        /// Start and stop are set by separate calls, so nothing here checks that start stays at or
        /// below stop.
        /// </summary>
        public static bool setPageStart(AFDDocumentInfoPtr documentInfo, UInt64 pageStart)
        {
            return diSetPageStart(documentInfo, pageStart);
        }

        public static bool setPageStop(AFDDocumentInfoPtr documentInfo, UInt64 pageStop)
        {
            return diSetPageStop(documentInfo, pageStop);
        }

        /// <summary>
        /// No check ties currentCopy to totalCopies or rejects negative values; both pass through
        /// as given.
        /// </summary>
        public static bool setCurrentCopy(AFDDocumentInfoPtr documentInfo, int currentCopy)
        {
            return diSetCurrentCopy(documentInfo, currentCopy);
        }

        public static bool setTotalCopies(AFDDocumentInfoPtr documentInfo, int totalCopies)
        {
            return diSetTotalCopies(documentInfo, totalCopies);
        }

        /// <summary>
        /// Builds an object from data that readFunc supplies. The delegate is marshaled as a
        /// function pointer that the garbage collector does not track, so the caller keeps a
        /// managed reference to it at least until the call returns. Failure raises a Win32Exception
        /// in the same way as create.
        /// </summary>
        public static AFDDocumentInfoPtr load(AFDCommon.AnotoReadFunc readFunc, IntPtr userData)
        {
            AFDDocumentInfoPtr documentInfo = diLoad(readFunc, userData);
            if (IntPtr.Zero == documentInfo)
            {
                int hr = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(hr);
            }
            else
            {
                return documentInfo;
            }
        }

        /// <summary>
        /// Writes the object through writeFunc, with userData passed along. The int status is
        /// returned without inspection, so the caller decides what each value means.
        /// </summary>
        public static int save(AFDDocumentInfoPtr documentInfo, AFDCommon.AnotoWriteFunc writeFunc, IntPtr userData)
        {
            return diSave(documentInfo, writeFunc, userData);
        }
        #endregion
    }
}

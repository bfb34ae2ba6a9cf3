/*
 * Wraps a native page-template library through P/Invoke, with each public static method forwarding
 * a template handle and its arguments to one exported function. A template is made with create or
 * createCopy, and then queried, changed, or used to save and load its graphics, area and property
 * collections. Afterwards it is released with destroy. Only create and createCopy turn a zero
 * handle into a Win32Exception built from the last native error. The other wrappers hand bool
 * results, ints and handles straight back, so callers must check them. Text getters fill a
 * StringBuilder whose size the caller sets.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFD.Interop
{
    /// <summary>
    /// Holds no fields or state: the handle returned by create or createCopy is the only link
    /// between calls, and every other method takes it as its first argument.
    /// </summary>
    public sealed class AFDPageTemplate
    {
        // 1; constructors, destructors etc as needed
        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPageTemplatePtr
            ptCreate(int pageNbr, int width, int height, bool hasPattern,
                     string basePath, string areafile, string gfxfile, bool locked,
                     AFDCoreDocPtr parentAFD);

        /// <summary>
        /// The handle is passed by reference, so anything the native function writes into it
        /// reaches the caller's variable.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void
            ptDestroy(ref AFDPageTemplatePtr pT);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPageTemplatePtr
            ptCreateCopy(AFDPageTemplatePtr pT);

        //  2; save collections
        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptSaveGraphicsCollection(AFDPageTemplatePtr pT, AFDGfxCollectionPtr gC);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptSaveAreaCollection(AFDPageTemplatePtr pT, AFDAreaCollectionPtr aC);

        /// <summary>
        /// fileSuffix is a StringBuilder, so it is marshalled as a writable buffer rather than the
        /// read-only string the load counterpart takes.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptSavePropertyCollection(AFDPageTemplatePtr pT, AFDPropertyCollectionPtr pC,
                                     StringBuilder fileSuffix);
        #region P/Invoke Methods

        // 3; load collections
        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDGfxCollectionPtr
            ptLoadGraphicsCollection(AFDPageTemplatePtr pT);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDAreaCollectionPtr
            ptLoadAreaCollection(AFDPageTemplatePtr pT);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPropertyCollectionPtr
            ptLoadPropertyCollection(AFDPageTemplatePtr pT, string fileSuffix);

        //  4; get methods
        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int
            ptGetWidth(AFDPageTemplatePtr pT);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int
            ptGetHeight(AFDPageTemplatePtr pT);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int
            ptGetPageNbr(AFDPageTemplatePtr pT);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptIsLocked(AFDPageTemplatePtr pT);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptHasPattern(AFDPageTemplatePtr pT);

        /// <summary>
        /// The caller supplies a StringBuilder and passes its capacity in sizeBuf, so the native
        /// side is told how many characters fit. The bool reports success, and the same
        /// buffer-and-size pattern holds for the getters that follow.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "ptGetAreaFileName",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptGetAreaFileName(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf);

        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "ptGetGfxFileName",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptGetGfxFileName(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf);

        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "ptGetBasePath",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptGetBasePath(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf);

        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "ptGetAbsoluteAreaFileName",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptGetAbsoluteAreaFileName(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf);

        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "ptGetAbsoluteGfxFileName",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptGetAbsoluteGfxFileName(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf);

        // 5; set methods
        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptSetWidth(AFDPageTemplatePtr pT, int width);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptSetHeight(AFDPageTemplatePtr pT, int height);

        [DllImport("afpdocument_win32_dyn.dll",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptSetHasPattern(AFDPageTemplatePtr pT, bool hasPattern);

        /// <summary>
        /// Setter strings go in as read-only ANSI text, unlike the StringBuilder buffers of the
        /// matching getters.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "ptSetBasePath",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptSetBasePath(AFDPageTemplatePtr pT, string fileName);

        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "ptSetAreaFileName",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptSetAreaFileName(AFDPageTemplatePtr pT, string fileName);

        [DllImport("afpdocument_win32_dyn.dll", EntryPoint = "ptSetGfxFileName",
            CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool
            ptSetGfxFileName(AFDPageTemplatePtr pT, string fileName);

        #endregion

        #region public static methods

        /// <summary>
        /// Forwards every argument unchanged and only adds failure handling, so values such as a
        /// negative width or height are not checked here.
        /// </summary>
        public static AFDPageTemplatePtr create (
            int pageNbr, int width, int height, bool hasPattern, string basePath,
            string areafile, string gfxfile, bool locked, AFDCoreDocPtr parentAFD)
        {
            AFDPageTemplatePtr pT =
                ptCreate(pageNbr, width, height, hasPattern, basePath, areafile, 
                         gfxfile, locked, parentAFD);

            // The check must follow the native call directly, since the next P/Invoke declared
            // with SetLastError would overwrite the saved error code. For example, a zero handle
            // with saved error 2 throws Win32Exception(2), whose message is the system text for
            // that code.
            if (pT == IntPtr.Zero)
            {
                int error = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(error);
            }
            else
            {
                return(pT);
            }
        }


        /// <summary>
        /// No zero check is made here; the caller's variable is passed by reference so the native
        /// function can update it.
        /// </summary>
        public static void destroy ( ref AFDPageTemplatePtr pT )
        {
            ptDestroy(ref pT);
        }

        /// <summary>
        /// Uses the same failure rule as create: a zero copy handle becomes a Win32Exception
        /// carrying the saved last error.
        /// </summary>
        public static AFDPageTemplatePtr createCopy(AFDPageTemplatePtr pT)
        {
            AFDPageTemplatePtr ptC = ptCreateCopy(pT);
            if (ptC == IntPtr.Zero)
            {
                int error = Marshal.GetLastWin32Error();
                throw new System.ComponentModel.Win32Exception(error);
            }
            else
            {
                return(ptC);
            }
        }

        // 2; save collections
        public static bool saveGraphicsCollection(AFDPageTemplatePtr pT, AFDGfxCollectionPtr gC)
        {
            // The save wrappers return the native bool unchanged and never read the last error, so
            // a false result raises no exception.
            bool ret = ptSaveGraphicsCollection(pT, gC);
            return (ret);
        }

        public static bool saveAreaCollection(AFDPageTemplatePtr pT, AFDAreaCollectionPtr aC)
        {
            bool ret = ptSaveAreaCollection(pT, aC);
            return (ret);
        }

        public static bool savePropertyCollection
            (AFDPageTemplatePtr pT, AFDPropertyCollectionPtr pC, StringBuilder fileSuffix)
        {
            bool ret = ptSavePropertyCollection(pT, pC, fileSuffix);
            return (ret);
        }
 
        // 3; load collections
        public static AFDGfxCollectionPtr loadGraphicsCollection(AFDPageTemplatePtr pT)
        {
            // The load wrappers return the native collection handle as is, and a zero handle is
            // not turned into an exception.
            AFDGfxCollectionPtr gC = ptLoadGraphicsCollection(pT);
            return (gC);
        }

        public static AFDAreaCollectionPtr loadAreaCollection(AFDPageTemplatePtr pT)
        {
            AFDAreaCollectionPtr aC = ptLoadAreaCollection(pT);
            return (aC);
        }

        public static AFDPropertyCollectionPtr loadPropertyCollection
             (AFDPageTemplatePtr pT, string fileSuffix)
        {
            // A zero handle is handed back as a zero AFDPropertyCollectionPtr, so callers can
            // detect failure only by comparing the result with IntPtr.Zero.
            AFDPropertyCollectionPtr pC = ptLoadPropertyCollection(pT, fileSuffix);
            if (pC == IntPtr.Zero)
                return((AFDPropertyCollectionPtr)(IntPtr.Zero));
            else
                return (pC);
        }


        // 4; get methods
        public static int getWidth(AFDPageTemplatePtr pT)
        {
            // The getters keep no managed copy, so each call asks the native template again.
            return ptGetWidth(pT);
        }

        public static int getHeight(AFDPageTemplatePtr pT)
        {
            return ptGetHeight(pT);
        }

        public static int getPageNbr(AFDPageTemplatePtr pT)
        {
            return ptGetPageNbr(pT);
        }

        public static bool isLocked(AFDPageTemplatePtr pT)
        {
            return ptIsLocked(pT);
        }

        public static bool hasPattern(AFDPageTemplatePtr pT)
        {
            return ptHasPattern(pT);
        }

        /// <summary>
        /// sizeBuf should not exceed the buffer's capacity; for example, pass new
        /// StringBuilder(260) together with 260.
        /// </summary>
        public static bool getAreaFileName(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf)
        {
            return ptGetAreaFileName(pT, fileNameBuf, sizeBuf);
        }

        public static bool getGfxFileName(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf)
        {
            return ptGetGfxFileName(pT, fileNameBuf, sizeBuf);
        }

        public static  bool getBasePath(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf)
        {
            return ptGetBasePath(pT, fileNameBuf, sizeBuf);
        }

        public static bool getAbsoluteAreaFileName(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf)
        {
            return ptGetAbsoluteAreaFileName(pT, fileNameBuf, sizeBuf);
        }

        public static bool getAbsoluteGfxFileName(AFDPageTemplatePtr pT, StringBuilder fileNameBuf, int sizeBuf)
        {
            return ptGetAbsoluteGfxFileName(pT, fileNameBuf, sizeBuf);
        }

         
        // 5; set methods
        public static bool setWidth(AFDPageTemplatePtr pT, int width)
        {
            // Each setter returns the native bool and does no range check of its own, so any int
            // reaches the native library unchanged.
            return ptSetWidth(pT, width);
        }

        public static bool setHeight(AFDPageTemplatePtr pT, int height)
        {
            return ptSetHeight(pT, height);
        }

        public static bool setHasPattern(AFDPageTemplatePtr pT, bool hasPattern)
        {
            return ptSetHasPattern(pT, hasPattern);
        }

        public static bool setBasePath(AFDPageTemplatePtr pT, string fileName)
        {
            return ptSetBasePath(pT, fileName);
        }

        public static bool setAreaFileName(AFDPageTemplatePtr pT, string fileName)
        {
            return ptSetAreaFileName(pT, fileName);
        }

        public static bool setGfxFileName(AFDPageTemplatePtr pT, string fileName)
        {
            return ptSetGfxFileName(pT, fileName);
        }

        #endregion
    }
}

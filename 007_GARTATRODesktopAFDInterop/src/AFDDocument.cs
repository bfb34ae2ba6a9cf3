/*
 * Binds the exports of a native document library through P/Invoke and wraps them in static methods
 * that take and return its opaque handle types. A document handle from CreateNewDoc or Open is the
 * first argument to most wrappers, and Close takes it by reference. Many wrappers turn a native
 * failure value (a zero handle, AFDCommon.ANOTO_ERROR, AFDCommon.ANOTO_PA_INVALID or false) into a
 * Win32Exception built from Marshal.GetLastWin32Error. Others hand the raw native result back
 * unchecked. Wrappers that move data to or from a local file wrap its path in a temporary handle
 * from stdFileCreate and destroy that handle before returning. The license helpers walk a license
 * directory with a file iterator that the caller carries from LoadFirstLicense to LoadNextLicense.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;

namespace GARTATRO.Desktop.AFD.Interop {
    /// <summary>
    /// Holds only static members. Every extern below uses the same library, ANSI string marshaling
    /// and SetLastError=true, so a wrapper can read the failing call's error code with
    /// Marshal.GetLastWin32Error.
    /// </summary>
    public sealed class AFDDocument {

        /// <summary>
        /// Creates a file handle for a path inside the document through a file context handle.
        /// FileHandleCreate returns the result without checking it.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDAnotoFilePtr affcCreateFile(AFDFileContextPtr fContextptr, string AFDInternalFilePath);

        /// <summary>
        /// The destination comes first and the source second, the same order fileCopy uses. Both
        /// are file handles, so a local path must first be wrapped with stdFileCreate.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 fileMove(AFDAnotoFilePtr fDestPtr, AFDAnotoFilePtr fSrcPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 fileRemoveRecursive(AFDAnotoFilePtr fFolderPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 fileCopy(AFDAnotoFilePtr fDestPtr, AFDAnotoFilePtr fSrcPtr);

        /// <summary>
        /// Wraps a plain path in a native file handle. Every caller in this class releases that
        /// handle with fileDestroy once the operation that needed it has returned.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDAnotoFilePtr stdFileCreate(string izFileName);

        /// <summary>
        /// fileIteratorGetNext returns the next entry, fileIteratorEnd reports exhaustion and
        /// fileIteratorDestroy releases the iterator. The license helpers below use them in that
        /// order.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDAnotoFileIteratorPtr fileCreateFileIterator(AFDAnotoFilePtr filePtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDAnotoFilePtr fileIteratorGetNext(AFDAnotoFileIteratorPtr fItr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool fileIteratorEnd(AFDAnotoFileIteratorPtr fItr);

        /// <summary>
        /// Takes the iterator by ref, so the native side can write back into the caller's variable,
        /// as fileDestroy and docClose can with theirs.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern void fileIteratorDestroy(ref AFDAnotoFileIteratorPtr fItr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern void fileDestroy(ref AFDAnotoFilePtr filePtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool fileIsDirectory(AFDAnotoFilePtr filePtr);

        /// <summary>
        /// Returns a pointer to a native ANSI string rather than a marshaled string. Callers
        /// convert it with Marshal.PtrToStringAnsi and do not free it.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern IntPtr fileGetFileName(AFDAnotoFilePtr filePtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDAnotoFilePtr docCreateLicenseDir(AFDAnotoDocumentPtr docPtr);

        /// <summary>
        /// The docType argument is passed as the fixed value 1 by both CreateNewDoc and Open.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDAnotoDocumentPtr docCreateNewDoc(string filePath, Int32 docType);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDAnotoDocumentPtr docOpen(string filePath, Int32 docType);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docSave(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docClose(ref AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docIsLocked(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern void docLock(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern void docUnLock(AFDAnotoDocumentPtr docPtr);

        /// <summary>
        /// The StringBuilder is marshaled as an ANSI buffer. SetPatternFilename passes the caller's
        /// builder straight through.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        internal static extern bool docSetPatternFilename(AFDAnotoDocumentPtr docPtr, StringBuilder buffer);

        [DllImport("afpdocument_win32_dyn.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, SetLastError = true)]
        internal static extern bool docSetReservedPatternPages(AFDAnotoDocumentPtr docPtr,int patternPages);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docAddPageTemplateVerbose(AFDAnotoDocumentPtr docPtr, Int32 pageNumber, string basePath, string areaFile, string gfxFile, Int32 width, Int32 height, bool hasPattern);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDPageTemplatePtr docGetReferenceToPageTemplate(AFDAnotoDocumentPtr docPtr, Int32 pageNumber);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docAddPageTemplate(AFDAnotoDocumentPtr docPtr, Int32 pageNumber, Int32 width, Int32 height, bool hasPattern);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docGetReservedPatternPages(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDPageInstancePtr docCreatePageInstance(AFDAnotoDocumentPtr docPtr, Int32 page, Int32 copy);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDPageInstancePtr docCreatePageInstanceFromPA(AFDAnotoDocumentPtr docPtr, UInt64 pageAddress);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docDeletePageTemplate(AFDAnotoDocumentPtr docPtr, Int32 pagenumber, bool useVerbosePageSetting);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docAddPARange(AFDAnotoDocumentPtr docPtr, UInt64 paStart, UInt64 paEnd);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docDeletePARange(AFDAnotoDocumentPtr docPtr, UInt64 paEnd);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docAddLayoutResource(AFDAnotoDocumentPtr docPtr, String destName, AFDAnotoFilePtr filePtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docDeleteLayoutResource(AFDAnotoDocumentPtr docPtr, String sourceName);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docAddUserData(AFDAnotoDocumentPtr docPtr, String destName, AFDAnotoFilePtr sourcePtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docDeleteUserData(AFDAnotoDocumentPtr docPtr, String sourceName);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDDocumentInfoPtr docGetReferenceToInfo(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDCoreDocPtr docGetReferenceToAFD(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docGetNumberOfPageTemplates(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docGetTotalNumberOfPageInstances(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docGetNumberOfCopies(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docGetNumberOfPatternPageTemplates(AFDAnotoDocumentPtr docPtr);

        /// <summary>
        /// Both page-address bounds come back through ref parameters. GetPABoundingBox zeroes them
        /// whenever the status is not ANOTO_OK.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docGetPABoundingBox(AFDAnotoDocumentPtr docPtr, ref UInt64 pullPALow, ref UInt64 pullPAHigh);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docGetPageSizeBoundingBox(AFDAnotoDocumentPtr docPtr, ref Int32 width, ref Int32 height);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docGetPageNumberFromPA(AFDAnotoDocumentPtr docPtr, UInt64 PA, ref Int32 pageNumber, ref Int32 copy);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern UInt64 docGetPAFromPageAndCopy(AFDAnotoDocumentPtr docPtr, Int32 pageNumber, Int32 copy);

        /// <summary>
        /// Fills a caller-supplied ANSI buffer whose capacity is given in bufferSize.
        /// getPatternFilename sizes that buffer with AFDCommon.MAX_BUFFER_SIZE.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docGetPatternFilename(AFDAnotoDocumentPtr docPtr, StringBuilder result, Int32 bufferSize);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern Int32 docCopyFromAFDLayoutResource(AFDAnotoDocumentPtr docPtr, String sourcePath, String destPath);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docCopyUserData(AFDAnotoDocumentPtr docPtr, String srcPath, String destPath);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docSaveStrokes(AFDAnotoDocumentPtr docPtr, UInt64 PA, AFDStrokeCollectionPtr strokes, UInt64 penID);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docAddLicense(AFDAnotoDocumentPtr docPtr, String licenseFilename, bool verifyAndSetGUID);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docRemoveLicense(AFDAnotoDocumentPtr docPtr, String licenseUniqueID);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docRemoveAllLicenses(AFDAnotoDocumentPtr docPtr);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDLicensePtr docLoadLicense(AFDAnotoDocumentPtr docPtr, String licenseUniqueID);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDLicensePtr docLoadFirstLicense(AFDAnotoDocumentPtr docPtr, ref AFDDirectoryHandle dirHandle);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern AFDLicensePtr docLoadNextLicense(AFDAnotoDocumentPtr docPtr, AFDDirectoryHandle dirHandle);

        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern void docDestroyDirHandle(AFDAnotoDocumentPtr docPtr, ref AFDDirectoryHandle dirHandle);

        /// <summary>
        /// Takes two source documents and one destination document, plus a pen ID and a page
        /// address. Merge adds exception handling around this call.
        /// </summary>
        [DllImport("afpdocument_win32_dyn.dll", CharSet=System.Runtime.InteropServices.CharSet.Ansi, SetLastError=true)]
        internal static extern bool docMerge(AFDAnotoDocumentPtr docSrcPtr, AFDAnotoDocumentPtr docSrc2Ptr, AFDAnotoDocumentPtr docDestPtr, UInt64 penID, UInt64 PA);

        #region Wrapper Methods

        /// <summary>
        /// The ref parameter lets the native side update the caller's copy of the handle when it
        /// releases it.
        /// </summary>
        public static void FileDestroyHandle(ref AFDAnotoFilePtr filePtr)
        {
            fileDestroy(ref filePtr);
        }

        public static Int32 FileRemoveRecursive(AFDAnotoFilePtr filePtr)
        {
            return fileRemoveRecursive(filePtr);
        }

        /// <summary>
        /// A zero handle yields an empty string without any native call. Otherwise the native
        /// string is copied into a managed string, which is null if the native side returns a zero
        /// pointer.
        /// </summary>
        public static String FileGetFileName(AFDAnotoFilePtr filePtr)
        {
            if (filePtr == IntPtr.Zero)
                return "";
            return Marshal.PtrToStringAnsi(fileGetFileName(filePtr));
        }

        /// <summary>
        /// An existing file is either deleted or refused before any native call. With overwrite
        /// false, the existing file is left untouched and an IOException is thrown. With overwrite
        /// true, the file is deleted first and then created anew by docCreateNewDoc.
        /// </summary>
        public static AFDAnotoDocumentPtr CreateNewDoc(string filePath, bool overwrite)
        {
            if (File.Exists(filePath))
            {
                if (overwrite)
                    File.Delete(filePath);
                else
                    throw new IOException("Unable to create '" + filePath + "'. File already exists.");
            }
            AFDAnotoDocumentPtr doc = AFDDocument.docCreateNewDoc(filePath, 1);
            // A zero handle means creation failed. A nonzero last error becomes the exception's
            // code, and a zero last error gets a fixed message instead, because there is no code
            // to report.
            if (doc == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                if (errorCode != 0)
                    throw new Win32Exception(errorCode);
                throw new Win32Exception("An unknown Anoto Error occured.");
            }
            return doc;
        }

        public static AFDAnotoDocumentPtr Open(string filePath)
        {
            // Uses the same fixed type 1 as CreateNewDoc. A zero handle throws with whatever last
            // error code is recorded, with no fallback message.
            AFDAnotoDocumentPtr doc = AFDDocument.docOpen(filePath, 1);
            if (doc == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return doc;
        }

        public static Int32 Save(AFDAnotoDocumentPtr docPtr)
        {
            // Only the ANOTO_ERROR value throws. Any other status is handed back to the caller
            // unchanged.
            Int32 result = docSave(docPtr);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static bool Close(ref AFDAnotoDocumentPtr docPtr)
        {
            // The native call receives the handle by ref. A false result throws only while the
            // handle is still nonzero afterwards. For example, if the handle comes back as zero
            // with a false result, the method returns false and throws nothing; the same happens
            // if a zero handle was passed in.
            bool result = docClose(ref docPtr);
            if (docPtr != IntPtr.Zero && result == false)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        /// <summary>
        /// IsLocked, Lock and UnLock pass straight through with no error check. The two void calls
        /// report no failure to the caller at all.
        /// </summary>
        public static bool IsLocked(AFDAnotoDocumentPtr docPtr)
        {
            return docIsLocked(docPtr);
        }

        public static void Lock(AFDAnotoDocumentPtr docPtr)
        {
            docLock(docPtr);
        }

        public static void UnLock(AFDAnotoDocumentPtr docPtr)
        {
            docUnLock(docPtr);
        }

        /// <summary>
        /// This wrapper and the next two return the native result unchecked. Unlike Save,
        /// AddPageTemplateVerbose does not turn ANOTO_ERROR into an exception, so callers must test
        /// its status themselves.
        /// </summary>
        public static bool SetPatternFilename(AFDAnotoDocumentPtr docPtr, StringBuilder buffer)
        {
            return docSetPatternFilename(docPtr, buffer);
        }

        public static bool SetReservedPatternPages(AFDAnotoDocumentPtr docPtr,int patternPages)
        {
            return docSetReservedPatternPages(docPtr, patternPages);
        }

        public static Int32 AddPageTemplateVerbose(AFDAnotoDocumentPtr docPtr, Int32 pageNumber, string basePath, string areaFile, string gfxFile, Int32 width, Int32 height, bool hasPattern)
        {
            return docAddPageTemplateVerbose(docPtr, pageNumber, basePath, areaFile, gfxFile, width, height, hasPattern);
        }

        public static AFDPageTemplatePtr GetReferenceToPageTemplate(AFDAnotoDocumentPtr docPtr, Int32 pageNumber)
        {
            // A zero template handle throws Win32Exception with the last error code.
            AFDPageTemplatePtr result = docGetReferenceToPageTemplate(docPtr, pageNumber);
            if (result == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static Int32 AddPageTemplate(AFDAnotoDocumentPtr docPtr, Int32 pageNumber, Int32 width, Int32 height, bool hasPattern)
        {
            return docAddPageTemplate(docPtr, pageNumber, width, height, hasPattern);
        }

        public static Int32 GetReservedPatternPages(AFDAnotoDocumentPtr docPtr)
        {
            // ANOTO_ERROR throws, so a count returned from here is never that value.
            Int32 result = docGetReservedPatternPages(docPtr);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static AFDPageInstancePtr CreatePageInstance(AFDAnotoDocumentPtr docPtr, Int32 page, Int32 copy)
        {
            // The page and copy arguments select the instance. A zero handle from the native side
            // throws.
            AFDPageInstancePtr result = docCreatePageInstance(docPtr, page, copy);
            if (result == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static AFDPageInstancePtr CreatePageInstanceFromPA(AFDAnotoDocumentPtr docPtr, UInt64 pageAddress)
        {
            // Works like CreatePageInstance, but the instance is chosen by a single page address
            // instead of a page and copy pair.
            AFDPageInstancePtr result = docCreatePageInstanceFromPA(docPtr, pageAddress);
            if (result == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        /// <summary>
        /// DeletePageTemplate, AddPARange and DeletePARange return their bool result without
        /// throwing on false. DeletePARange takes only the end of a range, matching its native
        /// signature.
        /// </summary>
        public static bool DeletePageTemplate(AFDAnotoDocumentPtr docPtr, Int32 pagenumber, bool useVerbosePageSetting)
        {
            return docDeletePageTemplate(docPtr, pagenumber, useVerbosePageSetting);
        }

        public static bool AddPARange(AFDAnotoDocumentPtr docPtr, UInt64 paStart, UInt64 paEnd)
        {
            return docAddPARange(docPtr, paStart, paEnd);
        }

        public static bool DeletePARange(AFDAnotoDocumentPtr docPtr, UInt64 paEnd)
        {
            return docDeletePARange(docPtr, paEnd);
        }

        public static Int32 AddLayoutResource(AFDAnotoDocumentPtr docPtr, String destName, String sourceName)
        {
            // The local source path is wrapped in a temporary file handle. That handle is
            // destroyed right after the add call and before the status is checked, so it is
            // released on both success and failure.
            AFDAnotoFilePtr filePtr = stdFileCreate(sourceName);
            Int32 result = docAddLayoutResource(docPtr, destName, filePtr);
            fileDestroy(ref filePtr);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static Int32 DeleteLayoutResource(AFDAnotoDocumentPtr docPtr, String sourceName)
        {
            // Only ANOTO_ERROR throws. Any other status is returned.
            Int32 result = docDeleteLayoutResource(docPtr, sourceName);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static Int32 AddUserData(AFDAnotoDocumentPtr docPtr, String destName, String sourceName)
        {
            // Follows the same temporary-handle sequence as AddLayoutResource, but hands the file
            // to docAddUserData under destName.
            AFDAnotoFilePtr filePtr = stdFileCreate(sourceName);
            Int32 result = docAddUserData(docPtr, destName, filePtr);
            fileDestroy(ref filePtr);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static Int32 DeleteUserData(AFDAnotoDocumentPtr docPtr, String sourceName)
        {
            Int32 result = docDeleteUserData(docPtr, sourceName);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static AFDDocumentInfoPtr GetReferenceToInfo(AFDAnotoDocumentPtr docPtr)
        {
            // A zero handle throws. A nonzero result is returned as is, for use with other
            // wrappers.
            AFDDocumentInfoPtr result = docGetReferenceToInfo(docPtr);
            if (result == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static AFDCoreDocPtr GetReferenceToAFD(AFDAnotoDocumentPtr docPtr)
        {
            // A zero handle throws Win32Exception with the last error code.
            AFDCoreDocPtr result = docGetReferenceToAFD(docPtr);
            if (result == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static Int32 GetTotalNumberOfPageInstances(AFDAnotoDocumentPtr docPtr)
        {
            // This counter and the next two throw on ANOTO_ERROR, so none of them ever returns
            // that value as a count.
            Int32 result = docGetTotalNumberOfPageInstances(docPtr);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static Int32 GetNumberOfPageTemplates(AFDAnotoDocumentPtr docPtr)
        {
            Int32 result = docGetNumberOfPageTemplates(docPtr);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static Int32 GetNumberOfCopies(AFDAnotoDocumentPtr docPtr)
        {
            Int32 result = docGetNumberOfCopies(docPtr);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static Int32 GetPABoundingBox(AFDAnotoDocumentPtr docPtr, ref UInt64 pullPALow, ref UInt64 pullPAHigh)
        {
            // Unlike most wrappers here, failure does not throw. Any status other than ANOTO_OK
            // zeroes both bounds and is returned. For example, a failing call gives the caller low
            // = 0, high = 0 along with the failing status.
            Int32 result = docGetPABoundingBox(docPtr, ref pullPALow, ref pullPAHigh);
            if(result != AFDCommon.ANOTO_OK) {
                pullPALow = 0;
                pullPAHigh = 0;
            }
            return result;
        }

        public static Int32 GetPageSizeBoundingBox(AFDAnotoDocumentPtr docPtr, ref Int32 width, ref Int32 height)
        {

            // The width and height come back through ref. When the status is ANOTO_ERROR the
            // method throws after the native call has already had its chance to write them.
            Int32 result = docGetPageSizeBoundingBox(docPtr, ref width, ref height);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static Int32 GetPageNumberFromPA(AFDAnotoDocumentPtr docPtr, UInt64 PA, ref Int32 pageNumber, ref Int32 copy)
        {
            // Maps a page address back to its page number and copy through the two ref outputs.
            // ANOTO_ERROR throws.
            Int32 result = docGetPageNumberFromPA(docPtr, PA, ref pageNumber, ref copy);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static UInt64 GetPAFromPageAndCopy(AFDAnotoDocumentPtr docPtr, Int32 pageNumber, Int32 copy)
        {
            // Works in the reverse direction of GetPageNumberFromPA. The 64-bit result is compared
            // against ANOTO_PA_INVALID rather than an Int32 status.
            UInt64 result = docGetPAFromPageAndCopy(docPtr, pageNumber, copy);
            if (result == AFDCommon.ANOTO_PA_INVALID)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static String getPatternFilename(AFDAnotoDocumentPtr docPtr)
        {
            // A new StringBuilder starts empty, and its capacity is passed as the buffer size so
            // the native side knows how much it may write.
            StringBuilder result = new StringBuilder(AFDCommon.MAX_BUFFER_SIZE);

            // The bool result is ignored. On failure the method returns whatever the buffer holds,
            // which is an empty string if nothing was written.
            docGetPatternFilename(docPtr, result, result.Capacity);

            return result.ToString();
        }

        public static Int32 CopyFromAFDLayoutResource(AFDAnotoDocumentPtr docPtr, String sourcePath, String destPath)
        {
            // Only ANOTO_ERROR throws. Any other status is returned.
            Int32 result = docCopyFromAFDLayoutResource(docPtr, sourcePath, destPath);
            if (result == AFDCommon.ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static bool copyUserData(AFDAnotoDocumentPtr docPtr, String srcPath, String destPath)
        {
            // False throws, so a value returned from here is always true. SaveStrokes and the
            // three license wrappers below follow the same rule.
            bool result = docCopyUserData(docPtr, srcPath, destPath);
            if (!result)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static bool SaveStrokes(AFDAnotoDocumentPtr docPtr, UInt64 PA, AFDStrokeCollectionPtr strokes, UInt64 penID)
        {
            // The stroke collection handle and pen ID are passed to the native side unchanged.
            bool result = docSaveStrokes(docPtr, PA, strokes, penID);
            if (!result)
            {
            	int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static bool AddLicense(AFDAnotoDocumentPtr docPtr, String licenseFilename, bool verifyAndSetGUID)
        {
            // The verifyAndSetGUID flag is forwarded as is. A false result throws Win32Exception
            // with the last error code.
            bool result = docAddLicense(docPtr, licenseFilename, verifyAndSetGUID);
            if (!result)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static bool RemoveLicense(AFDAnotoDocumentPtr docPtr, String licenseUniqueID)
        {
            bool result = docRemoveLicense(docPtr, licenseUniqueID);
            if (!result)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static bool RemoveAllLicenses(AFDAnotoDocumentPtr docPtr)
        {
            bool result = docRemoveAllLicenses(docPtr);
            if (!result)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static AFDLicensePtr LoadLicense(AFDAnotoDocumentPtr docPtr, String licenseUniqueID)
        {
            // Unlike LoadFirstLicense and LoadNextLicense, which return the native result
            // directly, this wrapper throws when the license handle is zero.
            AFDLicensePtr result = docLoadLicense(docPtr, licenseUniqueID);
            if (result == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                throw new Win32Exception(errorCode);
            }
            return result;
        }

        public static AFDAnotoFilePtr FileHandleCreate(AFDFileContextPtr cPtr, string InternalAFDPath)
        {
            // The returned file handle is passed through unchecked.
            return AFDDocument.affcCreateFile(cPtr, InternalAFDPath);
        }

        public static int FileMoveFromAFDToLocal(AFDAnotoFilePtr srcAnotoFilePtr, string LocalDestFile)
        {
            // A zero source returns 0 without creating a destination handle or calling the native
            // side.
            if (srcAnotoFilePtr.typedPointer == IntPtr.Zero)
                return 0;

            // Temporary handle for the local destination. fileMove takes it first and the source
            // second.
            AFDAnotoFilePtr localDestFilePtr = AFDDocument.stdFileCreate(LocalDestFile);

            Int32 result = AFDDocument.fileMove(localDestFilePtr, srcAnotoFilePtr);

            // Only the temporary destination handle is destroyed. The source handle stays with the
            // caller, and the native status is returned unchecked.
            AFDDocument.fileDestroy(ref localDestFilePtr);

            return result;
        }

        /// <summary>
        /// Follows the same sequence as FileMoveFromAFDToLocal, but through fileCopy: a zero source
        /// returns 0, and the temporary destination handle is destroyed after the copy.
        /// </summary>
        public static int FileCopyFromAFDToLocal(AFDAnotoFilePtr srcAnotoFilePtr, string LocalDestFile)
        {
            if (srcAnotoFilePtr.typedPointer == IntPtr.Zero)
                return 0;

            AFDAnotoFilePtr localDestFilePtr = AFDDocument.stdFileCreate(LocalDestFile);

            Int32 result = AFDDocument.fileCopy(localDestFilePtr, srcAnotoFilePtr);

            AFDDocument.fileDestroy(ref localDestFilePtr);

            return result;
        }

        /// <summary>
        /// A zero handle reports false (not a directory) without calling into the native library.
        /// </summary>
        public static bool IsFileDirectory(AFDAnotoFilePtr filePtr)
        {
            if (filePtr.typedPointer == IntPtr.Zero)
                return false;

            return AFDDocument.fileIsDirectory(filePtr);
        }

        /// <summary>
        /// The four iterator wrappers pass straight through with no error checks.
        /// </summary>
        public static AFDAnotoFileIteratorPtr FileCreateFileIterator(AFDAnotoFilePtr fPtr)
        {
            return AFDDocument.fileCreateFileIterator(fPtr);
        }

        public static AFDAnotoFilePtr FileIteratorGetNext(AFDAnotoFileIteratorPtr fItr)
        {
            return AFDDocument.fileIteratorGetNext(fItr);
        }

        public static bool FileIteratorEnd(AFDAnotoFileIteratorPtr fItr)
        {
            return AFDDocument.fileIteratorEnd(fItr);
        }

        public static void FileIteratorDestroy(ref AFDAnotoFileIteratorPtr fItr)
        {
            AFDDocument.fileIteratorDestroy(ref fItr);
        }

		/// <summary>
		/// Starts a walk over the document's license directory and returns the license for the
		/// first entry. The iterator is left in dirHandle for LoadNextLicense. No failure in this
		/// walk throws; each one yields a zero license handle instead.
		/// </summary>
		public static AFDLicensePtr LoadFirstLicense(AFDAnotoDocumentPtr docPtr, ref AFDAnotoFileIteratorPtr dirHandle)
		{
			// Native handle for the license directory. If it is zero, the method returns before
			// any iterator is created, leaving dirHandle as the caller passed it.
			GARTATRO.Desktop.AFD.Interop.AFDAnotoFilePtr filePtr = AFDDocument.docCreateLicenseDir(docPtr);

			if (filePtr.typedPointer == IntPtr.Zero)
				return (AFDLicensePtr)IntPtr.Zero;

			// Stored in the caller's dirHandle so LoadNextLicense continues from the same
			// position.
			dirHandle = AFDDocument.fileCreateFileIterator(filePtr);

			if (dirHandle != IntPtr.Zero)
			{
				// Only the first entry is examined. If it is a directory, the result is zero while
				// the iterator stays open in dirHandle, so a zero return does not by itself end
				// the walk.
				AFDAnotoFilePtr fFilePtr = AFDDocument.fileIteratorGetNext(dirHandle);

				if (!AFDDocument.fileIsDirectory(fFilePtr))
				{
					// The entry's file name is used as the license ID for docLoadLicense. The
					// loaded handle is returned unchecked, so a failed load also shows up as zero.
					String fileName = Marshal.PtrToStringAnsi(AFDDocument.fileGetFileName(fFilePtr));

					AFDLicensePtr licensePtr = AFDDocument.docLoadLicense(docPtr, fileName);

					return licensePtr;
				}
				else
					return (AFDLicensePtr)IntPtr.Zero;
			}
			else
				return (AFDLicensePtr)IntPtr.Zero;
		}

		/// <summary>
		/// Continues the walk started by LoadFirstLicense. When the iterator is exhausted, it is
		/// destroyed through the ref parameter and zero is returned. Nowhere else in these two
		/// methods is the iterator released, so a walk stopped earlier leaves the iterator for the
		/// caller to release with FileIteratorDestroy.
		/// </summary>
		public static AFDLicensePtr LoadNextLicense(AFDAnotoDocumentPtr docPtr, ref AFDAnotoFileIteratorPtr dirHandle)
		{
			if (dirHandle != IntPtr.Zero)
			{
				if (AFDDocument.fileIteratorEnd(dirHandle))
				{
					AFDDocument.fileIteratorDestroy(ref dirHandle);

					return (AFDLicensePtr)IntPtr.Zero;
				}
				else
				{

					// Advances exactly one entry per call, so each call yields at most one
					// license.
					AFDAnotoFilePtr filePtr = AFDDocument.fileIteratorGetNext(dirHandle);

					// A directory entry yields zero while the iterator remains open, the same
					// result as a failed load or the end of the walk.
					if (!AFDDocument.fileIsDirectory(filePtr))
					{
						String fileName = Marshal.PtrToStringAnsi(AFDDocument.fileGetFileName(filePtr));

						AFDLicensePtr licensePtr = AFDDocument.docLoadLicense(docPtr, fileName);

						return licensePtr;

					}
					else
						return (AFDLicensePtr)IntPtr.Zero;
				}
			}
			else
				return (AFDLicensePtr)IntPtr.Zero;
		}

		/// <summary>
		/// Passes both handles to the native side. The directory handle goes by ref, so the native
		/// side can update the caller's variable.
		/// </summary>
		public static void DestroyDirHandle(AFDAnotoDocumentPtr docPtr, ref AFDDirectoryHandle dirHandle)
		{
			AFDDocument.docDestroyDirHandle(docPtr, ref dirHandle);
		}

		public static bool Merge(AFDAnotoDocumentPtr docSrcPtr, AFDAnotoDocumentPtr docSrc2Ptr, AFDAnotoDocumentPtr docDestPtr, UInt64 penID, UInt64 PA)
		{
			bool result;
			// Any managed exception raised while making the native call, such as a failure to load
			// the library or to find the entry point, is caught and reported as false. A false
			// return from the native side itself throws Win32Exception instead. So a false result
			// from this method means the call did not complete, and true means the native merge
			// returned true.
			try
			{
				result = AFDDocument.docMerge(docSrcPtr, docSrc2Ptr, docDestPtr, penID, PA);
			}
			catch (Exception)
			{
				return false;
			}
			if (!result)
			{
				int errorCode = Marshal.GetLastWin32Error();
				throw new Win32Exception(errorCode);
			}
			return result;
		}

		#endregion

		/// <summary>
		/// The private constructor keeps this static-only class from being instantiated.
		/// </summary>
		private AFDDocument()
		{
		}
	}
}

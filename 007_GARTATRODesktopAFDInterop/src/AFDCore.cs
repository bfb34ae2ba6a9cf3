using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using GARTATRO.Desktop.AFD.Interop;


namespace GARTATRO.Desktop.AFD.Interop
{
    /// <summary>
    /// This class holds all the extern definitions for the Anoto Core Image calls.
    /// </summary>
    public sealed class AFDCore
    {
        /// <summary>
        /// The DLL name this class is referencing, for dllimports.
        /// </summary>
        private const string AFP_DLL_NAME = "afpdocument_win32_dyn.dll";

        /// <summary>
        /// The return value for a ERROR from the Native C libs.
        /// </summary>
        private const int ANOTO_ERROR = -1;

        /// <summary>
        /// The capacity used for file name buffers.
        /// </summary>
        private const int MAX_STRING_BUFFER_SIZE = 255;

        private AFDCore()
        {
        }

        #region "Core Document Interface afDocumentcorelInterface.h"

        /// <summary>
        /// Creates a new file AFD context, the actual file will not be written to disk until
        /// the SaveInfo function is performed.
        /// </summary>
        /// <param name="path">the file path to save the document to.</param>
        /// <returns>AFDCoreDocPtr or NULL (in c++)</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdCreateNewAFD", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDCoreDocPtr afdCreateNewAFD(string path);

        /// <summary>
        /// Opens an existing document. The object will hold a complete context, including
        /// all the buffers.
        /// </summary>
        /// <param name="path">the file path to save the document to.</param>
        /// <returns>AFDCoreDocPtr or NULL (in c++)</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdOpen", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDCoreDocPtr afdOpen(string path);

        /// <summary>
        /// Closes the core image structure.
        /// </summary>
        /// <param name="afdPtr">the AFD object to close, or return its resources.</param>
        /// <returns></returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdClose", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void afdClose(AFDCoreDocPtr afdPtr);

        /// <summary>
        /// Returns the file context of the object
        /// </summary>
        /// <param name="coreContext">the AFDCoreDocPtr returned from afdOpen().</param>
        /// <returns></returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdGetFileContext", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDFileContextPtr afdGetFileContext(AFDCoreDocPtr coreContext);

        /// <summary>
        /// Loads the document information, stored in the XML portion of the file.
        /// </summary>
        /// <param name="coreContext">the AFDCoreDocPtr returned from afdOpen().</param>
        /// <returns></returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdLoadInfo", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDDocumentInfoPtr afdLoadInfo(AFDCoreDocPtr coreContext);

        /// <summary>
        /// Saves the document information, stored in the XML portion of the file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="documentPtr">the document pointer, provided by a created or loaded information structure</param>
        /// <returns>zero for success, AFD_ERROR (-1) for error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdSaveInfo", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int afdSaveInfo(AFDCoreDocPtr coreContext, AFDDocumentInfoPtr documentPtr);

        /// <summary>
        /// Saves the license object to a destination file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="licensePtr">the license object.</param>
        /// <param name="destLicenseFilename">the destination filename within the AFD file context.</param>
        /// <returns>zero for success, AFD_ERROR (-1) for error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdSaveLicense", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int afdSaveLicense(AFDCoreDocPtr coreContext, AFDLicensePtr licensePtr, string destLicenseFilename);

        /// <summary>
        /// Loads the document from the mounted AFD file context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <returns></returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdLoadDocumentFromMount", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDAnotoDocumentPtr afdLoadDocumentFromMount(AFDCoreDocPtr coreContext);

        /// <summary>
        /// Load the areas collections from anoto specific file format.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="sourceFilename">the source filename within the AFD file context.</param>
        /// <returns>AFD Areas collection pointer, or NULL if error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdLoadAreasFromFile", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDAreaCollectionPtr afdLoadAreasFromFile(AFDCoreDocPtr coreContext,
                                                                                            string sourceFilename);

        /// <summary>
        /// Load the license from anoto specific file format.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="srcLicenseFilename">the source filename within the AFD file context.</param>
        /// <returns>AFD License pointer, or NULL if error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdLoadLicense", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDLicensePtr afdLoadLicense(AFDCoreDocPtr coreContext,
                                                                                string srcLicenseFilename);

        /// <summary>
        /// Load the graphics elements found in the specific AFD file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="srcGfxFilename">the source filename within the AFD file context.</param>
        /// <returns>AFD Graphics Collection pointer, or NULL if error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdLoadGfxCollectionFromFile", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDGfxCollectionPtr afdLoadGfxCollectionFromFile(AFDCoreDocPtr coreContext,
                                                                                            string srcGfxFilename);

        /// <summary>
        /// Load the properties element found in the specific AFD file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="srcPropertyFilename">the source filename within the AFD file context.</param>
        /// <returns>AFD Properties Collection pointer, or NULL if error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdLoadPropertyCollectionFromFile", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDPropertyCollectionPtr afdLoadPropertyCollectionFromFile(AFDCoreDocPtr coreContext,
                                                                                            string srcPropertyFilename);

        /// <summary>
        /// Writes all the information in the Document information struct, the 
        /// summary information and the processing instruction
        /// collection to that file via an AFD context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="anotoDocPtr">the SX document object.</param>
        /// <returns>zero for success, AFD_ERROR (-1) for error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdSerialzeDocumentToMount", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int afdSerialzeDocumentToMount(AFDCoreDocPtr coreContext,
                                                                AFDAnotoDocumentPtr anotoDocPtr);

        /// <summary>
        /// Saves the area information within the document to the destination filename in the AFD file context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="areasCollectionPtr">the area collection object to save.</param>
        /// <param name="destFilename">the destination filename within the AFD file context.</param>
        /// <returns>true for success, false for failure.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdSaveAreasToFile", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool afdSaveAreasToFile(AFDCoreDocPtr coreContext,
                                                                    AFDAreaCollectionPtr areasCollectionPtr,
                                                                    string destFilename);

        /// <summary>
        /// Saves the Graphics elements found within the document to the destination filename provided
        /// in the AFD file context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="graphicCollectionptr">the Gfx collection object to save.</param>
        /// <param name="srcGfxFilename">the destination filename within the AFD file context.</param>
        /// <returns>true for success, false for failure.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdSaveGfxElementsToFile", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool afdSaveGfxElementsToFile(AFDCoreDocPtr coreContext,
                                                                    AFDGfxCollectionPtr graphicCollectionptr,
                                                                    string srcGfxFilename);

        /// <summary>
        /// Saves the Properties elements found within the document to the destination filename provided
        /// in the AFD file context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="AFDPropertyCollectionPtr">the Properties collection object to save.</param>
        /// <param name="destPropertyFilename">the destination filename within the AFD file context.</param>
        /// <returns>true for success, false for failure.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdSavePropertyCollectionToFile", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool afdSavePropertyCollectionToFile(AFDCoreDocPtr coreContext,
                                                                    AFDPropertyCollectionPtr AFDPropertyCollectionPtr,
                                                                    string destPropertyFilename);

        /// <summary>
        /// Stores a collection of strokes using the given transaction handle.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="strokeCollectionPtr">the stroke collection object to save.</param>
        /// <param name="transactionHandle">The transaction handle for storing the strokes.</param>
        /// <returns>true for success, false for failure.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdStoreStrokes", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool afdStoreStrokes(AFDCoreDocPtr coreContext,
                                                                AFDStrokeCollectionPtr strokeCollectionPtr,
                                                                AFDTransactionHandle transactionHandle);

        /// <summary>
        /// Stores a transaction for the document.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="anotoDocumentPtr">The document written to.</param>
        /// <param name="buffer">a StringBuilder object.</param>
        /// <param name="bufferCapacity">the size of the buffer</param>
        /// <param name="transactionType">the transaction type desired to be performed. For example: STORE_STROKES</param>
        /// <param name="pageNumber">the page number of the document the stroke is located at.</param>
        /// <param name="copyNumber">the copy number for the current print of the page in a Multi-copy pad</param>
        /// <param name="penID">the pen ID for the Anoto Pen.</param>
        /// <param name="timestampLow">the low 32 bits of the timestamp of the transaction centered on the stroke time.</param>
        /// <param name="timestampHigh">the high 32 bits of the timestamp of the transaction centered on the stroke time.</param>
        /// <returns>true for success, false for failure.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdStoreTransaction", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern bool afdStoreTransaction(AFDCoreDocPtr coreContext,
                                                                AFDAnotoDocumentPtr anotoDocumentPtr,
                                                                StringBuilder buffer,
                                                                int bufferCapacity,
                                                                string transactionType,
                                                                int pageNumber,
                                                                int copyNumber,
                                                                ulong penID,
                                                                uint timestampLow,
                                                                uint timestampHigh);

        /// <summary>
        /// Adds the file specified to the resources in the AFD directory
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="destinationPath">the destination path within the AFD file context.</param>
        /// <param name="sourcePath">the source path of the file.</param>
        /// <returns>zero for success, AFD_ERROR (-1) for error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdAddResource", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int afdAddResource(AFDCoreDocPtr coreContext,
                                                    string destinationPath,
                                                    string sourcePath);

        /// <summary>
        /// Copies a resource from the AFD file to the destination path.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="sourcePath">the source path within the AFD file context.</param>
        /// <param name="destinationPath">the destination path of the resource.</param>
        /// <returns>zero for success, AFD_ERROR (-1) for error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdCopyFromAFDResource", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int afdCopyFromAFDResource(AFDCoreDocPtr coreContext,
                                                            string sourcePath,
                                                            string destinationPath);

        /// <summary>
        /// Deletes the resource from the AFD file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="deleteFilename">the filename to delete within the AFD file context.</param>
        /// <returns>zero for success, AFD_ERROR (-1) for error.</returns>
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdDeleteResource", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int afdDeleteResource(AFDCoreDocPtr coreContext,
                                                string deleteFilename);

        // -- afdiGetResourceReadHandles ------------------------------------
        // Finds all resources in the resource folder and gets the file read
        // handle as well as the fileName of all <i>resource</i> files.
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdGetResourceReadHandles", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int afdGetResourceReadHandles(AFDCoreDocPtr coreContext,
                                                                            string folderPathSource,
                                                                            AFDCommon.AnotoReadFunc readCallback,
                                                                            AFDFileReadHandle readHandle);

        // -- afdiGetResourceWriteHandles ------------------------------------
        // Finds all resources in the resource folder and gets the file write
        // handle as well as the fileName of all <i>resource</i> files.
        [DllImport(AFP_DLL_NAME, EntryPoint = "afdGetResourceWriteHandles", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int afdGetResourceWriteHandles(AFDCoreDocPtr coreContext,
                                                                            string folderPathSource,
                                                                            AFDCommon.AnotoWriteFunc writeCallback,
                                                                            AFDFileWriteHandle writeHandle);


        // -- afdiCreateContext ------------------------------------
        // Context handle from file creation step
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcCreateContext", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDFileContextPtr affcCreateContext(string afdPath,
                                                                   int type);

        // -- afdiOpenContext ------------------------------------
        // Context handle from file opening steps
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcOpenContext", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDFileContextPtr affcOpenContext(string afdPath);

        // -- affCloseContext -----------------------------------
        // Close the file context that was created prior
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcCloseContext", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void affcCloseContext(ref AFDFileContextPtr fileContextPtr);

        // -- affcGetReadFunc -------------------------------------
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcGetReadFunc", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDCommon.AnotoReadFunc affcGetReadFunc(AFDFileContextPtr afdContextPtrHandle);

        // -- affcGetWriteFunc -------------------------------------
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcGetWriteFunc", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDCommon.AnotoWriteFunc affcGetWriteFunc(AFDFileContextPtr afdContextPtrHandle);

        // -- affcGetReadFileHandle ---------------------------------
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcGetReadFileHandle", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDFileReadHandle affcGetReadFileHandle(AFDFileContextPtr afdContextPtrHandle,
                                                                       string fileName);

        // -- affcGetWriteFileHandle ---------------------------------
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcGetWriteFileHandle", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDFileWriteHandle affcGetWriteFileHandle(AFDFileContextPtr afdContextPtrHandle,
                                                                         string fileName);

        // -- affcGetStdioContext -----------------------------------------    
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcGetStdioContext", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDStdIOContext affcGetStdioContext(AFDFileContextPtr afdContextPtrHandle);

        // -- affcCloseFileHandle ---------------------------------
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcCloseFileHandle", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void affcCloseFileHandle(AFDFileContextPtr afdContextPtrHandle,
                                                        IntPtr fileHandle);

        // -- affcRemoveFile -------------------------------------
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcRemoveFile", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int affcRemoveFile(AFDFileContextPtr afdContextPtrHandle,
                                                  string filePath);

        // -- affcFindFirst ---------------------------------
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcFindFirst", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern AFDDirectoryHandle affcFindFirst(AFDFileContextPtr afdContextPtrHandle,
                                                                string basePath,
                                                                StringBuilder foundFile);

        // -- affcCloseDir ----------------------------------
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcCloseDir", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern void affcCloseDir(AFDFileContextPtr afdContextPtrHandle,
                                                 AFDDirectoryHandle directoryHandle);

        // -- affcFindNext ----------------------------------
        [DllImport(AFP_DLL_NAME, EntryPoint = "affcFindNext", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern int affcFindNext(AFDFileContextPtr afdContextPtrHandle,
                                                AFDDirectoryHandle directoryHandle,
                                                StringBuilder foundFile);

        #endregion

        #region Core Document Operations

        /// <summary>
        /// Creates a new AFD core image structure that can be used to save or stream a file into an image format.
        ///   NOTE: A exception is thrown if an error occurs, and this method will not return in that case.
        /// </summary>
        /// <param name="path">The path of the AFD file to create.</param>
        /// <returns>An AFDCoreDoc pointer.</returns>
        public static AFDCoreDocPtr CreateNewAFD(string path)
        {
			AFDCoreDocPtr ptr = afdCreateNewAFD(path);
            if (ptr == IntPtr.Zero)
            {
				int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return ptr;
        }

        /// <summary> Opens the AFD core image structure.
        /// </summary>
        /// <param name="path">the file path to save the document to.</param>
        /// <returns>AFDCoreDocPtr or NULL (in c++)</returns>
        public static AFDCoreDocPtr OpenAFD(string path)
        {
			AFDCoreDocPtr ptr = afdOpen(path);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return ptr;
        }

        /// <summary>
        /// This method closes the passed in pointer.
        /// </summary>
        /// <param name="afdPtr"></param>
        public static void CloseAFD(AFDCoreDocPtr afdPtr)
        {
            afdClose(afdPtr);
        }

        /// <summary>
        /// Returns the file context from the object returned by afdOpen.
        /// </summary>
        /// <param name="coreContext">the AFDCoreDocPtr returned from afdOpen().</param>
        /// <returns>The File Context or an exception is thrown.</returns>
        public static AFDFileContextPtr GetFileContext(AFDCoreDocPtr coreContext)
        {
            AFDFileContextPtr ptr = afdGetFileContext(coreContext);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return ptr;
        }


        /// <summary>
        /// Returns the document information, stored in the XML portion of the file.
        /// </summary>
        /// <param name="coreContext">the AFDCoreDocPtr returned from afdOpen().</param>
        /// <returns>A Document Info Pointer or an exception is thrown.</returns>
        public static AFDDocumentInfoPtr LoadInfo(AFDCoreDocPtr coreContext)
        {
			AFDDocumentInfoPtr ptr = afdLoadInfo(coreContext);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return ptr;
        }

        /// <summary>
        /// Saves the document information, stored in the XML portion of the file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="documentPtr">the SX document object.</param>
        /// <returns>zero for success, otherwise an exception is thrown.</returns>
        public static int SaveInfo(AFDCoreDocPtr coreContext, AFDDocumentInfoPtr documentPtr)
        {
			int nValue = afdSaveInfo(coreContext, documentPtr);
            if (nValue == ANOTO_ERROR)
            {
				int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return nValue;
        }

        /// <summary>
        /// Saves the license object to a destination file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="licensePtr">the license object.</param>
        /// <param name="destLicenseFilename">the destination filename within the AFD file context.</param>
        /// <returns>zero for success, otherwise an exception is thrown.</returns>
        public static int SaveLicense(AFDCoreDocPtr coreContext, AFDLicensePtr licensePtr, string destLicenseFilename)
        {
			int nValue = afdSaveLicense(coreContext, licensePtr, destLicenseFilename);
            if (nValue == ANOTO_ERROR)
            {
				int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return nValue;
        }

        /// <summary>
        /// Loads the document from the mounted AFD file context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <returns>a AFDAnotoDocumentPtr object which is valid until you close the AFD or are done using it</returns>
        public static AFDAnotoDocumentPtr LoadDocumentFromMount(AFDCoreDocPtr coreContext)
        {
			AFDAnotoDocumentPtr ptr = afdLoadDocumentFromMount(coreContext);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return ptr;
        }

        /// <summary>
        /// Load the areas collections from anoto specific file format.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="sourceFilename">the source filename within the AFD file context.</param>
        /// <returns>AFD Areas collection pointer, or an exception is thrown.</returns>
        public static AFDAreaCollectionPtr LoadAreasFromFile(AFDCoreDocPtr coreContext, string sourceFilename)
        {
			AFDAreaCollectionPtr ptr = afdLoadAreasFromFile(coreContext, sourceFilename);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return ptr;
        }

        /// <summary>
        /// Loads the license data which is a binary blob.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="srcLicenseFilename">the source filename within the AFD file context.</param>
        /// <returns>AFD License pointer, or an exception is thrown.</returns>
        public static AFDLicensePtr LoadLicense(AFDCoreDocPtr coreContext, string srcLicenseFilename)
        {
			AFDLicensePtr ptr = afdLoadLicense(coreContext, srcLicenseFilename);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return ptr;
        }

        /// <summary>
        /// Load the graphics elements found in the specific AFD file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="srcGfxFilename">the source filename within the AFD file context.</param>
        /// <returns>AFD Graphics Collection pointer, or an exception is thrown.</returns>
        public static AFDGfxCollectionPtr LoadGfxCollectionFromFile(AFDCoreDocPtr coreContext, string srcGfxFilename)
        {
            AFDGfxCollectionPtr ptr = afdLoadGfxCollectionFromFile(coreContext, srcGfxFilename);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return ptr;
        }

        /// <summary>
        /// Load the properties element found in the specific AFD file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="srcPropertyFilename">the source filename within the AFD file context.</param>
        /// <returns>AFD Properties Collection pointer, or an exception is thrown.</returns>
        public static AFDPropertyCollectionPtr LoadPropertyCollectionFromFile(AFDCoreDocPtr coreContext, string srcPropertyFilename)
        {
            AFDPropertyCollectionPtr ptr = afdLoadPropertyCollectionFromFile(coreContext, srcPropertyFilename);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return ptr;
        }

        /// <summary>
        /// Saves all the information in the Document information struct, the 
        /// summary information and the processing instruction
        /// collection to the mounted AFD file context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="anotoDocPtr">the SX document object.</param>
        /// <returns>zero for success, otherwise an exception is thrown.</returns>
        public static int SerialzeDocumentToMount(AFDCoreDocPtr coreContext, AFDAnotoDocumentPtr anotoDocPtr)
        {
            int nValue = afdSerialzeDocumentToMount(coreContext, anotoDocPtr);
            if (nValue == ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return nValue;
        }

        /// <summary>
        /// Saves the area information within the document to the destination filename 
        /// in the AFD file context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="areasCollectionPtr">the area collection object to save.</param>
        /// <param name="destFilename">the destination filename within the AFD file context.</param>
        /// <returns>true for success, false for failure.</returns>
        public static bool SaveAreasToFile(AFDCoreDocPtr coreContext, AFDAreaCollectionPtr areasCollectionPtr,
                                                                                        string destFilename)
        {
            return afdSaveAreasToFile( coreContext, areasCollectionPtr, destFilename);
        }

        /// <summary>
        /// Saves the Graphics elements found within the document to the destination filename provided
        /// in the AFD file context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="graphicCollectionptr">the Gfx collection object to save.</param>
        /// <param name="srcGfxFilename">the destination filename within the AFD file context.</param>
        /// <returns>true for success, false for failure...</returns>
        public static bool SaveGfxElementsToFile(AFDCoreDocPtr coreContext, AFDGfxCollectionPtr graphicCollectionptr,
                                                                                        string srcGfxFilename)
        {
            return afdSaveGfxElementsToFile(coreContext, graphicCollectionptr, srcGfxFilename);
        }

        /// <summary>
        /// Saves the Properties elements found within the document to the destination filename provided
        /// in the AFD file context.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="AFDPropertyCollectionPtr">the Properties collection object to save.</param>
        /// <param name="destPropertyFilename">the destination filename within the AFD file context.</param>
        /// <returns>true for success, false for failure...</returns>
        public static bool SavePropertyCollectionToFile(AFDCoreDocPtr coreContext, AFDPropertyCollectionPtr AFDPropertyCollectionPtr,
                                                                                        string destPropertyFilename)
        {
            return afdSavePropertyCollectionToFile(coreContext, AFDPropertyCollectionPtr, destPropertyFilename);
        }

        /// <summary>
        /// Stores a collection of strokes using the given transaction handle.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="strokeCollectionPtr">the stroke collection object to save.</param>
        /// <param name="transactionHandle">The transaction handle for storing the strokes.</param>
        /// <returns>true for success, false for failure...</returns>
        public static bool StoreStrokes(AFDCoreDocPtr coreContext, AFDStrokeCollectionPtr strokeCollectionPtr,
                                                                    AFDTransactionHandle transactionHandle)
        {
            return afdStoreStrokes(coreContext, strokeCollectionPtr, transactionHandle);
        }

        /// <summary>
        /// Stores a transaction for the document.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="anotoDocumentPtr">The document written to.</param>
        /// <param name="buffer">a StringBuilder object.</param>
        /// <param name="bufferCapacity">the size of the buffer</param>
        /// <param name="transactionType">the transaction type desired to be performed. For example: STORE_STROKES</param>
        /// <param name="pageNumber">the page number of the document the stroke is located at.</param>
        /// <param name="copyNumber">the copy number for the current print of the page in a Multi-copy pad</param>
        /// <param name="penID">the pen ID for the Anoto Pen.</param>
        /// <param name="timestampLow">the low 32 bits of the timestamp of the transaction centered on the stroke time.</param>
        /// <param name="timestampHigh">the high 32 bits of the timestamp of the transaction centered on the stroke time.</param>
        /// <returns>true for success, false for failure...</returns>
        public static bool StoreTransaction(AFDCoreDocPtr coreContext, AFDAnotoDocumentPtr anotoDocumentPtr,
                                                StringBuilder buffer,
                                                int bufferCapacity,
                                                string transactionType,
                                                int pageNumber,
                                                int copyNumber,
                                                ulong penID,
                                                uint timestampLow,
                                                uint timestampHigh)
        {
            return afdStoreTransaction(coreContext, anotoDocumentPtr, buffer, bufferCapacity, transactionType, pageNumber, copyNumber, penID, timestampLow, timestampHigh);

        }

        /// <summary>
        /// Adds the file specified to the resources in the AFD directory
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="destinationPath">the destination path within the AFD file context.</param>
        /// <param name="sourcePath">the source path of the file.</param>
        /// <returns>zero for success, otherwise an exception is thrown.</returns>
        public static int AddResource(AFDCoreDocPtr coreContext, 
                                    string destinationPath, string sourcePath)
        {
            int nValue = afdAddResource(coreContext, destinationPath, sourcePath);
            if (nValue == ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return nValue;
        }

        /// <summary>
        /// Copies a resource from the AFD file to the destination path.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="sourcePath">the source path within the AFD file context.</param>
        /// <param name="destinationPath">the destination path of the resource.</param>
        /// <returns>zero for success, otherwise an exception is thrown.</returns>
        public static int CopyFromAFDResource(AFDCoreDocPtr coreContext, 
                                            string sourcePath, string destinationPath)
        {
            int nValue = afdCopyFromAFDResource(coreContext, sourcePath, destinationPath);
            if (nValue == ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return nValue;
        }

        /// <summary>
        /// Deletes the resource from the AFD file.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="deleteFilename">the filename to delete within the AFD file context.</param>
        /// <returns>zero for success, otherwise an exception is thrown.</returns>
        public static int DeleteResource(AFDCoreDocPtr coreContext, string deleteFilename)
        {
            int nValue = afdDeleteResource(coreContext, deleteFilename);
            if (nValue == ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return nValue;
        }

        /// <summary>
        /// Finds all resources in the resource folder and gets the file read
        /// handle as well as the fileName of all resource files.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="folderPathSource">the folder path to get the files from.</param>
        /// <param name="readCallback">the callback, in native C, to use for native read operations.</param>
        /// <param name="readHandle">the handle returned from GetFileReadHandle().</param>
        /// <returns></returns>
        public static int GetResourceReadHandles(AFDCoreDocPtr coreContext,
                                                                    string folderPathSource,
                                                                    AFDCommon.AnotoReadFunc readCallback,
                                                                    AFDFileReadHandle readHandle)
        {
            int nValue = afdGetResourceReadHandles(coreContext, folderPathSource, readCallback, readHandle);
            if (nValue == ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return nValue;
        }

        /// <summary>
        /// Finds all resources in the resource folder and gets the file write
        /// handle as well as the fileName of all resource files.
        /// </summary>
        /// <param name="coreContext">the context of the file being written too.</param>
        /// <param name="folderPathSource">the folder path to get the files from.</param>
        /// <param name="writeCallback">the callback, in native C, to use for native write operations.</param>
        /// <param name="writeHandle">the handle returned from GetWriteFileHandle().</param>
        /// <returns></returns>
        public static int GetResourceWriteHandles(AFDCoreDocPtr coreContext,
                                                                    string folderPathSource,
                                                                    AFDCommon.AnotoWriteFunc writeCallback,
                                                                    AFDFileWriteHandle writeHandle)
        {
            int nValue = afdGetResourceWriteHandles(coreContext, folderPathSource, writeCallback, writeHandle);
            if (nValue == ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return nValue;
        }

        /// <summary>
        /// This function creates a file context and opens the file at the path specified for writing.
        /// </summary>
        /// <param name="afdPath">The file path of the AFD file to edit.</param>
        /// <returns>An Anoto File Context to open an AFD with, or an exception is thrown if it cannnot be created.</returns>
        public static AFDFileContextPtr CreateFileContext(string afdPath)
        {
			AFDFileContextPtr ptr = affcCreateContext(afdPath, 1); // this mode (second value) == WRITE.
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return ptr;
        }

        /// <summary>
        /// This function creates a file context and opens the file at the path specified for reading.
        /// </summary>
        /// <param name="afdPath">The file path of the AFD file to edit.</param>
        /// <returns>An Anoto File Context to open an AFD with, or an exception is thrown if it cannnot be created.</returns>
        public static AFDFileContextPtr OpenContext(string afdPath)
        {
			AFDFileContextPtr ptr = affcOpenContext(afdPath);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return ptr;
        }

        /// <summary>
        /// Close the file context that was created prior
        /// </summary>
        /// <param name="fileContextPtr">The file context to close.</param>
        public static void CloseContext(AFDFileContextPtr fileContextPtr)
        {
            affcCloseContext(ref fileContextPtr);
        }

        /// <summary>
        /// Returns the read callback for the file context.
        /// </summary>
        /// <param name="afdContextPtrHandle">The file context for the open AFD.</param>
        /// <returns>A function pointer to read bytes.</returns>
        public static AFDCommon.AnotoReadFunc GetReadFunction(AFDFileContextPtr afdContextPtrHandle)
        {
            AFDCommon.AnotoReadFunc readFunc = affcGetReadFunc(afdContextPtrHandle);
            if (readFunc == null)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return readFunc;
        }

        /// <summary>
        /// Returns the write callback for the file context.
        /// </summary>
        /// <param name="afdContextPtrHandle">The file context for the open AFD.</param>
        /// <returns>The function pointer to write bytes.</returns>
        public static AFDCommon.AnotoWriteFunc GetWriteFunc(AFDFileContextPtr afdContextPtrHandle)
        {
            AFDCommon.AnotoWriteFunc writeFunc = affcGetWriteFunc(afdContextPtrHandle);
            if (writeFunc == null)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return writeFunc;
        }

        /// <summary>
        /// Returns the file read handle in order to add to the AFD file.
        /// </summary>
        /// <param name="afdContextPtrHandle">The file context for the open AFD.</param>
        /// <returns></returns>
        public static AFDFileReadHandle GetFileReadHandle(AFDFileContextPtr afdContextPtrHandle, string fileName)
        {
			AFDFileReadHandle ptr = affcGetReadFileHandle(afdContextPtrHandle, fileName);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
			return ptr;
        }

        /// <summary>
        /// Returns the file write handle in order to add to the AFD file.
        /// </summary>
        /// <param name="afdContextPtrHandle">The file context for the open AFD.</param>
        /// <returns></returns>
        public static AFDFileWriteHandle GetWriteFileHandle(AFDFileContextPtr afdContextPtrHandle, string fileName)
        {
			AFDFileWriteHandle ptr = affcGetWriteFileHandle(afdContextPtrHandle, fileName);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return ptr;
        }

        /// <summary>
        /// Retrieves the stdio context handle.
        /// </summary>
        /// <param name="afdContextPtrHandle"></param>
        /// <returns></returns>
        public static AFDStdIOContext GetStdioContext(AFDFileContextPtr afdContextPtrHandle)
        {
            AFDStdIOContext ptr = affcGetStdioContext(afdContextPtrHandle);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return ptr;
        }

        /// <summary>
        /// Closes the read file handle and removes it from use in the AFD file.
        /// </summary>
        /// <param name="afdContextPtrHandle">The file context for the open AFD.</param>
        /// <param name="fileHandle">the file handle for the file you wish to close.</param>
        /// <returns></returns>
        public static void CloseFileHandle(AFDFileContextPtr afdContextPtrHandle, AFDFileReadHandle fileHandle)
        {
            affcCloseFileHandle(afdContextPtrHandle, fileHandle);
        }

        /// <summary>
        /// Closes the write file handle and removes it from use in the AFD file.
        /// </summary>
        /// <param name="afdContextPtrHandle">The file context for the open AFD.</param>
        /// <param name="fileHandle">the file handle for the file you wish to close.</param>
        /// <returns></returns>
        public static void CloseFileHandle(AFDFileContextPtr afdContextPtrHandle, AFDFileWriteHandle fileHandle)
        {
            affcCloseFileHandle(afdContextPtrHandle, fileHandle);
        }

        // -- affcRemoveFile ----------------------------
        // Removes a file from the AFD
        // The filePath is the path to the file you wish to remove from the AFD.
        public static int RemoveFile(AFDFileContextPtr afdContextPtrHandle, string filePath)
        {
            int nValue = affcRemoveFile(afdContextPtrHandle, filePath);
            if (nValue == ANOTO_ERROR)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return nValue;
        }

        // -- affcFindFirst ---------------------------------------------
        // Find first file from "basePath". "foundFile" contains the file
        public static AFDDirectoryHandle FindFirstFile(AFDFileContextPtr contextPtrHandle, string basePath,
                                                       StringBuilder foundFile)
        {
            foundFile.Capacity = MAX_STRING_BUFFER_SIZE;
            AFDDirectoryHandle ptr = affcFindFirst(contextPtrHandle, basePath, foundFile);
            if (ptr == IntPtr.Zero)
            {
                int errorCode = Marshal.GetLastWin32Error();
                // A win32 exception will be thrown which is usable in .NET or C++/CLI
                throw new Win32Exception(errorCode);
            }
            return ptr;
        }

        // -- affcCloseDir ----------------------------------------------
        public static void CloseDir(AFDFileContextPtr contextPtrHandle, AFDDirectoryHandle directoryHandle)
        {
            affcCloseDir(contextPtrHandle, directoryHandle);
        }

        // -- affcFindNext ---------------------------------------------
        // Find next file in "directoryHandle". "foundFile" contains the file.
        // Returns ANOTO_EOF if end of directory.
        public static int FindNextFile(AFDFileContextPtr contextPtrHandle, AFDDirectoryHandle directoryHandle,
                                       StringBuilder foundFile)
        {
            foundFile.Capacity = MAX_STRING_BUFFER_SIZE;
            return affcFindNext(contextPtrHandle, directoryHandle, foundFile);
        }

        #endregion // Core Document Operations


    }
}

/*
 * Owns one open native AFD document and gives the rest of the program typed access to its info,
 * page templates, page instances, transactions, licences, file system and user data. A document is
 * obtained only through LoadDocument or CreateDocument, which open the native handle and pass it
 * to the private constructor. The handle must then be released with CloseDocument or Dispose. Save
 * writes modified document info before saving the document itself. Static helpers instead work on
 * files by path, listing page addresses that carry strokes and merging documents, and they open
 * and close their own handles.
 */
using System;
using System.Collections.Generic;
using GARTATRO.Desktop.AFD.Interop;
using GARTATRO.Common.Util.Logger;
using System.IO;

namespace GARTATRO.Desktop.AFDDB
{
    public class LSDocument : IDisposable
    {
        /// <summary>
        /// Native document handle; it is zero once the document has been closed, which Save and
        /// Dispose check.
        /// </summary>
        private AFDAnotoDocumentPtr m_pDoc = IntPtr.Zero;
        private AFDCoreDocPtr m_pParentCore = IntPtr.Zero;
        private LSDocumentFileSystem m_oFileSystem;
        private LSDocumentInfo m_oDocumentInfo;
        private LSPageInstanceCollection m_oPageInstances;
        /// <summary>
        /// Set when the licence DLL could not be loaded at construction; licenses then throws
        /// instead of calling into it.
        /// </summary>
        private bool _LicenseDLLUnavailable = false;
        /// <summary>
        /// -1 means the writable page count has not been computed yet. numberOfWritablePages fills
        /// it on first read and reuses it afterwards.
        /// </summary>
        private int _numberOfWritablePages = -1;

        /// <summary>
        /// Takes ownership of an already opened handle and builds the wrappers that share it; a
        /// zero handle throws.
        /// </summary>
        private LSDocument(AFDAnotoDocumentPtr doc)
        {
            if (doc == IntPtr.Zero)
            {
                throw new Exception("Invalid Anoto document pointer specified.");
            }
            m_pDoc = doc;
            m_pParentCore = AFDDocument.GetReferenceToAFD(m_pDoc);
            m_oFileSystem = new LSDocumentFileSystem(m_pParentCore);
            m_oDocumentInfo = new LSDocumentInfo(m_pDoc);
            m_oPageInstances = new LSPageInstanceCollection(m_pDoc);
            // Calling verify with a zero pointer serves here only to learn whether the licence DLL
            // loads. A DllNotFoundException is recorded rather than rethrown, so a document still
            // loads without the DLL.
            try
            {
                AFDLicense.verify(IntPtr.Zero); //Check that the Lic DLL is delployed.
            }
            catch (DllNotFoundException)
            {
                _LicenseDLLUnavailable = true;
            }
        }//constructor

        /// <summary>
        /// Throws FileNotFoundException for a missing path, but returns null when the file exists
        /// and the native open fails.
        /// </summary>
        public static LSDocument LoadDocument(string sFileName)
        {
            if (!File.Exists(sFileName))
            {
                throw new FileNotFoundException("Unable to load AFD '" + sFileName + "'.");
            }
            AFDAnotoDocumentPtr pDoc = AFDDocument.Open(sFileName);
            if (pDoc != IntPtr.Zero)
            {
                return new LSDocument(pDoc);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null without touching the file when it exists and fReplace is false, and also
        /// when the native create fails.
        /// </summary>
        public static LSDocument CreateDocument(string sFileName, bool fReplace)
        {
            LSDocument oDoc = null;
            if (File.Exists(sFileName) && !fReplace)
            {
                return null;
            }

            AFDAnotoDocumentPtr pDoc = AFDDocument.CreateNewDoc(sFileName, fReplace);
            if (pDoc != IntPtr.Zero)
            {
                oDoc = new LSDocument(pDoc);
            }
            return oDoc;
        }

        /// <summary>
        /// Unlike Dispose, this closes without first checking whether the handle is already zero.
        /// </summary>
        public void CloseDocument()
        {
            AFDDocument.Close(ref m_pDoc);
            m_pDoc = IntPtr.Zero;
        }

        public void Dispose()
        {
            if (m_pDoc != IntPtr.Zero)
            {
                AFDDocument.Close(ref m_pDoc);
                m_pDoc = IntPtr.Zero;
            }
        }

        /// <summary>
        /// nPage is a zero-based template index checked against the live template count. An
        /// out-of-range index or a failed native call gives null.
        /// </summary>
        public LSPageInstance CreatePageInstance(int nCopy, int nPage)
        {
            int nNumPageTemplates = AFDDocument.GetNumberOfPageTemplates(m_pDoc);
            if (nPage >= 0 && nPage < nNumPageTemplates)
            {
                AFDPageInstancePtr pPageInstance = AFDDocument.CreatePageInstance(m_pDoc, nPage, nCopy);
                if (pPageInstance != IntPtr.Zero)
                {
                    return new LSPageInstance(pPageInstance);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public LSPageInstance CreatePageInstanceFromAddress(UInt64 llAddress)
        {
            // The range is half-open: pageAddressLow is accepted and pageAddressHigh is not, and
            // both come from the document info.
            if (llAddress >= pageAddressLow && llAddress < pageAddressHigh)
            {
                AFDPageInstancePtr pPageInstance = AFDDocument.CreatePageInstanceFromPA(m_pDoc, llAddress);
                if (pPageInstance != IntPtr.Zero)
                {
                    return new LSPageInstance(pPageInstance);
                }
            }
            return null;
        }//CreatePageInstanceFromAddress

        // Return the pages that have strokes on them from the source document
        public static IList<UInt64> GetPagesWithStrokes(string srcDocument)
        {
            // Collects the page address of every instance, across all copies of each patterned
            // template, whose stroke collection has at least one shape. Exceptions are not caught
            // here; they propagate after the finally block closes the document.
            List<UInt64> pageAddresses = new List<ulong>();
            AFDAnotoDocumentPtr src = IntPtr.Zero;
            try
            {
                src = AFDDocument.Open(srcDocument);
                // Loop over all pages in source document
                int nNumTemplates = AFDDocument.GetNumberOfPageTemplates(src);
                for (int i = 0; i < nNumTemplates; ++i)
                {
                    AFDPageTemplatePtr tmpl = AFDDocument.GetReferenceToPageTemplate(src, i);
                    // Templates without pattern are skipped entirely, so their copies are never
                    // examined.
                    if (AFDPageTemplate.hasPattern(tmpl))
                    {
                        // Loop over all copies of page in source document
                        int nNumCopies = AFDDocument.GetNumberOfCopies(src);
                        for (int j = 0; j < nNumCopies; ++j)
                        {
                            // Determine if page instance with specified number currently exists in source document
                            AFDPageInstancePtr pi = AFDDocument.CreatePageInstance(src, i, j);
                            // The stroke collection is read through the area-collection interface
                            // to count its shapes. Both it and the page instance are destroyed in
                            // each iteration, so native objects do not accumulate across templates
                            // and copies.
                            AFDStrokeCollectionPtr pStrokeCollection = AFDPageInstance.loadStrokes(pi, UInt64.MaxValue);
                            AFDAreaCollectionPtr pAreaCollection = (IntPtr)pStrokeCollection;
                            int nNumStrokes = 0;
                            if (pAreaCollection != IntPtr.Zero)
                            {
                                nNumStrokes = AFDAreaCollection.getNumberOfShapes(pAreaCollection);
                            }
                            if (nNumStrokes > 0)
                            {
                                pageAddresses.Add(AFDPageInstance.getPageAddress(pi));
                            }
                            //Clean Up
                            if (pAreaCollection != IntPtr.Zero)
                            {
                                AFDAreaCollection.destroy(ref pAreaCollection);
                            }
                            AFDPageInstance.destroy(ref pi);
                        }
                    }
                }
            }
            finally
            {
                if (src != IntPtr.Zero)
                {
                    AFDDocument.Close(ref src);
                }
            }
            return pageAddresses;
        }

        // Return whether or not there were strokes on the source pages
        public static bool MergeDocuments(string srcDocumentA, string destDocument)
        {
            bool ret = true;
            AFDAnotoDocumentPtr srcA = IntPtr.Zero;
            AFDAnotoDocumentPtr dest = IntPtr.Zero;
            try
            {
                srcA = AFDDocument.Open(srcDocumentA);
                dest = AFDDocument.Open(destDocument);
                // The destination is passed as both the second source and the target, so srcA is
                // merged into the existing destination file.
                ret =  AFDDocument.Merge(srcA, dest, dest, UInt64.MaxValue, UInt64.MaxValue);

                // These closes run only when no exception occurred. The finally block checks the
                // handles again so that handles opened before an exception are still closed.
                AFDDocument.Close(ref srcA);
                AFDDocument.Close(ref dest);
            }
            catch (Exception ex)
            {
                // Errors are logged and become a false result instead of being thrown.
                Logger.LogError(ex);
                return false;
            }
            finally
            {
                if (srcA.typedPointer != IntPtr.Zero)
                {
                    AFDDocument.Close(ref srcA);
                }
                if (dest.typedPointer != IntPtr.Zero)
                {
                    AFDDocument.Close(ref dest);
                }
            }
            return ret;
        }

        // Return whether or not there were strokes on the source pages
        public static bool MergeDocuments(string srcDocumentA, string srcDocumentB, string destDocument)
        {
            AFDAnotoDocumentPtr srcA = IntPtr.Zero;
            AFDAnotoDocumentPtr srcB = IntPtr.Zero;
            AFDAnotoDocumentPtr dest = IntPtr.Zero;
            bool fRet = false;
            try
            {
                srcA = AFDDocument.Open(srcDocumentA);
                srcB = AFDDocument.Open(srcDocumentB);
                // The destination is created fresh, replacing any existing file, and receives the
                // merge of both sources. This overload has no catch, so exceptions reach the
                // caller after the finally block closes all three handles.
                dest = AFDDocument.CreateNewDoc(destDocument, true);
                fRet = AFDDocument.Merge(srcA, srcB, dest, UInt64.MaxValue, UInt64.MaxValue);
            }
            finally
            {
                if (srcA.typedPointer != IntPtr.Zero)
                {
                    AFDDocument.Close(ref srcA);
                }
                if (srcB.typedPointer != IntPtr.Zero)
                {
                    AFDDocument.Close(ref srcB);
                }
                if (dest.typedPointer != IntPtr.Zero)
                {
                    AFDDocument.Close(ref dest);
                }
            }
            return fRet;
        }

        public bool CopyUserData(string srcPath, string destPath)
        {
            return AFDDocument.copyUserData(m_pDoc, srcPath, destPath);
        }
        public void ExtractFolderFromUserData(string sSubFolder, string sDestRoot, bool fUseCached)
        {
            // When sDestRoot already exists and fUseCached is true, the earlier extraction is
            // reused and nothing is copied.
            if (Directory.Exists(sDestRoot))
            {
                if (fUseCached)
                {
                    return;
                }
            }

            AFDFileContextPtr fileContextPtr = AFDCore.GetFileContext(m_pParentCore);
            if (fileContextPtr != IntPtr.Zero)
            {
                // The folder is addressed inside the AFD under "userdata", joined with the
                // platform path separator.
                string srcPath = Path.Combine("userdata", sSubFolder);

                // The file handle is created, used for one copy to the local folder, then
                // destroyed. Nothing happens when the core document has no file context.
                AFDAnotoFilePtr fileHandle = AFDDocument.FileHandleCreate(fileContextPtr, srcPath);
                AFDDocument.FileCopyFromAFDToLocal(fileHandle, sDestRoot);
                AFDDocument.FileDestroyHandle(ref fileHandle);
            }
        }

        public bool eAddUserData(string srcPath, string destPath)
        {
            // The native call takes the destination path before the source path, the reverse of
            // this method's parameter order.
            int af_err = AFDDocument.AddUserData(m_pDoc, destPath, srcPath);
            if (af_err != AFDCommon.ANOTO_OK)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Answers by whether the document's page instance collection contains any instance with
        /// this page number, scanning it linearly.
        /// </summary>
        public bool HasStrokes(int nPage)
        {
            // Not most elegant, but it works
            foreach (LSPageInstance p in m_oPageInstances)
            {
                if (p.pageNumber == nPage)
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasPattern(int nPage)
        {
            // Builds a new template collection on each call and indexes it by template number.
            return pageTemplates[nPage].hasPattern;
        }

        public void Save()
        {
            if (m_pDoc == IntPtr.Zero)
            { //we are cleaned out, probably a re-import
                return;
            }
            // Document info is rebuilt if missing and saved only when it is new or reports
            // changes. The native document is saved on every call either way.
            if (m_oDocumentInfo == null || m_oDocumentInfo.isModified)
            {
                if (m_oDocumentInfo == null)
                {
                    m_oDocumentInfo = new LSDocumentInfo(m_pDoc);
                }
                m_oDocumentInfo.Save();
            }
            AFDDocument.Save(m_pDoc);
        }
        #region Properties and Accessors
        public AFDAnotoDocumentPtr anotoPtr
        {
            get { return m_pDoc; }
        }

        public AFDCoreDocPtr coreDocPtr
        {
            get { return m_pParentCore; }
        }

        public LSDocumentFileSystem FileSystem
        {
            get { return m_oFileSystem; }
        }

        public LSDocumentInfo documentInfo
        {
            get
            {
                return m_oDocumentInfo;
            }
        }
        /// <summary>
        /// Reflects only the modified flag of the cached document info wrapper.
        /// </summary>
        public bool isModified
        {
            get { return m_oDocumentInfo.isModified; }
        }

        /// <summary>
        /// Each read returns a new collection over the native document, guarded by the licence DLL
        /// check made at construction.
        /// </summary>
        public LSLicenseCollection licenses
        {
            get
            {
                if (_LicenseDLLUnavailable)
                {
                    throw new Exception("Unable to locate the License DLL needed to perform Licensing operations. Check that 'afplicense_win32_dyn.dll' is in the system path.");
                }
                return new LSLicenseCollection(m_pDoc);
            }
        }

        public LSPageTemplateCollection pageTemplates
        {
            get
            {
                return new LSPageTemplateCollection(this);
                //Do not save off this pageTemplate Collection. It is updated elsewhere.
            }
        }

        public LSTransactionCollection documentTransactions
        {
            get { return new LSTransactionCollection(this); }
        }

        public LSPageInstanceCollection pageInstances
        {
            get
            {
                return m_oPageInstances;
            }
        }

        /// <summary>
        /// Counts one page per template per copy; for example, 3 templates and 4 copies give 12
        /// pages.
        /// </summary>
        public int numberOfPhysicalPages
        {
            get { return numberOfPageTemplates * numberOfCopies; }
        }

        public int numberOfReservedPatternPages
        {
            get { return AFDDocument.GetReservedPatternPages(m_pDoc); }
            //Compare against numberOfPageTemplates. This is where we cannot put stokes.
        }

        public int numberOfWritablePages
        {
            get { 
                // Doing this this way rather than just asking the API to avoid having two PU paths in the code... plus, this is safe with reserved pattern pages
                if (_numberOfWritablePages == -1)
                {
                    // Counts physical pages whose template has pattern, mapping page i to template
                    // i % numberOfPageTemplates. With 3 templates, 2 of them patterned, and 4
                    // copies, 8 of the 12 pages count. With no templates the loop never runs, so
                    // the modulo never sees zero.
                    int numPages = 0;
                    for (int i = 0; i < numberOfPhysicalPages; i++)
                    {
                        if (HasPattern(i % numberOfPageTemplates))
                        {
                            numPages += 1;
                        }
                    }
                    _numberOfWritablePages = numPages;
                }
                return _numberOfWritablePages;
            }
        }

        public string patternFilename
        {
            get { return AFDDocument.getPatternFilename(m_pDoc); }
        }

        /// <summary>
        /// Each read queries the bounding box for both dimensions and keeps one of them; width does
        /// the same.
        /// </summary>
        public int height
        {
            get
            {
                int nWidth = 0;
                int nHeight = 0;
                AFDDocument.GetPageSizeBoundingBox(m_pDoc,
                                                                ref nWidth,
                                                                ref nHeight);
                return nHeight;
            }
        }

        public int width
        {
            get
            {
                int nWidth = 0;
                int nHeight = 0;
                AFDDocument.GetPageSizeBoundingBox(m_pDoc,
                                                                ref nWidth,
                                                                ref nHeight);
                return nWidth;
            }
        }
        /// <summary>
        /// This is the exclusive upper bound used by CreatePageInstanceFromAddress; pageAddressLow
        /// is the inclusive lower bound.
        /// </summary>
        public ulong pageAddressHigh
        {
            get { return m_oDocumentInfo.pageStop; }
        }
        public ulong pageAddressLow
        {
            get { return m_oDocumentInfo.pageStart; }
        }

        /// <summary>
        /// Both counts are requested from the native document on every read and are not cached.
        /// </summary>
        public int numberOfPageTemplates
        {
            get { return AFDDocument.GetNumberOfPageTemplates(m_pDoc); }
        }
        public int numberOfCopies
        {
            get { return AFDDocument.GetNumberOfCopies(m_pDoc); }
        }
        #endregion

    }//LSDocument class
}//namespace GARTATRO.Desktop.AFDDB

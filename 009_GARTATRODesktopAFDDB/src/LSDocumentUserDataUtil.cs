/*
 * Provides static helpers that pull embedded files out of an AFD document's "userdata" store and
 * copy pen strokes between AFD documents. Extraction works either on the whole "userdata" item
 * through a zip-style reader or on one file through a native file context and handle. Both stroke
 * copiers open the destination document and follow the same steps for each page: create an
 * instance, load strokes, store them and release the native objects. They save the destination
 * once at the end, and a finally block closes whatever documents were opened.
 */
using System;
using GARTATRO.Desktop.AFD.Interop;
using com.Quabenor.Desktop.Utilities;
using com.Quabenor.Desktop.Utilities.Zip;

namespace GARTATRO.Desktop.AFDDB
{
    public class LSDocumentUserDataUtil
    {
        /// <summary>
        /// Extract all the docId embedded files from the document.
        /// 
        /// All of the files (with an entrypath) are in the Zip stored in the "userdata" file
        /// </summary>
        public static void ExtractUserData(String afdFile, String destFolder)
        {
            // The whole AFD file is read first, and only then is the item named "userdata"
            // extracted into destFolder.
            ObvaNorFile zipFile = new ObvaNorFile();
            zipFile.Read(afdFile);
            zipFile.ExtractItem("userdata", destFolder);
        }

        /// <summary>
        /// Copy a file out of the "userdata" Zip
        /// </summary>
        public static void CopyFileFromUserData(String afdFile, String srcFile, String destFile)
        {
            AFDFileContextPtr fileContextPtr = AFDCore.CreateFileContext(afdFile);
            // The copy runs only when the context holds a non-zero typed pointer, but the context
            // is closed either way.
            if (fileContextPtr.typedPointer != IntPtr.Zero)
            {
                // The entry path joins "userdata" and srcFile with a backslash, so srcFile "a.txt"
                // becomes "userdata\a.txt".
                AFDAnotoFilePtr filePtr = AFDDocument.FileHandleCreate(fileContextPtr, "userdata" + "\\" + srcFile);
                AFDDocument.FileCopyFromAFDToLocal(filePtr, destFile);
                AFDDocument.FileDestroyHandle(ref filePtr);
            }
            AFDCore.CloseContext(fileContextPtr);
        }

        public static void CopyStrokesForPages(string SrcAFD, string DestAFD, int[] pageNum)
        {
            // Both pointers start at zero so the finally block closes only documents that Open
            // actually returned.
            AFDAnotoDocumentPtr src_docPtr = (AFDAnotoDocumentPtr) IntPtr.Zero;
            AFDAnotoDocumentPtr dest_docPtr = (AFDAnotoDocumentPtr) IntPtr.Zero;
            try
            {
                src_docPtr = AFDDocument.Open(SrcAFD);
                dest_docPtr = AFDDocument.Open(DestAFD);
                for (int i = 0; i < pageNum.Length; i++)
                {
                    // Copy number 0 is used on both sides, so only the first copy of each listed
                    // page is transferred.
                    AFDPageInstancePtr srceInstance = AFDDocument.CreatePageInstance(src_docPtr, pageNum[i], 0);
                    AFDPageInstancePtr destInstance = AFDDocument.CreatePageInstance(dest_docPtr, pageNum[i], 0);
                    AFDStrokeCollectionPtr strokeCollectionPtr = AFDPageInstance.loadStrokes(srceInstance, ulong.MaxValue);
                    AFDPageInstance.storeStrokes(destInstance, strokeCollectionPtr, 0);
                    // The stroke collection is released through the area-collection destroy call
                    // by reinterpreting its pointer once the store has finished with it.
                    AFDAreaCollectionPtr acPtr = (AFDAreaCollectionPtr)(IntPtr)strokeCollectionPtr;
                    AFDAreaCollection.destroy(ref acPtr);
                    AFDPageInstance.destroy(ref srceInstance);
                    AFDPageInstance.destroy(ref destInstance);
                }
                // Saving happens once after every page is stored and before the finally block
                // closes the documents.
                AFDDocument.Save(dest_docPtr);
            }
            finally
            {
                if (src_docPtr != IntPtr.Zero)
                    AFDDocument.Close(ref src_docPtr);

                if (dest_docPtr != IntPtr.Zero)
                    AFDDocument.Close(ref dest_docPtr);
            }
        }

        /// <summary>
        /// copy strokes from src to dest page
        /// </summary>
        /// <param name="DestAFD">Path of the destination document.</param>
        /// <param name="srcPages">Source page instances.</param>
        public static void CopyStrokesForPages(string DestAFD, AFDPageInstancePtr[] srcPages)
        {
            // Only the destination is opened here, and the source page instances stay with the
            // caller and are never destroyed.
            AFDAnotoDocumentPtr dest_docPtr = (AFDAnotoDocumentPtr) IntPtr.Zero;
            try
            {
                dest_docPtr = AFDDocument.Open(DestAFD);
                for (int i = 0; i < srcPages.Length; i++)
                {
                    AFDPageInstancePtr srcPageInst = srcPages[i];
                    // Page and copy numbers come from each source instance, so strokes land on the
                    // matching page and copy in the destination.
                    int PageNum = AFDPageInstance.getPageNbr(srcPageInst);
                    int PageCopy = AFDPageInstance.getCopyNbr(srcPageInst);
                    AFDPageInstancePtr dstPageInst = AFDDocument.CreatePageInstance(dest_docPtr, PageNum, PageCopy);
                    AFDStrokeCollectionPtr strokeCollectionPtr = AFDPageInstance.loadStrokes(srcPageInst, ulong.MaxValue);
                    AFDPageInstance.storeStrokes(dstPageInst, strokeCollectionPtr, 0);
                    AFDAreaCollectionPtr acPtr = (AFDAreaCollectionPtr)(IntPtr)strokeCollectionPtr;
                    AFDAreaCollection.destroy(ref acPtr);
                    AFDPageInstance.destroy(ref dstPageInst);
                }
                AFDDocument.Save(dest_docPtr);
            }
            finally
            {
                if (dest_docPtr != IntPtr.Zero)
                    AFDDocument.Close(ref dest_docPtr);
            }
        }
    }
}

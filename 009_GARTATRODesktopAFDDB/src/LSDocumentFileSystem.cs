/*
 * Gives access to the folders and files stored inside a document. It wraps the native core
 * document handle taken by the constructor, and every member reaches the native store through that
 * handle. The two listing methods walk one folder level and keep either the subfolders or the
 * other entries. Reads copy the resource into a temporary local file and return a stream over that
 * copy. Writes go to a temporary local file that is copied into the document when the returned
 * stream is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;

using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
    public class LSDocumentFileSystem
    {
        /// <summary>
        /// The constructor rejects a zero handle and overwrites this initial value, so every
        /// constructed instance holds a non-zero core document handle.
        /// </summary>
        private AFDCoreDocPtr m_pCoreDoc = (AFDCoreDocPtr)IntPtr.Zero;

        public LSDocumentFileSystem(AFDCoreDocPtr parentCorePtr)
        {
            if (parentCorePtr == IntPtr.Zero)
            {
                throw new Exception("Invalid core document pointer specified.");
            }

            m_pCoreDoc = parentCorePtr;
        }

        #region Document File and Directory Manipulation Methods

        /// <summary>
        /// Returns the names of the entries under srcFolder that the native layer marks as
        /// directories; entries nested deeper are not visited. If the file context, folder handle
        /// or iterator comes back zero, the result is an empty list, just as for a folder with no
        /// subfolders.
        /// </summary>
        public IList<string> getDirectoryList(string srcFolder)
        {
            IList<string> oRetDirList = new List<string>();
            AFDFileContextPtr pFileContext = AFDCore.GetFileContext(m_pCoreDoc);

            if (pFileContext.typedPointer != IntPtr.Zero)
            {
                AFDAnotoFilePtr pRootDirFile = AFDDocument.FileHandleCreate(pFileContext, srcFolder);
                if (pRootDirFile.typedPointer != IntPtr.Zero)
                {
                    AFDAnotoFileIteratorPtr pFileIterator = AFDDocument.FileCreateFileIterator(pRootDirFile);
                    if (pFileIterator.typedPointer != IntPtr.Zero)
                    {
                        while (!AFDDocument.FileIteratorEnd(pFileIterator))
                        {
                            // Each handle returned by the iterator is destroyed within the same
                            // pass, whether or not its name was kept.
                            AFDAnotoFilePtr pFile = AFDDocument.FileIteratorGetNext(pFileIterator);
                            if (AFDDocument.IsFileDirectory(pFile))
                            {
                                string sFolder = AFDDocument.FileGetFileName(pFile);
                                oRetDirList.Add(sFolder);
                            }
                            AFDDocument.FileDestroyHandle(ref pFile);
                        }

                        // Native objects are released in the reverse order of creation: the
                        // iterator first, then the folder handle it was built from.
                        AFDDocument.FileIteratorDestroy(ref pFileIterator);
                    }

                    AFDDocument.FileDestroyHandle(ref pRootDirFile);
                }
            }

            return oRetDirList;
        }

        /// <summary>
        /// Mirrors getDirectoryList with the opposite test, so the two lists together cover every
        /// entry directly under srcFolder. Failures of the native calls also produce an empty list
        /// here.
        /// </summary>
        public IList<string> getFileList(string srcFolder)
        {
            IList<string> oRetFileList = new List<string>();
            AFDFileContextPtr pFileContext = AFDCore.GetFileContext(m_pCoreDoc);

            if (pFileContext.typedPointer != IntPtr.Zero)
            {
                AFDAnotoFilePtr pRootDirFile = AFDDocument.FileHandleCreate(pFileContext, srcFolder);
                if (pRootDirFile.typedPointer != IntPtr.Zero)
                {
                    AFDAnotoFileIteratorPtr pFileIterator = AFDDocument.FileCreateFileIterator(pRootDirFile);
                    if (pFileIterator.typedPointer != IntPtr.Zero)
                    {
                        while (!AFDDocument.FileIteratorEnd(pFileIterator))
                        {
                            AFDAnotoFilePtr pFile = AFDDocument.FileIteratorGetNext(pFileIterator);
                            if (!AFDDocument.IsFileDirectory(pFile))
                            {
                                string sFile = AFDDocument.FileGetFileName(pFile);
                                oRetFileList.Add(sFile);
                            }
                            AFDDocument.FileDestroyHandle(ref pFile);
                        }

                        AFDDocument.FileIteratorDestroy(ref pFileIterator);
                    }

                    AFDDocument.FileDestroyHandle(ref pRootDirFile);
                }
            }

            return oRetFileList;
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty local file, which the resource copy then fills.
        /// DeleteOnClose removes that file when the returned stream is closed, so the caller must
        /// dispose the stream for the copy to be cleaned up.
        /// </summary>
        public Stream getFileReadStream(string srcFile)
        {
            string sTemp = Path.GetTempFileName();
            copyResourceToLocal(srcFile, sTemp);
            return new FileStream(sTemp, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, FileOptions.DeleteOnClose);
        }

        /// <summary>
        /// Nothing reaches the document until the returned stream is disposed, so a caller that
        /// never disposes it writes only to the temporary file.
        /// </summary>
        public Stream getFileWriteStream(string destFile)
        {
            return new AFDWriteStream(this, destFile, Path.GetTempFileName());
        }

        // A local temporary file that is copied into the document when closed.
        private class AFDWriteStream : FileStream
        {
            private readonly LSDocumentFileSystem m_oFileSystem;
            private readonly string m_sDestFile, m_sTempFile;

            public AFDWriteStream(LSDocumentFileSystem fileSystem, string destFile, string tempFile)
                : base(tempFile, FileMode.Create, FileAccess.Write)
            {
                m_oFileSystem = fileSystem; m_sDestFile = destFile; m_sTempFile = tempFile;
            }

            /// <summary>
            /// The base Dispose runs first so buffered data is flushed and the file handle is
            /// closed before the copy reads the file. The disposing check keeps the copy off the
            /// finalizer path. Because the temporary file is deleted after the first copy, the
            /// File.Exists test stops a second Dispose call from copying again.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (disposing && File.Exists(m_sTempFile))
                {
                    m_oFileSystem.copyLocalFileToAFD(m_sTempFile, m_sDestFile);
                    File.Delete(m_sTempFile);
                }
            }
        }

        /// <summary>
        /// Passes back the native status code unchanged; this class does not interpret it.
        /// </summary>
        public int copyResourceToLocal(string srcFile, string destFile)
        {
            return AFDCore.CopyFromAFDResource(m_pCoreDoc, srcFile, destFile);
        }

        public bool copyLocalFileToAFD(string srcFile, string destFile)
        {
            // AddResource takes the destination first and the local source second, which is the
            // reverse of this method's parameters. Any status other than ANOTO_OK becomes false.
            return AFDCore.AddResource(m_pCoreDoc, destFile, srcFile) == AFDCommon.ANOTO_OK;
        }

        #endregion

    }

}

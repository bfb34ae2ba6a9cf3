using System;
using System.Collections.Generic;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
	/// <summary>
	/// Collection of the licenses stored in an AFD document.
	/// </summary>
    public class LSLicenseCollection : List<LSLicense>
    {
        /// <summary>
        /// Create a LSCollection from docPtr.
        /// </summary>
        /// <param name="docPtr">Pointer to an open AFD document.</param>
        public LSLicenseCollection(AFDAnotoDocumentPtr docPtr)
        {
            if (docPtr == IntPtr.Zero)
            {
                throw new System.Exception("Invalid anoto document specified.");
            }
            HydrateCollection(docPtr);
        }

        /// <summary>
        /// Adds the specified afdLicense.
        /// </summary>
        /// <param name="afdLicense">AFD License to add.</param>
        private void AddLicense(AFDLicensePtr afdLicense)
        {
            //Create a new LSLicense instance.
            LSLicense lsLicense = new LSLicense(afdLicense);
            
            //Add it to our collection.
            this.Add(lsLicense);
        }

        /// <summary>
        /// Extracts the license(s) from docPtr and places them into the
        /// collection.
        /// </summary>
        /// <param name="docPtr">Pointer to the document.</param>
        private void HydrateCollection(AFDAnotoDocumentPtr docPtr)
        {
            AFDAnotoFileIteratorPtr iteratorPtr = (AFDAnotoFileIteratorPtr)IntPtr.Zero;
            //This dummy call avoids the null pointer check.
            AFDLicense.verify((AFDLicensePtr) IntPtr.Zero);
            AFDLicensePtr afdLicense =
                AFDDocument.LoadFirstLicense(docPtr, ref iteratorPtr);

            while (afdLicense != IntPtr.Zero)
            {
                AddLicense(afdLicense);
                afdLicense = AFDDocument.LoadNextLicense(docPtr,
                    ref iteratorPtr);
            }

            if (afdLicense != IntPtr.Zero)
            {
                AddLicense(afdLicense);
            }
        }
    }
}

/*
 * Answers one-off questions about an AFD file given only its path, without keeping a document
 * object alive. Each method opens the file through the native AFD interop and reads one thing: a
 * page template by index, a page template by the name of an image drawn on it, a page instance,
 * the start or stop of the page-address range, or the template count. It then closes the file in a
 * finally block before returning. Failures, including exceptions from the interop, become null or
 * 0 rather than being thrown, so callers must check the result.
 */
using System;
using System.IO;
using GARTATRO.Desktop.AFD.Interop;
using GARTATRO.Desktop.AFDDB.GraphicsElements;
namespace GARTATRO.Desktop.AFDDB
{
    // Helper class for accessing AFD data that aren't in particular documents
    public static class AFDDB
    {
        /// <summary>
        /// Returns the template at a zero-based index. It returns null when the file cannot be
        /// opened, when the index is not below the template count, or when any exception occurs.
        /// </summary>
        public static LSPageTemplate GetPageTemplateByIndex(string sAFDFile, int nPageNumber)
        {
            LSPageTemplate oWantedPage = null;
            // Starts from an empty pointer so the finally block can tell whether Open succeeded,
            // and only closes a document that was actually opened.
            AFDAnotoDocumentPtr pDoc = new AFDAnotoDocumentPtr();
            try
            {
                pDoc = AFDDocument.Open(sAFDFile);
                if (pDoc != IntPtr.Zero)
                {
                    int nNumPages = AFDDocument.GetNumberOfPageTemplates(pDoc);
                    if (nPageNumber < nNumPages)
                    {
                        AFDPageTemplatePtr pTemplate = AFDDocument.GetReferenceToPageTemplate(pDoc, nPageNumber);
                        oWantedPage = new LSPageTemplate(pTemplate);
                    }
                }//We found the document we wanted.
            }
            catch (Exception)
            {
                // The finally block still runs after this return, so the document is closed on the
                // error path too.
                return null;
            }
            finally
            {
                if (pDoc != IntPtr.Zero)
                {
                    AFDDocument.Close(ref pDoc);
                }
            }
            return oWantedPage;
        }//AFDDB.GetPageTemplateByIndex

        /// <summary>
        /// Finds the first template, in template order, whose graphics include an image matching
        /// sImageName, and wraps it in a fresh LSPageTemplate. Returns null when nothing matches,
        /// when the file does not open, or when an exception occurs.
        /// </summary>
        public static LSPageTemplate GetPageTemplateByImageName(string sAFDFile, string sImageName)
        {
            AFDAnotoDocumentPtr pDoc = new AFDAnotoDocumentPtr();
            try
            {
                pDoc = AFDDocument.Open(sAFDFile);
                if (pDoc != IntPtr.Zero)
                {
                    int nNumPages = AFDDocument.GetNumberOfPageTemplates(pDoc);
                    for (int i = 0; i < nNumPages; ++i)
                    {
                        AFDPageTemplatePtr pageTemplatePtr = AFDDocument.GetReferenceToPageTemplate(pDoc, i);
                        if (pageTemplatePtr != IntPtr.Zero)
                        {
                            LSPageTemplate oPageTemplate = new LSPageTemplate(pageTemplatePtr);
                            LSGraphicsCollection oCollection = oPageTemplate.graphicsCollection;
                            foreach (LSGraphicsElement oGraphicElement in oCollection)
                            {
                                if (oGraphicElement.type == GraphicsElementType.GFX_IMAGE)
                                {
                                    LSGraphicsElementImage oImageElement = (LSGraphicsElementImage)oGraphicElement;
                                    string sTemplateImageName = oImageElement.imageFilename;
                                    // ChangeExtension with null strips the extension, so the base
                                    // names are compared first, case-sensitively.
                                    if (System.IO.Path.ChangeExtension(sImageName, null) == System.IO.Path.ChangeExtension(sTemplateImageName, null))
                                    {
                                        // A match also needs equal extensions, except that a
                                        // requested ".png" accepts any extension. Asking for
                                        // "map.png" matches a template image "map.jpg", but asking
                                        // for "map.jpg" does not match "map.png".
                                        if ((System.IO.Path.GetExtension(sImageName) == System.IO.Path.GetExtension(sTemplateImageName)) || System.IO.Path.GetExtension(sImageName) == ".png")
                                        {
                                            // Returning from inside the loops still runs the
                                            // finally block, which closes the document.
                                            return new LSPageTemplate(pageTemplatePtr);
                                        }//we found a page template with a corresponding image.
                                    }//Found a image name that matched
                                }//Keep looking until we find a graphic element where we know the full image. 
                            }//Each graphic element on the page
                        }//We found a page template to check
                    }//Each page template in the AFD
                }//We opened our AFD correctly.
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (pDoc != IntPtr.Zero)
                {
                    AFDDocument.Close(ref pDoc);
                }//Need to close our document
            }

            return null;
        }
        /// <summary>
        /// Builds the instance for the template's page number and the given copy. A null template
        /// throws inside the try and yields null, the same as an open failure.
        /// </summary>
        public static LSPageInstance GetPageInstance(string sAFDFile, LSPageTemplate oPageTemplate, int nCopy)
        {
            AFDAnotoDocumentPtr pDoc = new AFDAnotoDocumentPtr();
            try
            {
                pDoc = AFDDocument.Open(sAFDFile);
                if (pDoc == IntPtr.Zero)
                {
                    return null;
                }//Could not open our file.

                AFDPageInstancePtr pPageInstancePtr = AFDDocument.CreatePageInstance(pDoc, oPageTemplate.pageNumber, nCopy);
                return new LSPageInstance(pPageInstancePtr);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (pDoc != IntPtr.Zero)
                {
                    AFDDocument.Close(ref pDoc);
                }//Need to close our document
            }
        }

        /// <summary>
        /// Reads the start of the document's page-address range from its info block. Any failure
        /// gives 0, because the empty catch falls through to the final return.
        /// </summary>
        public static UInt64 GetPageAddressLow(string sAFDFile)
        {
            AFDAnotoDocumentPtr pDoc = new AFDAnotoDocumentPtr();
            try
            {
                pDoc = AFDDocument.Open(sAFDFile);
                if (pDoc == IntPtr.Zero)
                {
                    return 0;
                }//Could not open our file.

                AFDDocumentInfoPtr docInfo = AFDDocument.GetReferenceToInfo(pDoc);
                if (docInfo == IntPtr.Zero)
                {
                    return 0;
                }
                return AFDDocumentInfo.getPageStart(docInfo);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (pDoc != IntPtr.Zero)
                {
                    AFDDocument.Close(ref pDoc);
                }//Need to close our document
            }

            return 0;
        }

        /// <summary>
        /// Follows the same sequence as GetPageAddressLow but reads the stop of the page-address
        /// range.
        /// </summary>
        public static UInt64 GetPageAddressHigh(string sAFDFile)
        {
            AFDAnotoDocumentPtr pDoc = new AFDAnotoDocumentPtr();
            try
            {
                pDoc = AFDDocument.Open(sAFDFile);
                if (pDoc == IntPtr.Zero)
                {
                    return 0;
                }//Could not open our file.

                AFDDocumentInfoPtr docInfo = AFDDocument.GetReferenceToInfo(pDoc);
                if (docInfo == IntPtr.Zero)
                {
                    return 0;
                }
                return AFDDocumentInfo.getPageStop(docInfo);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (pDoc != IntPtr.Zero)
                {
                    AFDDocument.Close(ref pDoc);
                }//Need to close our document
            }

            return 0;
        }
        /// <summary>
        /// Returns the template count, or 0 when the file cannot be opened or an exception is
        /// swallowed.
        /// </summary>
        public static int GetNumberOfPageTemplates(string sAFDFile)
        {
            AFDAnotoDocumentPtr pDoc = new AFDAnotoDocumentPtr();

            try
            {
                pDoc = AFDDocument.Open(sAFDFile);
                if (pDoc == IntPtr.Zero)
                {
                    return 0;
                }//Could not open our file.

                return AFDDocument.GetNumberOfPageTemplates(pDoc);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (pDoc != IntPtr.Zero)
                {
                    AFDDocument.Close(ref pDoc);
                }//Need to close our document
            }

            return 0;
        }
    }//class AFDDB
}//namespace GARTATRO.Desktop.AFDDB

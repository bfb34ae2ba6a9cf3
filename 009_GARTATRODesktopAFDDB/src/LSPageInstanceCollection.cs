using System;
using System.Collections.Generic;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
    /// <summary>
    /// Collection of the page instances of a document that contain ink.
    /// </summary>
    public class LSPageInstanceCollection : List<LSPageInstance>
    {
        /// <summary>
        /// Construct a LSPageIntanceCollection from docPtr
        /// </summary>
        /// <param name="docPtr">Pointer to an open document.</param>
        public LSPageInstanceCollection(GARTATRO.Desktop.AFD.Interop.AFDAnotoDocumentPtr docPtr)
        {
            HydrateCollection(docPtr);
        }
        
        /// <summary>
        /// Loads page instances that have content.
        /// </summary>
        /// <param name="docPtr">Pointer to an open document.</param>
        protected void HydrateCollection(AFDAnotoDocumentPtr docPtr)
        {
            int numTemplates = AFDDocument.GetNumberOfPageTemplates(docPtr);
            int cTemplate;

            //Enumerate all the page templates.
            for(cTemplate = 0; cTemplate < numTemplates; cTemplate ++)
            {
                AFDPageTemplatePtr pageTemplatePtr =
                    AFDDocument.GetReferenceToPageTemplate(docPtr, cTemplate);
                //Check to see if the page has a pattern, as if it doesn't
                //there are no instances.
                if (AFDPageTemplate.hasPattern(pageTemplatePtr))
                {
                    int numCopies = AFDDocument.GetNumberOfCopies(docPtr);
                    int cCopy;
                    //Enumerate the copies for a page template.
                    for(cCopy = 0; cCopy < numCopies; cCopy ++)
                    {
                        AFDPageInstancePtr instancePtr =
                            AFDDocument.CreatePageInstance
                            (docPtr, cTemplate, cCopy);
                        AFDStrokeCollectionPtr collectionPtr =
                            AFDPageInstance.loadStrokes(instancePtr,
                            ulong.MaxValue);
                        AFDAreaCollectionPtr acPtr =
                            (AFDAreaCollectionPtr)(IntPtr)collectionPtr;
                        int numStrokes = 0;
                        if (acPtr != IntPtr.Zero)
                        {
                            numStrokes =
                                AFDAreaCollection.getNumberOfShapes(acPtr);
                        }
                        if (numStrokes > 0)
                        {
                            //Only add instances that have ink.
                            this.Add(new LSPageInstance(instancePtr));
                        }
                        else
                        {
                            AFDPageInstance.destroy(ref instancePtr);
                        }
                        if (acPtr != IntPtr.Zero)
                        {
                            AFDAreaCollection.destroy(ref acPtr);
                        }
                    }
                    
                }
            }
        }
    }
}

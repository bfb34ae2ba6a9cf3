/*
 * Builds the list of page templates for a document by fetching a native reference for each index
 * from 0 up to the document's template count. A null document throws. Any reference that comes
 * back zero makes the LSPageTemplate constructor throw, which aborts the whole collection.
 */
using System;
using System.Collections.Generic;

using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
    [System.Diagnostics.DebuggerTypeProxy(typeof(List<LSPageTemplate>))]    
    public class LSPageTemplateCollection : List<LSPageTemplate>
    {
        public LSPageTemplateCollection(LSDocument oDocument)
        {
            if (oDocument == null)
            {
                throw new Exception("Invalid Anoto document specified.");
            }

            for (int nCnt = 0; nCnt < oDocument.numberOfPageTemplates; ++nCnt)
            {
                AFDPageTemplatePtr pTemplatePtr = AFDDocument.GetReferenceToPageTemplate(oDocument.anotoPtr, nCnt);
                LSPageTemplate oPageTemplate = new LSPageTemplate(pTemplatePtr);
                Add(oPageTemplate);
            }
        }
    }
}

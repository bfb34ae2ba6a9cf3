/*
 * Loads a page template's graphics collection from the native AFD and fills this list with one
 * wrapper per element. It picks the image or drawing-area subclass by the element's reported type,
 * and the base wrapper for any other type. Loading happens once, in the constructor, and the list
 * is not refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using GARTATRO.Desktop.AFD.Interop;
using GARTATRO.Common.Util.Logger;
using GARTATRO.Desktop.AFDDB.GraphicsElements;

namespace GARTATRO.Desktop.AFDDB
{
    // This class encapsulates a IGraphicsCollection interface object
    public class LSGraphicsCollection : List<LSGraphicsElement>
    {

        /// <summary>
        /// Stays zero for the parameterless constructor or when loading returns nothing, and in
        /// both cases the list stays empty.
        /// </summary>
        private AFDGfxCollectionPtr m_pGraphicsCollection = IntPtr.Zero;
 
        public LSGraphicsCollection() : base()
        {
            //Do nothing
        }

        public LSGraphicsCollection(LSPageTemplate oPageTemplate)
        {
            m_pGraphicsCollection = AFDPageTemplate.loadGraphicsCollection(oPageTemplate.anotoPtr);
            HydrateCollection();
        }

        public LSGraphicsCollection(AFDPageTemplatePtr pPageTemplate)
        {
            //used in LSPageTemplate
            m_pGraphicsCollection = AFDPageTemplate.loadGraphicsCollection(pPageTemplate);
            HydrateCollection();
        }

        private void HydrateCollection()
        {
            if (m_pGraphicsCollection != IntPtr.Zero)
            {
                AFDGfxEnumeratorPtr pEnumerator = AFDGraphicsCollection.ElementIteratorCreate(m_pGraphicsCollection);
                // The ordinal returned with each element is not used; elements are added in
                // enumerator order.
                while (!AFDGraphicsCollection.IteratorEnd(pEnumerator))
                {
                    long lOrdinal = -1;
                    AFDGfxElementPtr pGraphicsElement = AFDGraphicsCollection.IteratorGetNextElement(pEnumerator,
                                                                                                     ref lOrdinal);
                    GraphicsElementType type = (GraphicsElementType)AFDGraphicsElement.getType(pGraphicsElement);
                    LSGraphicsElement gfxElement;
                    if (type == GraphicsElementType.GFX_IMAGE) gfxElement = new LSGraphicsElementImage(pGraphicsElement);
                    else if (type == GraphicsElementType.GFX_DRAWINGAREA) gfxElement = new LSGraphicsElementDrawingArea(pGraphicsElement);
                    else gfxElement = new LSGraphicsElement(pGraphicsElement);
                    Add(gfxElement);
                }//while
                // The enumerator is destroyed once the walk ends; the element wrappers keep their
                // own pointers.
                AFDGraphicsCollection.ElementIteratorDestroy(ref pEnumerator);
            }//We have graphics.
        }
        public AFDGfxCollectionPtr anotoPtr
        {
            get { return m_pGraphicsCollection; }
        }//graphicsCollection
    }//class LSGraphicsCollection : List<LSGraphicsElem>
}//namespace GARTATRO.Desktop.AFDDB

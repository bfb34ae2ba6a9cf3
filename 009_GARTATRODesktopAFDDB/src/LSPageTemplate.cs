/*
 * Wraps one native page template and exposes its graphic and area file paths, its size, its page
 * number and its collections. Every property checks the handle first and returns a fallback when
 * it is zero: an empty string, false, -1 or null. A template made with the parameterless
 * constructor therefore answers only with these fallbacks. The area collection is loaded once and
 * cached. The graphics and property collections are rebuilt on each access, and DrawingArea and
 * GetPageArea search through them.
 */
using System;
using System.Text;

using GARTATRO.Desktop.AFD.Interop;

using GARTATRO.Desktop.AFDDB.Shapes;

namespace GARTATRO.Desktop.AFDDB
{
    public class LSPageTemplate
    {
        private LSAreaCollection m_oAreaCollection = null;
        private AFDPageTemplatePtr m_pPageTemplate = (AFDPageTemplatePtr)IntPtr.Zero;

        public LSPageTemplate()
        {
            m_pPageTemplate = (AFDPageTemplatePtr)IntPtr.Zero;
        }

        public LSPageTemplate(AFDPageTemplatePtr pagePtr)
        {
            if (pagePtr == IntPtr.Zero)
            {
                throw new Exception("Invalid AFD page template pointer specified.");
            }

            m_pPageTemplate = pagePtr;
        }

        /// <summary>
        /// Scans the cached area collection and returns the first shape whose AreaID matches.
        /// LSShape derives AreaID from bits 8 to 23 of the shape ID, so an ID of 0x12345600 yields
        /// 0x3456. The method returns null when no collection loads or no shape matches.
        /// </summary>
        public LSShape GetPageArea(int nAreaID)
        {
            LSAreaCollection oColl = areaCollection;
            if (oColl == null)
            {
                return null;
            }
            foreach (LSShape oShape in oColl)
            {
                if (oShape.AreaID == nAreaID)
                {
                    return oShape;
                }
            }
            return null;
        }

        #region Properties

        public AFDPageTemplatePtr anotoPtr
        {
            get { return m_pPageTemplate; }
        }

        public string absoluteGFXFilename
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    // Each path getter uses a 255-character buffer and passes its capacity to the
                    // native call. A failed call returns an empty string, so callers cannot tell a
                    // failure apart from an empty path.
                    StringBuilder getString = new StringBuilder(255);
                    if (AFDPageTemplate.getAbsoluteGfxFileName(m_pPageTemplate, getString, getString.Capacity))
                    {
                        return getString.ToString();
                    }
                }

                return "";
            }
        }

        public string GFXFilename
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    StringBuilder getString = new StringBuilder(255);
                    if (AFDPageTemplate.getGfxFileName(m_pPageTemplate, getString, getString.Capacity))
                    {
                        return getString.ToString();
                    }
                }

                return "";
            }
        }

        public string absoluteAreaFilename
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    StringBuilder getString = new StringBuilder(255);
                    if (AFDPageTemplate.getAbsoluteAreaFileName(m_pPageTemplate, getString, getString.Capacity))
                    {
                        return getString.ToString();
                    }
                }

                return "";
            }
        }

        public string BasePath
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    StringBuilder getString = new StringBuilder(255);
                    if (AFDPageTemplate.getBasePath(m_pPageTemplate, getString, getString.Capacity))
                    {
                        return getString.ToString();
                    }
                }

                return "";
            }
        }

        public bool hasPattern
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    return AFDPageTemplate.hasPattern(m_pPageTemplate);
                }

                return false;
            }

        }

        public int width
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    return AFDPageTemplate.getWidth(m_pPageTemplate);
                }

                // -1 marks a missing native template; width, height and pageNumber return it only
                // when the handle is zero.
                return -1;
            }
        }

        public int height
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    return AFDPageTemplate.getHeight(m_pPageTemplate);
                }

                return -1;
            }
        }

        public int pageNumber
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    return AFDPageTemplate.getPageNbr(m_pPageTemplate);
                }

                return -1;
            }
        }

        public LSGraphicsCollection graphicsCollection
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    // A new collection object is built on every access, so callers that iterate it
                    // repeatedly should keep their own reference.
                    return new LSGraphicsCollection(this);
                }

                return null;
            }
        }

        public LSAreaCollection areaCollection
        {
            get
            {
                // Loaded lazily and cached. If the native load returns zero, the field stays null
                // and the next access tries the load again.
                if ((m_oAreaCollection == null) && (m_pPageTemplate != IntPtr.Zero))
                {
                    AFDAreaCollectionPtr pAreaColPtr = AFDPageTemplate.loadAreaCollection(m_pPageTemplate);
                    if (pAreaColPtr != IntPtr.Zero)
                    {
                        m_oAreaCollection = new LSAreaCollection(pAreaColPtr);
                    }
                }

                return m_oAreaCollection;
            }
        }

        public LSPropertyCollection propertyCollection
        {
            get
            {
                if (m_pPageTemplate != IntPtr.Zero)
                {
                    return new LSPropertyCollection(m_pPageTemplate);
                }

                return null;
            }
        }

        public LSShapeRectangle DrawingArea
        {
            get
            {
                LSGraphicsCollection colGraphics = graphicsCollection;
                if (colGraphics == null)
                {
                    return null;
                }
                // Only the first element of type GFX_DRAWINGAREA is used. Its position and size
                // are converted to integers and turned into corner coordinates: X 10, Y 20, width
                // 100 and height 50 give a rectangle from (10,20) to (110,70).
                foreach (LSGraphicsElement elem in colGraphics)
                {
                    if (elem.type == GraphicsElementType.GFX_DRAWINGAREA)
                    {
                        int x = Convert.ToInt32(elem.X);
                        int y = Convert.ToInt32(elem.Y);
                        int w = Convert.ToInt32(elem.width);
                        int h = Convert.ToInt32(elem.height);
                        AFDRectanglePtr frmRect = AFDShape.createRectangle(x, y, x + w, y + h);
                        IntPtr nPtr = (IntPtr)frmRect;
                        return new LSShapeRectangle((AFDShapePtr)nPtr);
                    }
                }
                // Reached when there is no graphics collection or no drawing-area element.
                return null;
            }
        }

        #endregion
    }
}

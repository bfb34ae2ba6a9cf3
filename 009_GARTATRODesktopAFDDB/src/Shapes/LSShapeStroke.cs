/*
 * Wraps a native stroke shape and reports its size from the AFD. It also carries a normal and a
 * highlighted drawing path, which this class only stores; other code assigns them through the
 * setters.
 */
using System;
using GARTATRO.Desktop.AFD.Interop;
using GARTATRO.Common.Util.Logger;
using System.Drawing.Drawing2D;

namespace GARTATRO.Desktop.AFDDB.Shapes
{
    // Convenience class for an IAnoto stroke
    public class LSShapeStroke : LSShape
    {
        private GraphicsPath m_oPath;
        private GraphicsPath m_oHighlightedPath;

        public LSShapeStroke(AFDShapePtr shapeElementPtr)
            : base(shapeElementPtr)
        {
        }
        /// <summary>
        /// Returns the native size of the shape, or -1 when the shape pointer is zero.
        /// </summary>
        public int length
        {
            get
            {
                if (m_pShape != IntPtr.Zero)
                {
                    return AFDShape.getSize(m_pShape);
                }

                return -1;
            }
        }

        public GraphicsPath Path
        {
            get
            {
                return m_oPath;
            }
            set
            {
                m_oPath = value;
            }
        }

        public GraphicsPath HighlightedPath
        {
            get
            {
                return m_oHighlightedPath;
            }
            set
            {
                m_oHighlightedPath = value;
            }
        }
    }//class LSShapeStroke
}//namespace GARTATRO.Desktop.AFDDB.Shapes

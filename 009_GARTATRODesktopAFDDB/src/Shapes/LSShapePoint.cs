/*
 * A point shape. Create asks the native layer for a new point and returns null if that fails. The
 * bounding box is always null, and size is read from the native shape.
 */
using System;

using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB.Shapes
{
    public class LSShapePoint : LSShape
    {
        public static LSShapePoint Create(int nX, int nY)
        {
            AFDPointPtr pPt = AFDShape.createPoint(nX, nY);
            if (pPt != IntPtr.Zero)
            {
                AFDShapePtr newPtr = (AFDShapePtr)(IntPtr)pPt;
                return new LSShapePoint(newPtr);
            }

            return null;
        }

        public LSShapePoint(AFDShapePtr shapeElementPtr)
            : base(shapeElementPtr)
        { }

        protected override LSBoundingBox getBoundingBox()
        {
            return null;
        }

        #region Properties
        public int size
        {
            get { return AFDShape.getSize(m_pShape); }
        }

        #endregion
    }
}

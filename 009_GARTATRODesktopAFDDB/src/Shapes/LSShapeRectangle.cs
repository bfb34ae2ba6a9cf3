/*
 * A rectangle shape whose width and height are the differences between vertex 1 and vertex 0, so
 * (10,20) and (110,70) give 100 by 50.
 */
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB.Shapes
{
    public class LSShapeRectangle : LSShape
    {
        public LSShapeRectangle(AFDShapePtr shapeElementPtr)
            : base(shapeElementPtr)
        { }

        #region Properties

        public int area
        {
            get { return AFDShape.getSize(this.m_pShape); }
        }

        public int width
        {
            // This requires at least two vertices; with fewer, the list indexer throws.
            get { return base[1].X - base[0].X; }
        }

        public int height
        {
            get { return base[1].Y - base[0].Y; }
        }

        #endregion
    }
}

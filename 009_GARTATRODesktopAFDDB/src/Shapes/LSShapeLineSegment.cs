using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB.Shapes
{
    public class LSShapeLineSegment : LSShape
    {
        /// <summary>
        /// Creates a line segment from an element ptr.
        /// </summary>
        /// <param name="shapeElementPtr">The pointer to the element.</param>
        public LSShapeLineSegment(AFDShapePtr shapeElementPtr) : base(shapeElementPtr)
        { 
        }

        public int length
        {
            get
            {
                return AFDShape.getSize(m_pShape);
            }
        }
    }
}

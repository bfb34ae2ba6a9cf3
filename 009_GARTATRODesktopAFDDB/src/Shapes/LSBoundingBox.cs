/*
 * A shape wrapper whose bounding-box override returns null, so it reports no box of its own.
 */
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB.Shapes
{
    public class LSBoundingBox : LSShape
    {
        public LSBoundingBox(AFDShapePtr shapeElementPtr)
            : base(shapeElementPtr)
        {
        }
        protected override LSBoundingBox getBoundingBox()
        {
            return null;
        }
    }
}

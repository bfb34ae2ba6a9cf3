/*
 * Turns a shape-type value and a native shape handle into the matching LSShape subclass.
 */
using System;
using GARTATRO.Desktop.AFD.Interop;
using GARTATRO.Desktop.AFDDB.Shapes;

namespace GARTATRO.Desktop.AFDDB
{
  // Factory pattern
  public static class LSShapeFactory
  {
    /// <summary>
    /// Three shape types are mapped. Any other value throws ArgumentException, and the handle is
    /// passed to the chosen constructor unchecked.
    /// </summary>
    public static LSShape Create(LSShape.ShapeType type, AFDShapePtr ShapePtr)
    { 
      switch (type) 
      { 
        case LSShape.ShapeType.SHP_POINT:
          return new LSShapePoint(ShapePtr);
        case LSShape.ShapeType.SHP_RECTANGLE:
          return new LSShapeRectangle(ShapePtr);
        case LSShape.ShapeType.SHP_STROKE:
          return new LSShapeStroke(ShapePtr);
        default:
          throw new ArgumentException("Unknown Type passed into LSShapeFactory.");
      }
    }
  }
}

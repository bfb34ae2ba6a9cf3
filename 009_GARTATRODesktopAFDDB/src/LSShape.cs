using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using GARTATRO.Desktop.AFD.Interop;

using GARTATRO.Desktop.AFDDB.Shapes;

namespace GARTATRO.Desktop.AFDDB
{
    public class LSShape : List<LSShapeVertex>
    {
        public enum ShapeType
        {
            SHP_POINT = 0,
            SHP_LINESEGMENT = 1,
            SHP_RECTANGLE = 2,
            SHP_ELLIPSE = 3,
            SHP_POLYGON = 4,
            SHP_POLYLINE = 5,
            SHP_STROKE = 6,
            SHP_COMPOSITE = 7,
        }

        /// <summary>
        /// Intersect Shape type
        /// </summary>
        public enum EIntersectType
        {
            NA,             // Not Applicable
            External,       // Outside of the shape
            Internal1,      // Inside the shape
            Internal2,      // Inside the shape
            Clip            // Intersect the boundary
        }

        #region Attributes

        private UInt64 m_llShapeID;
        private Int64 m_llStrokeTime;
        public Int64 writingStrokeTime;
        private Point[] m_aoPoints;
        protected AFDShapePtr m_pShape = (AFDShapePtr)IntPtr.Zero;

        #endregion

        /// <summary>
        /// Internal Intersect Type
        /// </summary>
        private EIntersectType _intersectType;

        public LSShape(AFDShapePtr shapeElementPtr)
            : base()
        {
            if (shapeElementPtr == IntPtr.Zero)
            {
                throw new Exception("Invalid shape element pointer specified.");
            }

            m_pShape = shapeElementPtr;

            // Hydrate the necessary properties while we have the pointer to the 
            // data object...
            HydrateProperties();
        }

        private void HydrateProperties()
        {
            int nVertices = AFDShape.getNbrVertices(m_pShape);
            m_aoPoints = new Point[nVertices];
            for (short nCnt = 0; nCnt < nVertices; nCnt++)
            {
                int x = 0, y = 0;
                Int16 force = 0;
                UInt16 azimuth = 0;
                AFDShape.getXYFD(m_pShape, nCnt, ref x, ref y, ref force, ref azimuth);
                LSShapeVertex oVertex = new LSShapeVertex(nCnt,
                    x, y,
                    azimuth, force);
                base.Add(oVertex);

                m_aoPoints[nCnt] = new Point(x, y);
            }
        }
        public LSShapePoint getCenterOfMass()
        {
            if (m_pShape != IntPtr.Zero)
            {
                AFDPointPtr pPt = AFDShape.createCenterOfMass(m_pShape);
                AFDShapePtr pntPtr = (AFDShapePtr)(IntPtr)pPt;

                return new LSShapePoint(pntPtr);
            }

            return null;
        }

        protected virtual LSBoundingBox getBoundingBox()
        {
            if (m_pShape != IntPtr.Zero)
            {
                AFDRectanglePtr pRect = AFDShape.createBoundingBox(m_pShape);
                if (pRect == IntPtr.Zero)
                {
                    return null;
                }

                AFDShapePtr pntPtr = (AFDShapePtr)pRect.typedPointer;

                return new LSBoundingBox(pntPtr);
            }

            return null;
        }

        #region Properties

        /// <summary>
        /// The underlying AFD shape pointer
        /// </summary>
        public AFDShapePtr anotoPtr
        {
            get { return m_pShape; }
        }

        /// <summary>
        /// This is the pen id + 16 bits of unspecified data.
        /// </summary>
        public UInt64 shapeID
        {
            get { return m_llShapeID; }
            set { m_llShapeID = value; }
        }

        /// <summary>
        /// Returns the Anoto Area ID that is compared against the Anoto Page Template.
        /// </summary>
        public int AreaID
        {
            get
            {
                UInt64 mask = 0xFFFF;
                UInt64 areaID = (m_llShapeID >> 8) & mask;
                return Convert.ToInt32(areaID);
            }
        }

        /// <summary>
        /// Returns the InstanceID if the area ID is shared
        /// </summary>
        public int InstanceID
        {
            get
            {
                UInt64 mask = 0xFFFF;
                UInt64 instanceID = (m_llShapeID >> 24) & mask;
                return Convert.ToInt32(instanceID);
            }
        }

        /// <summary>
        /// Returns the z-order of that shape, the larger the number the deeper the shape.
        /// 0 is the top most shape.
        /// </summary>
        public int ZOrder
        {
            get
            {
                UInt64 mask = 0x7FFF;
                UInt64 zOrder = (m_llShapeID >> 48) & mask;
                return Convert.ToInt32(zOrder);
            }
        }

        /// <summary>
        /// Returns a boolean indicating if the shape is a transparent. Transparent shapes
        /// require one or more occlusive shapes for merging. Merging itself is using AFD SDK's
        /// AFDMerger class.
        /// </summary>
        public bool IsTransparent
        {
            get
            {
                UInt64 occlusiveBit = (m_llShapeID >> 1) & 1;
                return occlusiveBit == 0;
            }
        }

        /// <summary>
        /// Returns a boolean indicating if the shape is occlusive. Occlusive shapes
        /// occludes all the objects underneath.
        /// </summary>
        public bool IsOcclusive
        {
            get
            {
                UInt64 occlusiveBit = (m_llShapeID >> 1) & 1;
                return occlusiveBit == 1;
            }
        }

        /// <summary>
        /// Returns a boolean value indicating if the shape is additive. Additive shapes
        /// add the strokes to what's underneath.
        /// </summary>
        public bool IsAdditive
        {
            get { return ((m_llShapeID & 1) == 0); }
        }

        /// <summary>
        /// Returns a boolean value indicating if the shape is subtractive. Subtractive shapes
        /// remove all the strokes from what's underneath.
        /// </summary>
        public bool IsSubtractive
        {
            get { return ((m_llShapeID & 1) == 1); }
        }


        /// <summary>
        /// Returns the outer bounding box
        /// </summary>
        public LSBoundingBox boundingBox
        {
            get
            {
                if (m_pShape != IntPtr.Zero)
                {
                    AFDRectanglePtr pRect = AFDShape.createBoundingBox(m_pShape);
                    if (pRect == IntPtr.Zero)
                    {
                        return null;
                    }

                    AFDShapePtr pntPtr = (AFDShapePtr)pRect.typedPointer;

                    return new LSBoundingBox(pntPtr);
                }

                return null;
            }
        }

        /// <summary>
        /// Getter for total shape vertices
        /// </summary>
        public int numberOfVertices
        {
            get { return this.Count; }
        }

        /// <summary>
        /// Shape type
        /// </summary>
        public ShapeType type
        {
            get
            {
                if (m_pShape != IntPtr.Zero)
                {
                    return (ShapeType)Enum.ToObject(typeof(ShapeType),
                        AFDShape.getType(this.m_pShape));
                }

                return ShapeType.SHP_POINT;
            }
        }

        /// <summary>
        /// Stroke time in milliseconds
        /// </summary>
        public Int64 strokeTime
        {
            get { return m_llStrokeTime; }
            set { m_llStrokeTime = value; }
        }

        /// <summary>
        /// point version of vertex
        /// </summary>
        public Point[] Points
        {
            get { return m_aoPoints; }
        }

        /// <summary>
        /// Intersect Type, internal use
        /// </summary>
        public EIntersectType IntersectType
        {
            get { return _intersectType; }
            set { _intersectType = value; }
        }

        #endregion
    }
}

using System;
using System.IO;
using System.Collections.Generic;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
    /// <summary>
    /// Collection of the shapes held in an AFD area collection.
    /// </summary>
    public class LSAreaCollection : List<LSShape>
    {
        private AFDAreaCollectionPtr m_pCollection;

        /// <summary>
        /// Construct an LSAreaCollection from collectionPtr
        /// </summary>
        /// <param name="collectionPtr">Pointer to an AFDAreaCollection</param>
        public LSAreaCollection(AFDAreaCollectionPtr collectionPtr)
        {
            if (collectionPtr == IntPtr.Zero)
            {
                throw new Exception("Invalid collection pointer specified.");
            }

            m_pCollection = collectionPtr;

            HydrateCollection();
        }

        /// <summary>
        /// Gets a list of shapes that intersect with the given shape.
        /// </summary>
        /// <param name="intersectingShape">Shape to check for intersection.</param>
        /// <returns>List of LSShape objects that intersect.</returns>
        public List<LSShape> getIntersectingShapes(LSShape intersectingShape)
        {
            if (this.Count < 2)
            {
                return null;
            }
            
            ulong[] intersectIDs = new ulong[this.Count - 1];
            int[] intersectTypes = new int[this.Count - 1];
            int count = AFDAreaCollection.intersect(m_pCollection, intersectingShape.anotoPtr, intersectIDs, intersectTypes, this.Count - 1);
            if (count == 0)
            {
                return null;
            }
            
            List<LSShape> intersectingShapes = new List<LSShape>(count);
            for (int i = 0; i < count; i++)
            {
                foreach(LSShape shape in this)
                {
                    if (shape.shapeID == intersectIDs[i])
                    {
                        shape.IntersectType = (LSShape.EIntersectType) intersectTypes[i] + 1;
                        intersectingShapes.Add(shape);
                        break;
                    }
                }
            }

            return intersectingShapes;
        }

        /// <summary>
        /// Hydrates the LSAreaCollection with the shapes.
        /// </summary>
        private void HydrateCollection()
        {
            //Check that we have a valid pointer.
            if (m_pCollection != IntPtr.Zero)
            {
                //Get an iterator for the collection.
                AFDShapeIteratorPtr iteratorPtr =
                    AFDAreaCollection.iteratorCreate(m_pCollection);

                //Iterate through the shapes.
                while (!AFDAreaCollection.iteratorEnd(iteratorPtr))
                {
                    //shapeId passed byRef to get set to new shape's ID.
                    System.UInt64 shapeId = 0;
                    AFDShapePtr shapeElementPtr =
                        AFDAreaCollection.iteratorGetNextShape(iteratorPtr,
                        ref shapeId);

                    //Create an LSShape based on the element pointer.
                    LSShape shape = 
                        LSShapeFactory.Create((LSShape.ShapeType) Enum.ToObject(typeof(LSShape.ShapeType), AFDShape.getType(shapeElementPtr)),
                        shapeElementPtr);
                    //Set the new shape's ID.
                    shape.shapeID = shapeId;
                    
                    //Add the shape to the list.
                    this.Add(shape);
                }

                AFDAreaCollection.iteratorDestroy(ref iteratorPtr);
            }
        }
    }
}

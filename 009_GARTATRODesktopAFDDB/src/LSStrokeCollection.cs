/*
 * Turns the strokes of a native transaction list into LSShapeStroke objects that carry absolute
 * times. The constructor creates the native stroke collection, either filtered to one transaction
 * or covering the whole list, and hydrates it at once. Each stroke's time is the start time plus
 * its native offset, and every vertex is then stamped with the time of its stroke. Dispose
 * releases the native collection, and the caller owns that call.
 */
using System;
using System.Collections.Generic;
using GARTATRO.Desktop.AFDDB.Shapes;

using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
    public class LSStrokeCollection : List<LSShapeStroke>, IDisposable
    {
        private long m_llStrokeStartTime = 0;
        private AFDStrokeCollectionPtr m_pStrokeCollection = (AFDStrokeCollectionPtr)IntPtr.Zero;

        public LSStrokeCollection(AFDTransactionListPtr listPtr, AFDTransactionHandle transactionHandle, long strokeStartTime, AFDTransactionHandle filter)
        {
            // Check Params
            if (listPtr == IntPtr.Zero)
            {
                throw new ArgumentNullException("Invalid AFDTransactionListPtr Pointer reference.");
            }

            if (transactionHandle == IntPtr.Zero)
            {
                throw new ArgumentNullException("Invalid AFDTransactionHandle Pointer reference.");
            }

            // The start time must be stored before HydrateCollection runs, because hydration adds
            // it to each stroke's offset.
            m_llStrokeStartTime = strokeStartTime;
            // The filter handle is only compared with zero. A non-zero value selects the filtered
            // creation, which is scoped by transactionHandle; a zero value converts the whole
            // list.
            if (filter != IntPtr.Zero)
            {
                m_pStrokeCollection = AFDPenData.createStrokeObjectFromTransactionListFiltered(listPtr, transactionHandle);
            }
            else
            {
                m_pStrokeCollection = AFDPenData.createStrokeObjectFromTransactionList(listPtr);
            }

            // Self-Hydrate Shapes
            HydrateCollection();
        }

        public void Dispose()
        {
            if (m_pStrokeCollection != IntPtr.Zero)
            {
                // Destroy shape collection
                AFDAreaCollectionPtr pAreaCollection = (AFDAreaCollectionPtr)(IntPtr)m_pStrokeCollection;
                // The stroke collection is released through the area-collection destroy call,
                // matching the area-collection iterator used to read it.
                AFDAreaCollection.destroy(ref pAreaCollection);
            }
        }

        // Anto stroke init
        private void HydrateCollection()
        {
            if (m_pStrokeCollection != IntPtr.Zero)
            {
                AFDShapeIteratorPtr oIter = AFDAreaCollection.iteratorCreate((AFDAreaCollectionPtr)(IntPtr)m_pStrokeCollection);
                while (!GARTATRO.Desktop.AFD.Interop.AFDAreaCollection.iteratorEnd(oIter))
                {
                    long nOffset = 0;
                    AFDStrokePtr pStrokePtr = GARTATRO.Desktop.AFD.Interop.AFDAreaCollection.iteratorGetNextStroke(oIter, ref nOffset);
                    // The shape type read from the native stroke selects the wrapper class that
                    // LSShapeFactory creates.
                    LSShape pNextShape = LSShapeFactory.Create(
                        (LSShape.ShapeType)Enum.ToObject(typeof(LSShape.ShapeType),
                        GARTATRO.Desktop.AFD.Interop.AFDShape.getType((AFDShapePtr)(IntPtr)pStrokePtr)),
                        (AFDShapePtr)(IntPtr)pStrokePtr);

                    // With a start time of 1000 ms and an offset of 250, the stroke time is 1250
                    // ms.
                    pNextShape.strokeTime = m_llStrokeStartTime + nOffset;

                    // The factory result must be an LSShapeStroke, or this cast throws
                    // InvalidCastException.
                    Add((LSShapeStroke)pNextShape);
                }

                AFDAreaCollection.iteratorDestroy(ref oIter);

                // Write point based on shape collection time
                foreach (LSShapeStroke stk in this)
                {
                    for (int nCnt = 0; nCnt < stk.Count; nCnt ++)
                    {
                        stk[nCnt].writingStrokeTime = stk.strokeTime;
                    }
                }
            }
        }

        #region Properties
        public Int64 StrokeStartTime
        {
            get { return m_llStrokeStartTime; }
            set { m_llStrokeStartTime = value; }
        }

        #endregion 

    }
}

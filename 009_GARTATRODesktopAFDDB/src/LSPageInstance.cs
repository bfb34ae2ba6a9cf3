/*
 * Wraps one native page instance, a particular copy of a page template, and reads its address,
 * page and copy numbers, strokes, timestamps and properties. Strokes and times come from the
 * transaction collection, which is created on first use and cached for the wrapper's lifetime. A
 * wrapper made by the parameterless constructor has a zero pointer. It answers with default
 * numbers, null collections, zero strokes and DateTime.MinValue times.
 */
using System;
using GARTATRO.Desktop.AFD.Interop;
using GARTATRO.Common.Util.Logger;
using GARTATRO.Desktop.AFDDB.Shapes;

namespace GARTATRO.Desktop.AFDDB
{
    // This class works as a convenience abstraction object
    // for an underlying IAnoto PageInstance object.
    public class LSPageInstance
    {
        private AFDPageInstancePtr m_pPageInstance = IntPtr.Zero;
        private LSTransactionCollection m_oTransactionCollection;

        public LSPageInstance()
        {
            //Do Nothing
        }

        public LSPageInstance(AFDPageInstancePtr pagePtr)
        {
            if (pagePtr == IntPtr.Zero)
            {
                throw new Exception("Invalid AFD page instance pointer specified.");
            }
            m_pPageInstance = pagePtr;
        }

        /// <summary>
        /// Treats the strokes of all transactions as one list in transaction order. With
        /// transactions holding 3 and 5 strokes, index 4 skips the first (4 − 3 = 1) and returns
        /// stroke 1 of the second. An index at or beyond the total gives null.
        /// </summary>
        public LSShapeStroke GetStroke(int nIndex)
        {
            // find the transaction that has the stroke
            if (transactionCollection != null)
            foreach (LSTransaction t in transactionCollection)
            {
                if (nIndex >= t.strokes.Count)
                {
                    nIndex -= t.strokes.Count;
                }
                else
                {
                    return t.strokes[nIndex];
                }
            }
            return null;
        }

        #region Properties and Accessors
        public AFDPageInstancePtr anotoPtr
        {
            get { return m_pPageInstance; }
        }

        public UInt64 pageAddress
        {
            get
            {
                if (m_pPageInstance != IntPtr.Zero)
                {
                    return AFDPageInstance.getPageAddress(m_pPageInstance);
                }

                return 0;
            }
        }

        public int pageNumber
        {
            get
            {
                if (m_pPageInstance != IntPtr.Zero)
                {
                    return AFDPageInstance.getPageNbr(m_pPageInstance);
                }

                return 0;
            }
        }

        public int copy
        {
            get
            {
                if (m_pPageInstance != IntPtr.Zero)
                {
                    return AFDPageInstance.getCopyNbr(m_pPageInstance);
                }

                // -1, not 0, marks a missing instance, since copy numbers start at 0.
                return -1;
            }
        }

        public int NumStrokes
        {
            get
            {
                int nNumStrokes = 0;
                if (transactionCollection != null)
                foreach (LSTransaction transaction in transactionCollection)
                {
                    nNumStrokes += transaction.strokes.Count;
                }
                return nNumStrokes;
            }
        }

        public DateTime FirstModified
        {
            get { return ModifiedTime(true); }
        }

        public DateTime LastModified
        {
            get { return ModifiedTime(false); }
        }

        // Earliest or latest pen timestamp (milliseconds since 1970) of the page's transactions.
        private DateTime ModifiedTime(bool bFirst)
        {
            ulong nTime = bFirst ? ulong.MaxValue : 0;
            if (transactionCollection != null)
                foreach (LSTransaction t in transactionCollection)
                {
                    // The high and low 32-bit halves are joined into one millisecond count. High 1
                    // and low 0 give 4294967296 ms, about 49.7 days after 1970.
                    ulong nStamp = ((ulong)t.timeStampHigh << 32) | t.timeStampLow;
                    nTime = bFirst ? Math.Min(nTime, nStamp) : Math.Max(nTime, nStamp);
                }
            // A value still at its starting sentinel means no transaction was seen, which is
            // reported as DateTime.MinValue.
            if (nTime == (bFirst ? ulong.MaxValue : 0)) return DateTime.MinValue;
            // The millisecond count is taken as UTC from the Unix epoch and converted to local
            // time.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(nTime).ToLocalTime();
        }

        public LSTransactionCollection transactionCollection
        {
            get
            {
                if (m_pPageInstance != IntPtr.Zero)
                {
                    if (m_oTransactionCollection == null)
                        m_oTransactionCollection = new LSTransactionCollection(this);

                    return m_oTransactionCollection;
                }

                return null;
            }
        }

        /// <summary>
        /// Unlike transactionCollection, a new property collection is built on each read.
        /// </summary>
        public LSPropertyCollection propertyCollection
        {
            get
            {
                if (m_pPageInstance != IntPtr.Zero)
                {
                    return new LSPropertyCollection(m_pPageInstance);
                }

                return null;
            }
        }

        #endregion
    }
}

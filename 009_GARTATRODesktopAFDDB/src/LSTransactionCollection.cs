/*
 * Wraps a native transaction list as a list of LSTransaction objects. The list can come from an
 * existing handle, from a page instance, or from a document's pen data. Hydration walks the native
 * iterator once and wraps each transaction with the shared list handle and a filter. The strokes
 * property builds a stroke collection for the whole list, timed from the first transaction.
 */
using System;
using System.Collections.Generic;

using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
    public class LSTransactionCollection : List<LSTransaction>
    {
        private AFDTransactionListPtr m_pTransactionList = (AFDTransactionListPtr)IntPtr.Zero;

        public LSTransactionCollection()
        { }

        public LSTransactionCollection(AFDTransactionListPtr transactionList)
        {
            // Ensure we don't have an invalid pointer...
            if (transactionList == IntPtr.Zero)
            {
                throw new Exception("Invalid transaction list pointer specified.");
            }

            m_pTransactionList = transactionList;

            HydrateCollection();
        }

        public LSTransactionCollection(LSPageInstance oPageInstance)
        {
            m_pTransactionList = GARTATRO.Desktop.AFD.Interop.AFDPageInstance.CreateTransactionList(
                oPageInstance.anotoPtr,
                ulong.MaxValue);

            HydrateCollection();
        }

        /// <summary>
        /// Unlike the handle constructor, a zero result from loadCreate does not throw; it leaves
        /// an empty collection.
        /// </summary>
        public LSTransactionCollection(LSDocument oDocument)
        {
            m_pTransactionList = AFDPenData.loadCreate(oDocument.coreDocPtr);

            if (m_pTransactionList != IntPtr.Zero)
            {
                HydrateCollection();
            }
        }

        // An internal method to hydrate the collection with members of the AFD
        // transaction list...
        private void HydrateCollection()
        {
            if (m_pTransactionList != IntPtr.Zero)
            {
                // One filter handle is created per hydration and passed to every transaction.
                // Because LSStrokeCollection only checks it against zero, each transaction's
                // strokes use the filtered creation for that transaction's own handle.
                AFDTransactionHandle filter = AFDPenData.createFilterAll();

                AFDTransactionIteratorPtr pIterator = AFDPenData.iteratorCreate(m_pTransactionList);

                while (!GARTATRO.Desktop.AFD.Interop.AFDPenData.iteratorEnd(pIterator))
                {
                    AFDTransactionHandle pTransaction = GARTATRO.Desktop.AFD.Interop.AFDPenData.iteratorGetNextTransaction(pIterator);

                    LSTransaction oNextTransaction = new LSTransaction(m_pTransactionList, pTransaction, filter);

                    Add(oNextTransaction);
                }

                AFDPenData.iteratorDestroy(ref pIterator);

                // Released once, after the last transaction has been wrapped.
                AFDPenData.destroy(ref filter);
            }
        }

        #region Properties
        public AFDTransactionListPtr anotoPtr
        {
            get { return m_pTransactionList; }
        }

        /// <summary>
        /// Builds a new collection on every access, and the caller must dispose it. The zero filter
        /// selects the unfiltered path over the whole list. The start time joins the first
        /// transaction's timestamp halves: a high part of 1 and a low part of 5 give 4294967301. An
        /// empty or missing list returns null.
        /// </summary>
        public LSStrokeCollection strokes
        {
            get
            {
                if (m_pTransactionList == IntPtr.Zero) return null;
                AFDTransactionIteratorPtr pIterator = AFDPenData.iteratorCreate(m_pTransactionList);
                AFDTransactionHandle pFirst = AFDPenData.iteratorEnd(pIterator) ? IntPtr.Zero : (IntPtr)AFDPenData.iteratorGetNextTransaction(pIterator);
                AFDPenData.iteratorDestroy(ref pIterator);
                if (pFirst == IntPtr.Zero) return null;
                uint nLow = 0, nHigh = 0;
                AFDPenData.getTimestamps(pFirst, ref nLow, ref nHigh);
                return new LSStrokeCollection(m_pTransactionList, pFirst, (long)(((ulong)nHigh << 32) | nLow), IntPtr.Zero);
            }
        }

        #endregion

    }
}

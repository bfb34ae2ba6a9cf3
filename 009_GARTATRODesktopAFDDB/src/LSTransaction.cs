using System;
using System.Linq;

using GARTATRO.Desktop.AFD.Interop;


namespace GARTATRO.Desktop.AFDDB
{
  /// <summary>
	/// Container class for anoto stroke messages and classes.
	/// </summary>
	/// <remarks>
	/// This class is a light-weight wrapper around the lower-level
	/// AFDTransactionHandle and AFDTransactionListPtr.  Instances of this
	/// class are best obtained by enumerating an LSTransactionCollection
	/// object.  
  /// 
  /// NOTE: the liftoff transaction (Type = AFDTransaction.STROKECONTEXT)
  /// A liftoff does not have a bounding rectangle 
  /// (i.e. XMIN, XMAX, YMIN, YMAX = 0).
	/// </remarks>
	public class LSTransaction
	{
		#region Private Attributes
		private LSStrokeCollection m_oStrokes;  
		private AFDTransactionListPtr m_pParentHandle = (AFDTransactionListPtr)IntPtr.Zero;
		private AFDTransactionHandle m_pTransactionHandle = (AFDTransactionHandle)IntPtr.Zero;
		private AFDTransactionHandle m_pFilter = (AFDTransactionHandle)IntPtr.Zero;
		#endregion

		#region Constructors
		public LSTransaction()
		{ }


		/// <summary>
		/// Internal constructor for initialization of the class by parsing
		/// an AFDTransactionHandle and its corresponding AFDTransactionListPtr.
		/// </summary>
		/// <param name="parentHandle">AFDTransactionListPtr</param>
		/// <param name="transactionHandle">AFDTransactionHandle</param>
		public LSTransaction(AFDTransactionListPtr parentHandle, AFDTransactionHandle transactionHandle, AFDTransactionHandle filter)
		{
			// Ensure we don't have an invalid pointer...
			if (parentHandle == IntPtr.Zero || transactionHandle == IntPtr.Zero)
			{
				throw new Exception("Invalid parent or transaction handle specified.");
			}

			m_pParentHandle = parentHandle;
			m_pTransactionHandle = transactionHandle;
            m_pFilter = filter;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the page number [page-address] assigned to the pen stroke [transaction].
		/// </summary>
		/// <remarks>The LSPageAddress class can be used for further processing of page data.</remarks>
		public UInt64 PageNumber
		{
			get
			{
				if (m_pTransactionHandle != IntPtr.Zero)
				{
					return AFDPenData.getPage(m_pTransactionHandle);
				}

				return 0x00;
			}
		}

		/// <summary>
		/// Gets the PA version of the getPageNumber() method.
		/// </summary>
		/// <seealso cref="LSPageAddress.ConvertAddressToPA"/>
		public string PageAddress
		{
			get
			{
				if (m_pTransactionHandle != IntPtr.Zero)
				{
                    // Version 1.7
                    // Get Page Address
                    ulong lPage = AFDPenData.getPage(m_pTransactionHandle);
                    return LSPageAddress.ConvertAddressToPA(lPage);
				}

				return "";
			}
		}

		/// <summary>
		/// Gets the high portion of the timestamp in base 10 (epoch) for the given stroke.
		/// </summary>
		public UInt32 timeStampHigh
		{
			get
			{
				if (m_pTransactionHandle != IntPtr.Zero)
				{
					UInt32 nLow = 0, nHigh = 0;
					AFDPenData.getTimestamps(this.m_pTransactionHandle, ref nLow, ref nHigh);

					return nHigh;
				}
				return 0;
			}
		}


		/// <summary>
		/// Gets the low portion of the timestamp in base 10 (epoch) for the given stroke.
		/// </summary>
		public UInt32 timeStampLow
		{
			get
			{
				if (m_pTransactionHandle != IntPtr.Zero)
				{
					UInt32 nLow = 0, nHigh = 0;
					AFDPenData.getTimestamps(this.m_pTransactionHandle, ref nLow, ref nHigh);

					return nLow;
				}
				return 0;
			}
		}


		/// <summary>
		/// Getter for the Anoto transaction type
		/// </summary>
		/// <remarks>Details of use are covered in the the Anoto Pen Data Format rev1.0</remarks>
		public UInt16 type
		{
			get
			{
				if (m_pTransactionHandle != IntPtr.Zero)
				{
					UInt16 nRetType = 0;
					AFDPenData.getType(m_pTransactionHandle, ref nRetType);
					return nRetType;
				}

				return 0;
			}
		}


		/// <summary>
		/// Gets the unique transaction stroke id, read from the page stream.
		/// </summary>
		public UInt64 penID
		{
			get
			{
				if (m_pTransactionHandle != IntPtr.Zero)
				{
					return AFDPenData.getPenId(this.m_pTransactionHandle);
				}

				return 0x00;
			}
		}

		/// <summary>
		/// Getter for the AFDTransactionStrokeCollectionPtr object
		/// </summary>
		public LSStrokeCollection strokes
		{
			get
			{
				if (m_oStrokes == null)
				{
					m_oStrokes = new LSStrokeCollection(m_pParentHandle, m_pTransactionHandle, (long)(((ulong)this.timeStampHigh << 32) | this.timeStampLow), m_pFilter);
				}

				return m_oStrokes;
			}
		}

		#endregion

	}
}

/*
 * Iterator over the matches of a FindResult. It exposes one occurrence's label, score, search
 * unit, ink ranges and characters. Every getter forwards to one static IOccurrenceIteratorInvoker
 * with this iterator as the target, so values are read afresh each time. InputRange is the only
 * member with managed logic: it copies the engine's range records into InputRangeElement objects.
 */
using System;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.inksearch;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Lead to a list of Occurrence.
    /// </summary>
    /// <since> 2.1</since>
	public sealed class OccurrenceIterator : Iterator
	{
	    private static readonly  IOccurrenceIteratorInvoker iOccurrenceIteratorInvoker = new IOccurrenceIteratorInvoker();

		/// <summary>
		///  Gets the conventional name of the occurrence type corresponding to this occurrence, from the code that defines
		///  it. For example, the label for an occurrence for a word should be "word".
		///  
		///  (Based on GardeTix 2.0)
		/// </summary>
		/// <returns>A String.</returns>
		public string GetLabel()
		{
			// Managed string form of the label; the Charset overload returns encoded bytes
			// instead.
			return iOccurrenceIteratorInvoker.GetLabel(this);
		}

	    /// <summary>
		///  Gets the conventional name of the occurrence type corresponding to this occurrence, from the code that defines
		///  it. For example, the label for an occurrence for a word should be "word".
		///  
		///  (Based on GardeTix 2.0)
		/// </summary>
		/// <returns>A String.</returns>
		/// <param name="charset"> charset is the charset flag to use for the encoding of the label. The label is encoded in the returned buffer.</param>
	    public byte[] GetLabel(Charset charset)
	    {
	        // The caller decodes the returned bytes with the same charset it passed in.
	        return iOccurrenceIteratorInvoker.GetLabel(this, charset);
	    }

		/// <summary>
		///  Gets the score of the occurrence.
		///  
		///  (Based on GardeTix 2.0)
		/// </summary>
		/// <returns>a float.</returns>
		public float Score
		{
			get
			{
                return iOccurrenceIteratorInvoker.GetScore(this);
            }
        }
        
        /// <summary>
		///  Gets the list of element ranges from InkSearch.Indexer.DataSource of all elements contained in the
		///  occurrence.
		///  
		///  (Based on GardeTix 2.0)
		/// </summary>
		/// <returns>an InkRange</returns>
        public InputRange InputRange
        	{
        		get
        			{
                    	// One native record per range. Each record has a first and a last locator
                    	// made of a unit, a component and an item index.
                    	voInputRangeElement[] inputRanges = iOccurrenceIteratorInvoker.GetInputRange (this);
                        // The array has the same length as the native one, so an empty result
                        // gives an InputRange with no elements. A null array would throw
                        // NullReferenceException here.
                        InputRangeElement[] ranges = new InputRangeElement[inputRanges.Length];
                        for (int i = 0; i < ranges.Length; i++)
                            {
                                // Copies the three indexes field by field. For example, a record
                                // whose first end is unit 2, component 0, item 5 and whose last
                                // end is unit 2, component 0, item 9 becomes first (2,0,5) and
                                // last (2,0,9).
                                InputItemLocator first = new InputItemLocator(inputRanges[i].first.unitIndex, 
                                                                              inputRanges[i].first.componentIndex,
                                                                              inputRanges[i].first.itemIndex);
                                InputItemLocator last = new InputItemLocator(inputRanges[i].last.unitIndex, 
                                                                              inputRanges[i].last.componentIndex,
                                                                              inputRanges[i].last.itemIndex);
                                ranges[i] = new InputRangeElement(first,last);
                            }
                
                        // A new InputRange is built on every read, so a caller that needs it more
                        // than once should keep the result.
                        return new InputRange(ranges);
                	}
        	}
        
        	/// <summary>
		///  Gets the search unit of the occurrence. the search unit can be an input unit, a component, or an input item.
		///  
		///  (Based on GardeTix 2.0)
		/// </summary>
		/// <returns>A short</returns>
		public short SearchUnit
		{
			get
			{
                // Returned as the raw short from the engine, with no mapping to an enum here.
                return iOccurrenceIteratorInvoker.GetSearchUnit(this);
            }
        }
        
        /// <summary>
		///  Gets the list of occurrence's characters
		///  
		///  (Based on GardeTix 2.0)
		/// </summary>
		/// <returns>A list of OccurrenceCharacterIterator</returns>
		public OccurrenceCharacterIterator Characters
		{
			get
			{
                // Character-level iterator for this occurrence, from the same invoker.
                return iOccurrenceIteratorInvoker.GetOccurrenceCharacters(this);
            }
        }

		
		
		/// <summary>
		///  Duplicates the OccurrenceIterator. The clone has all the same properties than the original.
		/// </summary>
		/// <returns>An independant copy.</returns>
		/// 
		/// <seealso cref="EngineObject.Clone()"/>
		new public OccurrenceIterator Clone()
		{
			return ((OccurrenceIterator) base.Clone());
		}

		internal unsafe OccurrenceIterator(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

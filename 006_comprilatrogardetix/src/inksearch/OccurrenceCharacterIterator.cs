/*
 * Iterator over the characters of one occurrence, reached from OccurrenceIterator.Characters. The
 * label getters and InputRange forward to a static IOccurrenceCharacterIteratorInvoker with this
 * iterator as the target. InputRange turns the engine's range records into InputRangeElement
 * objects by the same copy that OccurrenceIterator.InputRange uses, so any change to that mapping
 * belongs in both places.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.inksearch;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
	///  Lead to a list of characters. Each character is represented by 1 string, 1 element of a <a href="../../com/prilatro/gardetix/inksearch/InkRange.html">InkRange</a> list and 1 integer.
	///  
	///  (Based on GardeTix 2.1)
	/// </summary>
	public sealed class OccurrenceCharacterIterator : Iterator
	{
        private static readonly IOccurrenceCharacterIteratorInvoker iOccurrenceCharacterIteratorInvoker = new IOccurrenceCharacterIteratorInvoker();

		/// <summary>
		///  Returns the label of the current occurrence character corresponding in UTF8.
		///  
		///  @return A string.
		///  
		///  (Based on GardeTix 2.1)
		/// </summary>
		/// <returns>a string.</returns>
		public string GetLabel()
		{
			// Managed string form; the Charset overload returns encoded bytes.
			return iOccurrenceCharacterIteratorInvoker.GetLabel(this);
		}

		/// <summary>
		///  Returns the label of the current occurrence character corresponding to its charset.
		///  
		///  
		///  (Based on GardeTix 2.1)
		/// </summary>
		/// <param name="charset">charset is the charset flag to use for the encoding of the label. </param>
		/// <returns>a string.</returns>
		public byte[] GetLabel(Charset charset)
		{
			// The bytes are encoded in the charset given, and the caller decodes them with that
			// same charset.
			return iOccurrenceCharacterIteratorInvoker.GetLabel(this, charset);
		}

		/// <summary>
		///  Gets the list of element ranges from InkSearch.Indexer.DataSource of all elements contained in the
		///  occurrence.
		///  
		///  (Based on GardeTix 2.1)
		/// </summary>
		/// <returns>a list of InkRange.</returns>
		public InputRange InputRange
		{
			get
			{
                voInputRangeElement[] inputRanges = iOccurrenceCharacterIteratorInvoker.GetInputRange (this);
                // One element per native record, so an empty array yields an empty InputRange.
                InputRangeElement[] ranges = new InputRangeElement[inputRanges.Length];
                for (int i = 0; i < ranges.Length; i++)
                {
                    // Each locator copies the unit, component and item index unchanged. For
                    // example, a record spanning unit 0, component 1, items 3 to 4 gives first
                    // (0,1,3) and last (0,1,4).
                    InputItemLocator first = new InputItemLocator(inputRanges[i].first.unitIndex, 
                                                                  inputRanges[i].first.componentIndex,
                                                                  inputRanges[i].first.itemIndex);
                    InputItemLocator last = new InputItemLocator(inputRanges[i].last.unitIndex, 
                                                                  inputRanges[i].last.componentIndex,
                                                                  inputRanges[i].last.itemIndex);
                    ranges[i] = new InputRangeElement(first,last);
                }
                
                // A new InputRange is built on every read.
                return new InputRange(ranges);
            }
		}

		
		/// <summary>
		///  Duplicates the OccurrenceCharacterIterator. The clone has all the same properties than the original.
		/// </summary>
		/// <returns>An independant copy.</returns>
		new public OccurrenceCharacterIterator Clone()
			{
				// Narrows the Iterator copy to OccurrenceCharacterIterator.
				return ((OccurrenceCharacterIterator) base.Clone());
			}


		internal unsafe OccurrenceCharacterIterator(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr {
/// <summary>
/// Split a recognized input into segments as they were recognized, each segment carrying a list of candidate
/// word or text alternatives and an optional resemblance score.
/// 
/// You can use the associated InputRange property to identify each segment, by its index and the index of the
/// first and the last item (i.e. stroke or character) in the segment.
/// Use the SelectedCandidateIndex property to identify the index of the candidate that is actually used
/// for each segment and iterate over all the candidates for a segment with a CandidateIterator
/// obtained with the candidates property.
/// </summary>
public sealed class SegmentIterator : com.prilatro.gardetix.engine.Iterator {
	private static readonly com.prilatro.gardetix.impl.hwr.ISegmentIteratorInvoker iSegmentIteratorInvoker = new com.prilatro.gardetix.impl.hwr.ISegmentIteratorInvoker(); // final

	/// <summary>
	/// Get the input range of the segment.
	/// </summary>
	public InputRange InputRange {
	    get {
	        voInputRangeElement[] inputRangeElements = iSegmentIteratorInvoker.GetInputRange(this); /* final */ 
	        InputRangeElement[] inputRange = new InputRangeElement[inputRangeElements.Length]; /* final */ 
	        for (int i = 0; i < inputRange.Length; i++) {
	            InputItemLocator first = new InputItemLocator(inputRangeElements[i].first.unitIndex, inputRangeElements[i].first.componentIndex, inputRangeElements[i].first.itemIndex); /* final */ 
	            InputItemLocator last = new InputItemLocator(inputRangeElements[i].last.unitIndex, inputRangeElements[i].last.componentIndex, inputRangeElements[i].last.itemIndex); /* final */
	            inputRange[i] = new InputRangeElement(first, last);
	        }
	        return new InputRange(inputRange);
	    }
	}

	/// <summary>
	/// The index of the candidate that is actually used for this segment.
	/// </summary>
	public uint SelectedCandidateIndex {
	    get {
	        return iSegmentIteratorInvoker.GetSelectedCandidateIndex(this);
	    }
	}

	/// <summary>
	/// The resemblance score for the segment.
	/// </summary>
	public float ResemblanceScore {
	    get {
	        return iSegmentIteratorInvoker.GetResemblanceScore(this);
	    }
	}

	/// <summary>
	/// An iterator that will let you go through the candidate list.
	/// </summary>
	public CandidateIterator Candidates {
	    get {
	        return iSegmentIteratorInvoker.GetCandidates(this);
	    }
	}

	/// <summary>
	/// {@inheritDoc}
	/// The SegmentIterator is still associated to the recognition result.
	/// </summary>
    public SegmentIterator Clone() {
		return (SegmentIterator)base.Clone();
	}

    /* Constructors */

    internal unsafe SegmentIterator(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference) {
    }
}

}

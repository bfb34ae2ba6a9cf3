using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr {
/// <summary>
/// Iterate over all words contained in a RecognitionResult.
/// <br></br>
/// <em>NO LONGER SUPPORTED, for the best path, please use <see cref="SegmentIterator"/>.</em>
/// </summary>
public sealed class WordIterator : com.prilatro.gardetix.engine.Iterator {
	/// <summary>
    /// The invoker of this iterator from the engine object API.
    /// </summary>
	private static readonly com.prilatro.gardetix.impl.hwr.IWordIteratorInvoker iWordIteratorInvoker = new com.prilatro.gardetix.impl.hwr.IWordIteratorInvoker(); // final

	/// <summary>
	/// Get a copy of the recognized word in the iterator's current position in the recognition result.
	/// </summary>
	/// <returns>The word</returns>
	public string Get() {
        return iWordIteratorInvoker.Get(this);
	}

	/// <summary>
	/// Get a copy of the recognized word in the iterator's current position in the recognition result,
	/// using a specific charset.
	/// </summary>
	/// <param name="charset">The charset of the desired word</param>
	/// <returns>The word</returns>
	public byte[] Get(com.prilatro.gardetix.engine.Charset charset) {
        return iWordIteratorInvoker.Get(this, charset);
    }

	/// <summary>
	/// {@inheritDoc} 
	/// The WordIterator is still associated to the recognition result.
	/// </summary>
    public WordIterator Clone() {
		return (WordIterator)base.Clone();
	}
    
    /* Constructors */

    internal unsafe WordIterator(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference) {
    }
}

}

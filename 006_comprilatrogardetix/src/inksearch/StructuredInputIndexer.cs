/*
 * Creates the structured full indexer. Apart from its Create method, which selects the native type
 * code, all behaviour comes from Indexer, including Run, Result and the size-accuracy reset. The
 * native object is built in the engine first and only then wrapped, so a null engine is rejected
 * before any native call.
 */
using System;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.inksearch;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines structured <a href="../../com/prilatro/gardetix/inksearch/Indexer.html">Indexer</a> objects. 
    /// This indexer is able
    /// to extract input units from the inserted location as well as components and input items by tracking input
    /// built into
    /// the ink object. Each component is a maximal set of traces in the ink object sharing a specific attribute. Each 
    /// input item is
    /// a set of trace in the component which are temporal ordered  i.e.           <span class="code">IsSet(V_inkObj) \wedge 
    /// IsLinked
    /// (V_inkObj,V_traceObjList) \Rightarrow TemporalOrder(V_traceObjList) </span>. In the sets of traces considered, the 
    /// traceObj and the
    /// subTraceObj the traces are the geometric representation and the trace describes the temporal and quality of the 
    /// input. 
    /// Compare to InkSearch.StructuredInputSlimIndexer, this indexer requires more resource for indexing a input unit. It 
    /// is however prefered
    /// if the matching mad by the finder is expected to be particula. Note that the special case of this indexer for HWR 
    /// (e.g. 
    /// <a href="../../com/prilatro/gardetix/hwr/HWRDigitizedInkStructuredDoc.html">HWRDigitizedInkStructuredDoc</a>) 
    /// can't be subclassed.
    /// @see InkSearch.StructuredInputSlimIndexer
    /// 
    /// @since release 2.0
    /// 
    /// (Based on GardeTix 2.0)
    /// </summary>
	public sealed class StructuredInputIndexer : Indexer
	{

	    /// <summary>
	    ///  Creates a new StructuredInputIndexer engine object..
	    /// </summary>
	    /// <param name="engine">an Engine (not null) to use for creating the input structured document object recognizer</param>    
	    /// <returns>Newly created structured input document recognizer</returns>
	    /// <exception cref="NullReferenceException">if the provided engine is null</exception> 
	    public static unsafe StructuredInputIndexer Create(Engine engine)
	    {
	        // Rejects null with NullReferenceException rather than ArgumentNullException, before
	        // engine.NativeReference would be read.
	        if ( engine == null  ) {
	            throw new NullReferenceException("invalid parent engine: null is not allowed");
	        }
	        // The slim structured indexer differs from this one only by passing
	        // VO_StructuredInputSlimIndexer.
	        return new StructuredInputIndexer(engine, Library.CreateObject(engine.NativeReference, (int) VO_INKSEARCH_T.VO_StructuredInputIndexer));
	    }	    

		/// <summary>
		/// Passes the engine and pointer to Indexer unchanged. It is internal, so outside callers
		/// must use Create.
		/// </summary>
		internal unsafe StructuredInputIndexer(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

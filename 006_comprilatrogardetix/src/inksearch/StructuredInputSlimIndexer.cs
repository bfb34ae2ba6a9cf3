/*
 * Creates the structured slim indexer. Like the other indexers it adds only a Create method, and
 * Run, Result and the size-accuracy reset come from Indexer.
 */
using System;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.inksearch;

namespace com.prilatro.gardetix.inksearch
{
    /// <summary>
    /// Defines structured <a href="../../com/prilatro/gardetix/inksearch/Indexer.html">Indexer</a> objects. 
    /// This indexer requires only few metadata
    /// extracted from
    /// the ink object is sorted for indexing. 
    /// Compare to InkSearch.StructuredInputIndexer, this indexer require less resource for indexing a input unit. It 
    /// considered all
    /// traces of the ink object as a set of ordered traces. Therefore if the matching mad by the finder is expected to be 
    /// particula.
    /// @see InkSearch.StructuredInputIndexer
    /// 
    /// @since release 2.0
    /// 
    /// (Based on GardeTix 2.0)
    /// </summary>
	public sealed class StructuredInputSlimIndexer : Indexer
	{

	    /// <summary>
	    ///  Creates a new StructuredInputSlimIndexer engine object..
	    /// </summary>
	    /// <param name="engine">an Engine (not null) to use for creating the input structured document object recognizer</param>
	    /// <returns>Newly created structured input document recognizer</returns>
	    /// <exception cref="NullReferenceException">if the provided engine is null</exception>
	    public static unsafe StructuredInputSlimIndexer Create(Engine engine)
	    {
	        // A null engine throws here, before any native object is created.
	        if ( engine == null  ) {
	            throw new NullReferenceException("invalid parent engine: null is not allowed");
	        }
	        // This type code is the only thing that sets this Create apart from the structured
	        // full indexer's, which passes VO_StructuredInputIndexer.
	        return new StructuredInputSlimIndexer(engine, Library.CreateObject(engine.NativeReference, (int) VO_INKSEARCH_T.VO_StructuredInputSlimIndexer));
	    }	    

		/// <summary>
		/// Internal, so callers outside the assembly must use Create.
		/// </summary>
		internal unsafe StructuredInputSlimIndexer(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

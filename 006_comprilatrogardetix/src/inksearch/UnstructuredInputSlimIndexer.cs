/*
 * Creates the unstructured slim indexer and lets callers restore its multiple-lines setting. It
 * mirrors UnstructuredInputIndexer member for member and differs only in the type code Create
 * passes. Run, Result and the size-accuracy reset come from Indexer.
 */
using System;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.inksearch;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines unstructured <a href="../../com/prilatro/gardetix/inksearch/Indexer.html">Indexer</a> objects. This 
    /// indexer requires only few metadata
    /// extracted from
    /// the ink object is sorted for indexing. For recognition engine modules, the input unit is composed from at least one ™Unit object that doesn't have any component and input item.
    /// Compare to InkSearch.UnstructuredInputIndexer, this indexer require less resource for indexing a input unit. It 
    /// considered all traces of 
    /// the ink object as a set of ordered traces. Therefore if the matching mad by the finder is expected to be 
    /// particula.
    /// @see InkSearch.UnstructuredInputIndexer
    /// 
    /// @since release 2.0
    /// 
    /// (Based on GardeTix 2.0)
    /// </summary>
	public sealed class UnstructuredInputSlimIndexer : Indexer
	{
        /// <summary>
	    ///  Creates a new UnstructuredInputSlimIndexer engine object..
	    /// </summary>
	    /// <param name="engine">an Engine (not null) to use for creating the input structured document object recognizer</param>
	    /// <returns>Newly created structured input document recognizer</returns>
	    /// <exception cref="NullReferenceException">if the provided engine is null</exception>
    	public static unsafe UnstructuredInputSlimIndexer Create(Engine engine)
	    {
	        // Null is rejected with NullReferenceException before any native object is created.
	        if ( engine == null  ) {
	            throw new NullReferenceException("invalid parent engine: null is not allowed");
	        }
	        // The full unstructured indexer passes VO_UnstructuredInputIndexer instead.
	        return new UnstructuredInputSlimIndexer(engine, Library.CreateObject(engine.NativeReference, (int) VO_INKSEARCH_T.VO_UnstructuredInputSlimIndexer));
	    }                  
        
        /// <summary>
        /// Resets parameters <a href="../../com/prilatro/gardetix/inksearch/UnstructuredInputSlimIndexer.html#
        /// PROP_DISABLE_MULTIPLE_LINES">PROP_DISABLE_MULTIPLE_LINES</a> to default value <span class="code">true</span>
        /// </summary>
        public unsafe void ResetDisableMultipleLines()
        {
            // The same value the full unstructured indexer uses. Null is passed as the value.
            Library.SetProperty(Engine.NativeReference, NativeReference, (int) VO_UNSTRUCTUREDINPUTSLIMINDEXER_PROP.VO_DISABLE_MULTIPLE_LINES, null, 1);
        }

		/// <summary>
		/// Internal, so instances made from outside the assembly come only from Create.
		/// </summary>
		internal unsafe UnstructuredInputSlimIndexer(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

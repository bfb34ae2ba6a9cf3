/*
 * Creates the unstructured full indexer and lets callers restore its multiple-lines setting.
 * Create builds the native object with the unstructured type code and wraps it.
 * ResetDisableMultipleLines writes one property on that object, and everything else comes from
 * Indexer.
 */
using System;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.impl.inksearch;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines unstructured InkSearch.Indexer objects. This indexer is able to extract input units from the inserted 
    /// location. The unstructured
    /// ink object declares one input unit which matches the location, and is composed of one UNKNOWN component. The input
    /// item set of the component must be linked in an unstructured way, i.e.  the input items are not linked to ordered 
    /// ink object. The unstructured
    /// ink object may have an insert-only and/or a removal-only location (as ™IObject::Ancestor insert- and removal-only
    /// nodes do). Compare to InkSearch.UnstructuredInputSlimIndexer, this indexer requires more resource for indexing an 
    /// input unit. It is however prefered
    /// if the matching mad by the finder is expected to be particula. 
    /// @see InkSearch.UnstructuredInputSlimIndexer
    /// 
    /// @since release 2.0
    /// 
    /// (Based on GardeTix 2.0)
    /// </summary>
	public sealed class UnstructuredInputIndexer : Indexer
	{
        /// <summary>
	    ///  Creates a new UnstructuredInputIndexer engine object..
	    /// </summary>
	    /// <param name="engine">an Engine (not null) to use for creating the input structured document object recognizer</param>
	    /// <returns>Newly created structured input document recognizer</returns>
	    /// <exception cref="NullReferenceException">if the provided engine is null</exception>
    	public static unsafe UnstructuredInputIndexer Create(Engine engine)
	    {
	        // Checked before engine.NativeReference is read, so a null engine fails with a
	        // NullReferenceException that carries this message.
	        if ( engine == null  ) {
	            throw new NullReferenceException("invalid parent engine: null is not allowed");
	        }
	        return new UnstructuredInputIndexer(engine, Library.CreateObject(engine.NativeReference, (int) VO_INKSEARCH_T.VO_UnstructuredInputIndexer));
	    }                  
        
        /// <summary>
        /// Resets parameters <a href="../../com/prilatro/gardetix/inksearch/UnstructuredInputIndexer.html#
        /// PROP_DISABLE_MULTIPLE_LINES">PROP_DISABLE_MULTIPLE_LINES</a> to default value <span class="code">true</span>
        /// </summary>
        public unsafe void ResetDisableMultipleLines()
        {
            // The slim indexer passes the same code. Null goes in as the value, while
            // Engine.NativeReference and NativeReference name the engine and the object being
            // changed.
            Library.SetProperty(Engine.NativeReference, NativeReference, (int) VO_UNSTRUCTUREDINPUTINDEXER_PROP.VO_DISABLE_MULTIPLE_LINES, null, 1);
        }

		/// <summary>
		/// Internal, so outside callers go through Create.
		/// </summary>
		internal unsafe UnstructuredInputIndexer(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

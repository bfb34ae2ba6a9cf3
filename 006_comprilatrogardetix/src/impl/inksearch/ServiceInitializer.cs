/*
 * Registers every InkSearch managed type and exception class with the engine factories, once. The
 * empty Initialize exists only to be called. Finder's and Indexer's static constructors call it,
 * and that first access runs this class's static constructor, which performs the registrations.
 */
using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.inksearch
{
	/// <summary>
	///  Initializes the InkSearch service: registers its engine object types and its exceptions.
	/// </summary>
	public sealed class ServiceInitializer
	{

	    /// <summary>
	    ///  Ensures the InkSearch service is registered. The registration itself runs once, in the static constructor.
	    /// </summary>
		public static void Initialize()
		{
		}

		/// <summary>
		/// Runs once per application domain. If any Register call throws, the type stays
		/// uninitialized and later calls to Initialize throw TypeInitializationException.
		/// </summary>
		static ServiceInitializer()
		{
			// Each line pairs a VO_INKSEARCH_T code with the managed class for that native type,
			// in order from 800 to 816.
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_Indexer, typeof(com.prilatro.gardetix.inksearch.Indexer));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_UnstructuredInputIndexer, typeof(com.prilatro.gardetix.inksearch.UnstructuredInputIndexer));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_StructuredInputIndexer, typeof(com.prilatro.gardetix.inksearch.StructuredInputIndexer));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_UnstructuredInputSlimIndexer, typeof(com.prilatro.gardetix.inksearch.UnstructuredInputSlimIndexer));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_StructuredInputSlimIndexer, typeof(com.prilatro.gardetix.inksearch.StructuredInputSlimIndexer));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_Index, typeof(com.prilatro.gardetix.inksearch.Index));
			// Abstract Query is registered too, as Indexer is above, under the base codes 806 and
			// 800.
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_Query, typeof(com.prilatro.gardetix.inksearch.Query));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_VocabularyQuery, typeof(com.prilatro.gardetix.inksearch.VocabularyQuery));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_StringQuery, typeof(com.prilatro.gardetix.inksearch.StringQuery));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_OrQuery, typeof(com.prilatro.gardetix.inksearch.OrQuery));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_AndQuery, typeof(com.prilatro.gardetix.inksearch.AndQuery));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_AndNotQuery, typeof(com.prilatro.gardetix.inksearch.AndNotQuery));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_NearQuery, typeof(com.prilatro.gardetix.inksearch.NearQuery));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_Finder, typeof(com.prilatro.gardetix.inksearch.Finder));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_FindResult, typeof(com.prilatro.gardetix.inksearch.FindResult));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_OccurrenceIterator, typeof(com.prilatro.gardetix.inksearch.OccurrenceIterator));
			EngineObjectFactory.Register ((int) VO_INKSEARCH_T.VO_OccurrenceCharacterIterator, typeof(com.prilatro.gardetix.inksearch.OccurrenceCharacterIterator));
			// The two engine error codes are mapped to the InkSearch exception classes through
			// ExceptionFactory.
			ExceptionFactory.Register((int) VO_INKSEARCH_ERR.VO_MISSING_INDEX, typeof(com.prilatro.gardetix.inksearch.MissingIndexException));
			ExceptionFactory.Register((int) VO_INKSEARCH_ERR.VO_MISSING_QUERY, typeof(com.prilatro.gardetix.inksearch.MissingQueryException));
		}

		/// <summary>
		/// Private, so the class is used only through its static members.
		/// </summary>
		private ServiceInitializer()
		{
		}
	}
}

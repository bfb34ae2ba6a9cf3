/*
 * Sealed wrapper for a native proximity query. All matching runs in the engine, and this class
 * holds only the engine and native pointer given to its internal constructor. ServiceInitializer
 * registers it under VO_NearQuery, so native objects of that code map here.
 */
using System;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch 
{
	/// <summary>
    /// Defines <a href="../../com/prilatro/gardetix/inksearch/Query.html">query</a> objects which match a location 
    /// in
    /// the <a href="../../com/prilatro/gardetix/inksearch/Index.html">index</a> if and only if the location matches 
    /// both
    /// subqueries of the query definition and the input items matched by the resulting score is closed (or spatial 
    /// distance between the matched input items is lower than a given spatial threshold). The close or near operator only 
    /// consider component matching of input units: special care must be used for structured input. For unstructured 
    /// input, component isn't used to segment input: a function converts the input rectangle for this matching by using 
    /// the aspect ratio  in order a average character height match the average width ones. The default average character 
    /// aspect ratio is 1.3
    /// </summary>
	public sealed class NearQuery : Query
	{
		/// <summary>
		///  Duplicates the query. The clone query will be an independant copy of the original query. Any subquery or
		///  configuration parameters found in the original query will be copied to the new one. When cloning an InkSearch
		///  query, returned value is always different from null: the clone is an independant non-null copy of the original
		///  (but with same content).
		/// </summary>
		/// <returns>An independent copy of the query.</returns>
		new public NearQuery Clone()
		{
			// The new modifier hides Query.Clone. Through a NearQuery reference this typed version
			// runs, through a Query reference the base version runs, and both end in the same
			// EngineObject copy, narrowed here to NearQuery.
			return ((NearQuery) base.Clone());
		}

		internal unsafe NearQuery(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

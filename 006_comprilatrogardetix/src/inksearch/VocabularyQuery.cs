/*
 * Sealed wrapper for a native vocabulary query. Matching against the vocabulary happens in the
 * engine, and this class holds only the engine and native pointer. ServiceInitializer registers it
 * under VO_VocabularyQuery.
 */
using System;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines <a href="../../com/prilatro/gardetix/inksearch/Query.html">query</a> objects which match a location 
    /// of a
    /// token sequence in the <a href="../../com/prilatro/gardetix/inksearch/Index.html">index</a> if and only if the 
    /// location
    /// matches at least one token string of the vocabulary of the query definition. The query vocabulary can be set with 
    /// 
    /// InkSearch.VocabularyQuery.Attach(EngineObject) method. The score of the query is usually a normalized string
    /// or
    /// text distance, i.e. (0,0) for a perfect match or (1.,1.) if not an imperfect match (only score
    /// \textrm{dist} along line
    /// \textrm{dist}=\textrm{width}=[0,1]&lt;0> of a &lt;code>vo_rect_t is supported).
    /// </summary>
	public sealed class VocabularyQuery : Query
	{
		/// <summary>
		///  Duplicates the query. The clone query will be an independant copy of the original query. Any subquery or
		///  configuration parameters found in the original query will be copied to the new one. When cloning an InkSearch
		///  query, returned value is always different from null: the clone is an independant non-null copy of the original
		///  (but with same content).
		/// </summary>
		/// <returns>An independent copy of the query.</returns>
	    new public VocabularyQuery Clone()
	    {
	        // Narrows the Query.Clone copy to VocabularyQuery and throws InvalidCastException if
	        // it maps to another type. The new modifier makes this the version seen through a
	        // VocabularyQuery reference.
	        return ((VocabularyQuery) base.Clone());
	    }

		/// <summary>
		/// This class declares no public way to construct it.
		/// </summary>
		internal unsafe VocabularyQuery(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

/*
 * Sealed wrapper for a native AndNot query. All matching and scoring run in the engine, and the
 * managed class carries only the engine and native pointer given to its internal constructor.
 * ServiceInitializer registers it under the VO_AndNotQuery type code, so native objects of that
 * type map to this class.
 */
using System;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines <a href="../../com/prilatro/gardetix/inksearch/Query.html">query</a> objects which match a location 
    /// in the <a href="../../com/prilatro/gardetix/inksearch/Index.html">index</a> if and only if the location does 
    /// not match the
    /// first subquery and does match the second subquery of the query definition. The boolean AndNot operator (here: - 
    /// operator) only consider whole input units: occurrences found in component or item of components matched by the 
    /// subqueries of the query definition are not taken into account by the operator. To be more precise, let the score 
    /// of the query be s1 - s2 where s1 is the score of the first subquery and s2 the one of the second subquery. The 
    /// resulting of the matching the AndNot query query above an input unit (without component) in the index is score s1 
    /// only if the score of the matching of the second subquery is s2 = 0. In the other case, the resulting score is 
    /// negative (-s2,-s2) i.e.   <span class="code">( f((-s2,-s2)) - f((-s2,-s2)) )<sub>span</sub> = ( f((-s2,-s2) - (-s2,-s2)) 
    /// )<sub>span</sub> = ( f((0,0)) )<sub>span</sub> = (0,0) </span>.
    /// </summary>
	public sealed class AndNotQuery : Query
	{
		/// <summary>
		///  Duplicates the query. The clone query will be an independant copy of the original query. Any subquery or
		///  configuration parameters found in the original query will be copied to the new one. When cloning an InkSearch
		///  query, returned value is always different from null: the clone is an independant non-null copy of the original
		///  (but with same content).
		/// </summary>
		/// <returns>An independent copy of the query.</returns>
		public AndNotQuery Clone()
		{
			// base.Clone() resolves to Query.Clone, which already casts to Query. This second cast
			// narrows to AndNotQuery and throws InvalidCastException if the engine copy maps to
			// another type.
			return ((AndNotQuery) base.Clone());
		}

		internal unsafe AndNotQuery(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

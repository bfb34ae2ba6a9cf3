/*
 * Sealed wrapper for a native And query over two subqueries. The managed side holds no subqueries
 * and no scores, only the engine and native pointer passed to its internal constructor.
 * ServiceInitializer registers it under VO_AndQuery, and its Clone narrows the Query.Clone result
 * back to AndQuery.
 */
using System;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines <a href="../../com/prilatro/gardetix/inksearch/Query.html">query</a> objects which match a location 
    /// in the
    /// <a href="../../com/prilatro/gardetix/inksearch/Index.html">index</a> if and only if the location matches 
    /// both
    /// subqueries of the query definition. The boolean And operator (here: + operator) only consider whole input units: 
    /// occurrences
    /// found in component or item of components matched by the subqueries of the query definition are not taken into 
    /// account by the
    /// operator. To be more precise, let the score of the query be s1 + s2 where s1 is the score of the first subquery 
    /// and s2
    /// the one of the second subquery. The resulting of the matching the And query query above an input unit (without 
    /// component)
    /// in the index is score s1 only if at least one token of the first subquery matches and no token of the second 
    /// subquery
    /// match. In the other case, the resulting score is positive  i.e.   <span class="code">( f((s1,s1)) + f((s2,s2)) 
    /// )<sub>span</sub> = ( f((s1,s1) + (s2,s2)) )<sub>span</sub> =
    /// ( f((s1 + s2,s1 + s2)) )<sub>span</sub> = (s1 + s2, s1 + s2) </span>.
    /// </summary>
	public sealed class AndQuery : Query
	{
		/// <summary>
		///  Duplicates the query. The clone query will be an independant copy of the original query. Any subquery or
		///  configuration parameters found in the original query will be copied to the new one. When cloning an InkSearch
		///  query, returned value is always different from null: the clone is an independant non-null copy of the original
		///  (but with same content).
		/// </summary>
		/// <returns>An independent copy of the query.</returns>
		public AndQuery Clone()
		{
			// Even without the new modifier this hides Query.Clone. A call through a Query-typed
			// reference returns Query, a call through an AndQuery reference returns AndQuery, and
			// both reach the same EngineObject.Clone.
			return ((AndQuery) base.Clone());
		}

		/// <summary>
		/// The engine and pointer go to Query, and from there to EngineObject, unchanged.
		/// </summary>
		internal unsafe AndQuery(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

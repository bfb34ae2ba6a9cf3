/*
 * Sealed wrapper for a native Or query that combines two subqueries. Scores are combined in the
 * engine, and the managed object carries only the engine and native pointer given to its internal
 * constructor. ServiceInitializer registers it under VO_OrQuery, so native objects of that code
 * map to this class, and Clone returns a copy typed as OrQuery.
 */
using System;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines <a href="../../com/prilatro/gardetix/inksearch/Query.html">query</a> objects which match a location 
    /// in the
    /// <a href="../../com/prilatro/gardetix/inksearch/Index.html">index</a> if and only if the location matches at 
    /// least
    /// one subquery of the query definition. The boolean OR operator (here: | operator) only consider whole input units: 
    /// occurrences
    /// found in component or item of components matched by the subqueries of the query definition are not taken into 
    /// account by the
    /// operator. To be more precise, let the score of the query be s1 | s2 where s1 is the score of the first subquery 
    /// and s2
    /// the one of the second subquery. The resulting of the matching the Or query query above an input unit (without 
    /// component)
    /// in the index is </span><span class="code">( f((s1,s1)) | f((s2,s2)) )<sub>span</sub>
    /// = ( f((s1,s1) | (s2,s2)) )<sub>span</sub></span><span> where </span><span class="code">self | operand = \max(\mathrm{self}, \mathrm{operand})</span><span> is the maximum score.
    /// 
    /// For example, let (p1,p2) the score of the first subquery and (r1,r2) the one of the second. The resulting score is
    /// ( f((p1,p2)) | f((r1,r2)) )<sub>span</sub> = ( f((p1,p2) | (r1,r2)) )<sub>span</sub> = 
    /// ( f(\mathrm{max}(p1,r1),\mathrm{max}(p2,r2)) )<sub>span</sub> = (\mathrm{max}(p1,r1),\mathrm{max}(p2,r2)). 
    /// This is the definition of a maximum bounding rectangle (or interval) on a score domain.
    /// </summary>
	public sealed class OrQuery : Query
	{
		 /// <summary>
		///  Duplicates the query. The clone query will be an independant copy of the original query. Any subquery or
		///  configuration parameters found in the original query will be copied to the new one. When cloning an InkSearch
		///  query, returned value is always different from null: the clone is an independant non-null copy of the original
		///  (but with same content).
		/// </summary>
		/// <returns>An independent copy of the query.</returns>
		new public OrQuery Clone()
		{
			// Two casts run in sequence. Query.Clone casts the EngineObject copy to Query, then
			// this line narrows it to OrQuery, and InvalidCastException is thrown if the copy maps
			// to any other type. Through a Query-typed reference the hidden base method runs
			// instead.
			return ((OrQuery) base.Clone());
		}

		/// <summary>
		/// Receives no subqueries, and the wrapper stores none.
		/// </summary>
		internal unsafe OrQuery(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

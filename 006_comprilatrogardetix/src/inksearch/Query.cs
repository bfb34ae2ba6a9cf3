/*
 * Abstract base for every InkSearch query wrapper. It adds only a typed Clone and an internal
 * constructor that hands the engine and native pointer on to EngineObject, and each query subclass
 * chains its own Clone through this one.
 */
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines a interface for query objects not embedded in an InkSearch.AndQuery, InkSearch.AndNotQuery, 
    /// InkSearch.NearQuery,or InkSearch.OrQuery. A query cannot be attached to a engine, and only engine runnables can do 
    /// so (such as InkSearch.Finders).
    /// </summary>
	public abstract class Query : EngineObject
	{
		/// <summary>
		///  Duplicates the query. The clone query will be an independant copy of the original query. Any subquery or
		///  configuration parameters found in the original query will be copied to the new one. When cloning an InkSearch
		///  query, returned value is always different from null: the clone is an independant non-null copy of the original
		///  (but with same content).
		/// </summary>
		/// <returns>An independent copy of the query.</returns>
		public Query Clone()
		{
			// The cast throws InvalidCastException if the copy made by EngineObject.Clone maps to
			// something other than a Query.
			return ((Query) base.Clone());
		}

		internal unsafe Query(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

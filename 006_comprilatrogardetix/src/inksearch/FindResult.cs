/*
 * Read-only view of a finder run. GlobalScore and Occurrences each forward to a static
 * IFindResultInvoker, which a field initializer creates and all instances share. Every read
 * therefore goes to the engine, and nothing is held in the managed object.
 */
using com.prilatro.gardetix.impl.inksearch;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// FindResult contains result of a recognition process.
    /// </summary>
	public sealed class FindResult : EngineObject
	{
        private static readonly IFindResultInvoker iFindResultInvoker = new IFindResultInvoker();
		/// <summary>
		///  Gets the score of the result.
		/// </summary>
		/// <returns>the score</returns>
		public float GlobalScore
		{
			get
			{
                return iFindResultInvoker.GetGlobalScore(this);
            }
        }
        
        /// <summary>
		///  Gets an iterator on the list of occurrences.
		///  
		///  (Based on GardeTix 2.1)
		/// </summary>
		/// <returns>An iterator on a list of OccurrenceIterator objects.</returns>
		public OccurrenceIterator Occurrences
		{
			get
			{
                // Returns an iterator over the matches; each read asks the invoker again.
                return iFindResultInvoker.GetOccurrences(this);
            }
        }
        
        /// <summary>
		///  Duplicates the engine object.
		/// </summary>
		/// <returns>A copy of the object</returns>
		new public FindResult Clone()
		{
			return ((FindResult) base.Clone());
		}

		internal unsafe FindResult(Engine engine, void* reference) : base(engine, reference)
		{
		}
	}
}

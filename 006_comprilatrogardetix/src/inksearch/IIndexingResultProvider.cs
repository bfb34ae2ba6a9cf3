/*
 * Contract for objects whose result is an Index. Indexer implements it and forwards each Result
 * read to its static invoker.
 */
using System;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Interface provides a method to get a InkSearch.Index result.
    /// </summary>  
	public interface IIndexingResultProvider:com.prilatro.gardetix.engine.IEngineObject
	{
        /// <summary>
        /// Gets recognition result.
        /// </summary>
        /// <returns>recognition result</returns>
        Index Result
        {
            get;
        }
	}
}

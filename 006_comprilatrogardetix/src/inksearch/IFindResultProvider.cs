/*
 * Contract for objects whose result is a FindResult. Finder implements it by reading Result
 * through its static invoker on every access.
 */
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.inksearch
{
    /// <summary>
    /// Interface provides a method to get a InkSearch.FindResult result.
    /// </summary>  
	public interface IFindResultProvider:com.prilatro.gardetix.engine.IEngineObject
	{
            
       /// <summary>
        /// Gets recognition result.
        /// </summary>
        /// <returns>recognition result</returns>
        FindResult Result
        {
            get; 
        }

	}
}

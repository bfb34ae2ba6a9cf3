/*
 * Shared base of the four indexer kinds, each of which adds only a Create method that picks a
 * native type code. Run and Result follow the same pattern as Finder: both forward to static
 * invokers created in the static constructor, and that constructor also forces InkSearch
 * registration. Result is read after Run to get the Index.
 */
using System;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.inksearch;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
	/// Abstract with an internal constructor, so only classes in this assembly can derive from it.
	/// </summary>
	public abstract class Indexer : HandwritingContext, IRunnable, IIndexingResultProvider
	{
	    private static readonly IRunnableInvoker iRunnableInvoker;
        private static readonly IIndexingResultProviderInvoker iIndexingResultProviderInvoker;

		/// <summary>
        /// Resets parameters <a href="../../../com/prilatro/gardetix/inksearch/Indexer.html#PROP_SIZE_ACCURACY_COMPROMISE">
        /// PROP_SIZE_ACCURACY_COMPROMISE</a> to default value
        /// <span class="code">com/prilatro/gardetix/inksearch/SizeAccuracyCompromise.html#VO_MINIMIZE_INDEX_SIZE
        /// </span>
        /// </summary>
		public unsafe void ResetSizeAccuracyCompromise()
		{
			// Null is passed as the value.
			Library.SetProperty(Engine.NativeReference, NativeReference, (int) VO_INDEXER_PROP.VO_INDEX_SIZE_ACCURACY_COMPROMISE, null, 1);
        }        
        
        public void Run()
	    {
	        // Passes a null Progress, so the run reports nothing.
	        Run(null);
	    }
	    public void Run(Progress progress)
	    {
	        iRunnableInvoker.Run (this, progress);
	    }
	    public Index Result
	    {
	        get { return iIndexingResultProviderInvoker.GetResult(this); }
	    }
	    static Indexer(){
            iRunnableInvoker = new IRunnableInvoker();
            iIndexingResultProviderInvoker = new IIndexingResultProviderInvoker();
            com.prilatro.gardetix.impl.inksearch.ServiceInitializer.Initialize();
        }
	    
	        /// <summary>
    ///  Duplicates the runnable. A new runnable of same type is created, along with its dependencies. When
    ///  running a duplicated runnable, we will make sure that we do not disrupt the original copy. Always use 
    ///  duplicate instead of {@link #Clone()} to clone a runnable.
    /// </summary>
    /// <returns>An independant copy.</returns>
    /// <exception cref="MissingIndexException">If an index is missing.</exception>
    /// <exception cref="MissingQueryException">If an excecution query is missing.</exception>
    new public Indexer Clone() 
    {
        // The result is typed Indexer, not the concrete subclass, so callers who need that type
        // must cast again.
        return ((Indexer) base.Clone());
    }

		internal unsafe Indexer(Engine engine, void* reference) : base(engine, reference)
        {
        }
	}
}

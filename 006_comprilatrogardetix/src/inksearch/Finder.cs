/*
 * Wraps a native finder that runs a query over an index and exposes the outcome as a FindResult.
 * Create builds the native object, and Attach and Detach link other engine objects to it. Run
 * executes it, and Result is read after Run to get the outcome. Every operation forwards to one of
 * three static invoker objects shared by all Finder instances, each time passing the Finder itself
 * as the target.
 */
using System;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.inksearch;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines a engine runnable for making query on an InkSearch.Index. The Finder finds every input units in the 
    /// InkSearch.Index matched by a InkSearch.Query. The matching order is put on the occurrences of the result. The 
    /// resulting score of the occurrences could be discriminated by restricting the score intervals of the InkSearch.Query
    /// using low and/or high bounds (for example, see InkSearch.Query.AttachLow(float)). The matching of InkSearch.
    /// StringQuery could be tuned by several Boolean configuration parameters (for example, see
    /// InkSearch.StringQuery.DiacriticInsensitive). The search could be optimized by restricting the set of locating input
    /// units using one or more subsets of the InkSearch.Index (for example, see InkSearch.Finder.Attach(EngineObject
    /// )).
    /// </summary>
	public sealed class Finder:EngineObject, com.prilatro.gardetix.engine.IAttachTarget, com.prilatro.gardetix.engine.IRunnable, IFindResultProvider
	{
        /// <summary>
        /// Shared by every Finder. Each call passes the Finder as an argument rather than storing
        /// it.
        /// </summary>
        private static readonly IAttachTargetInvoker iAttachTargetInvoker;
        private static readonly IRunnableInvoker iRunnableInvoker;
        private static readonly IFindResultProviderInvoker iFindResultProviderInvoker;

	    /// <summary>
	    ///  Creates a new InkSearch.Finder
	    /// </summary>
	    /// <returns>Newly created InkSearch.Finder</returns>
        /// <param name="engine">an Engine (not null)</param> 
	    /// <exception cref="NullReferenceException">if the provided engine is null</exception> 
	    public static unsafe Finder Create(Engine engine)
	    {
	        // This explicit check throws NullReferenceException, not ArgumentNullException, before
	        // engine.NativeReference would be read.
	        if ( engine == null  ) {
	            throw new NullReferenceException("invalid parent engine: null is not allowed");
	        }
	        // The native pointer returned is wrapped together with the engine.
	        return new Finder(engine, Library.CreateObject(engine.NativeReference, (int) VO_INKSEARCH_T.VO_Finder));
	    }

		/// <summary>
        /// Resets parameters <a href="../../com/prilatro/gardetix/inksearch/Finder.html#PROP_FIND_SCORE_THRESHOLD">
        /// PROP_FIND_SCORE_THRESHOLD</a>
        /// to default value <span class="code">1e-06</span>
        /// </summary>
		public unsafe void ResetFindScoreThreshold()
		{
			// Null is passed as the value.
			Library.SetProperty(Engine.NativeReference, NativeReference, (int) VO_FINDER_PROP.VO_FIND_SCORE_THRESHOLD, null, 4);
        }        
        
        public uint AttachedCount 
        {
            // Read from the engine on every access and never cached here.
            get { return iAttachTargetInvoker.GetAttachedCount(this); }
        }
     
        public void Attach(com.prilatro.gardetix.engine.EngineObject obj)
        {
                iAttachTargetInvoker.Attach(this, obj);
        }

        public void Detach(com.prilatro.gardetix.engine.EngineObject obj)
        {
                iAttachTargetInvoker.Detach(this, obj);
        }

        public com.prilatro.gardetix.engine.EngineObject GetAttachedAt(uint index)
        {
         	return iAttachTargetInvoker.GetAttachedAt(this, index);
        }

	    public void Run()
	    {
	        // Passes a null Progress, so the run has no progress reporting.
	        Run(null);
	    }
	    public void Run(Progress progress)
	    {
	        iRunnableInvoker.Run (this, progress);
	    }
	    public FindResult Result
	    {
	        // Fetched through the invoker on every read; the Finder keeps no copy.
	        get { return iFindResultProviderInvoker.GetResult(this); }
	    }



	    /// <summary>
	    /// This explicit static constructor runs before Create or any other first use of Finder.
	    /// Calling ServiceInitializer.Initialize forces that class's static constructor to run, so
	    /// the InkSearch types and exceptions are registered with EngineObjectFactory and
	    /// ExceptionFactory before any Finder exists.
	    /// </summary>
	    static Finder(){
            iAttachTargetInvoker = new IAttachTargetInvoker();
            iRunnableInvoker = new IRunnableInvoker();
            iFindResultProviderInvoker = new IFindResultProviderInvoker();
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
    new public Finder Clone() 
    {
      // Finder derives from EngineObject directly, so this narrows the EngineObject copy to
      // Finder.
      return ((Finder) base.Clone());
    }
	    internal unsafe Finder(Engine engine, void* reference) : base(engine, reference)
        {
        }
	}
}

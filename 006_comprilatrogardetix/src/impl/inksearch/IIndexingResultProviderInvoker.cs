/*
 * Used by Indexer.Result. It has the same shape as the finder's provider invoker: a private
 * GET_RESULT constant and a struct of an engine pointer and a target pointer.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.inksearch
{
	public sealed class IIndexingResultProviderInvoker
	{
		private const int GET_RESULT = 0;

		private struct GetResultParameters
		{
		     	internal unsafe void * engine;
				internal unsafe void * target;
		}


		public unsafe com.prilatro.gardetix.inksearch.Index GetResult(EngineObject target)
		{
			Engine owner = target.Engine;
			void* engine = owner.NativeReference;
			GetResultParameters p;
			p.engine = engine;
			p.target = target.NativeReference;
			void* result = (void*) Library.InvokeLongInterfaceFunction(engine, Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IIndexingResultProvider), GET_RESULT, &p, (uint) sizeof(GetResultParameters));
			if (result == null) Library.GetError(engine);
			return (com.prilatro.gardetix.inksearch.Index) EngineObjectFactory.Create(owner, Library.GetType(engine, result), result);
		}

		public IIndexingResultProviderInvoker(){}
	}
}

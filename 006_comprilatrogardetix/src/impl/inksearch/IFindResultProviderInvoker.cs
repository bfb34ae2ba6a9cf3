/*
 * Used by Finder.Result. It holds a private GET_RESULT constant and a parameter struct pairing an
 * engine pointer with a target pointer.
 */
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.impl.inksearch
{
	public sealed class IFindResultProviderInvoker
	{
		private const int GET_RESULT = 0;

		private struct GetResultParameters
		{
		     	internal unsafe void * engine;
				internal unsafe void * target;
		}


		public unsafe com.prilatro.gardetix.inksearch.FindResult GetResult(EngineObject target)
		{
			Engine owner = target.Engine;
			void* engine = owner.NativeReference;
			GetResultParameters p;
			p.engine = engine;
			p.target = target.NativeReference;
			void* result = (void*) Library.InvokeLongInterfaceFunction(engine, Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IFindResultProvider), GET_RESULT, &p, (uint) sizeof(GetResultParameters));
			if (result == null) Library.GetError(engine);
			return (com.prilatro.gardetix.inksearch.FindResult) EngineObjectFactory.Create(owner, Library.GetType(engine, result), result);
		}

		public IFindResultProviderInvoker(){}
	}
}

/*
 * Holds private constants named for FindResult's two reads, and a parameter struct made of an
 * engine pointer and a target pointer.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.inksearch
{
	public sealed class IFindResultInvoker
	{
		private const int GET_GLOBAL_SCORE = 0;
		private const int GET_OCCURRENCES = 1;

	    private struct GetParameters
		{
		     	internal unsafe void * engine;
				internal unsafe void * target;
		}


		public unsafe float GetGlobalScore(EngineObject target)
		{
			void* engine = target.Engine.NativeReference;
			GetParameters p;
			p.engine = engine;
			p.target = target.NativeReference;
			float score = Library.InvokeFloatInterfaceFunction(engine, Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IFindResult), GET_GLOBAL_SCORE, &p, (uint) sizeof(GetParameters));
			if (score < 0) Library.GetError(engine);
			return score;
		}

		public unsafe com.prilatro.gardetix.inksearch.OccurrenceIterator GetOccurrences(EngineObject target)
		{
			Engine owner = target.Engine;
			void* engine = owner.NativeReference;
			GetParameters p;
			p.engine = engine;
			p.target = target.NativeReference;
			void* occurrences = (void*) Library.InvokeLongInterfaceFunction(engine, Library.GetInterface(engine, (int) VO_INKSEARCH_I.VO_IFindResult), GET_OCCURRENCES, &p, (uint) sizeof(GetParameters));
			if (occurrences == null) Library.GetError(engine);
			return (com.prilatro.gardetix.inksearch.OccurrenceIterator) EngineObjectFactory.Create(owner, Library.GetType(engine, occurrences), occurrences);
		}

		public IFindResultInvoker(){}
	}
}

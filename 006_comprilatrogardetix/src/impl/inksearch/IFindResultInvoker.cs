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


		public IFindResultInvoker(){}
	}
}

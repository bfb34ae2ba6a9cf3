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


		public IIndexingResultProviderInvoker(){}
	}
}

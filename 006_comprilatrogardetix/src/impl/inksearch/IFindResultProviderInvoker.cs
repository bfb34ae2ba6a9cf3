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


		public IFindResultProviderInvoker(){}
	}
}

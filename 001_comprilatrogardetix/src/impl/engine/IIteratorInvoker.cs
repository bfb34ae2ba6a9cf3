namespace com.prilatro.gardetix.impl.engine {



	using System.Runtime.CompilerServices;



	public class IIteratorInvoker {



		private const int IS_AT_END = 0;



		private const int NEXT = IS_AT_END + 1;

        private unsafe struct IsAtEndNextParameters {

			internal void* engine;

			internal void* target;

		}

	}



}

namespace com.prilatro.gardetix.impl.engine {



	using System.Runtime.CompilerServices;



	public sealed class IRunnableInvoker {



		private const int RUN = 0;

		private unsafe struct RunParameters {

			internal void* engine;

			internal void* target;

			internal void* progress;

			internal void* param;

		}

	}



}

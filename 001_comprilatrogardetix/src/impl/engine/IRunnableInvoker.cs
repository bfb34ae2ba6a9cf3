/*
 * Runs an engine object through the native runnable interface and can pass a progress delegate to
 * it as a function pointer.
 */
namespace com.prilatro.gardetix.impl.engine {
	using com.prilatro.gardetix.engine;




	using System.Runtime.CompilerServices;



	public sealed class IRunnableInvoker {



		private const int RUN = 0;

		private unsafe struct RunParameters {

			internal void* engine;

			internal void* target;

			internal void* progress;

			internal void* param;

		}


		public unsafe void Run(EngineObject target, Progress progress)
		{
			RunParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			// A null progress sends a null pointer, so no callback is passed.
			p.progress = progress == null ? null : Library.GetFunctionPointerForDelegate(progress);
			p.param = null;
			if (!Library.InvokeBooleanInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_IRunnable), RUN, &p, (uint)sizeof(RunParameters)))
			{
				Library.GetError(p.engine);
			}
			// Keeps the progress delegate reachable until the native call returns, so its function
			// pointer stays valid while the engine may call it.
			System.GC.KeepAlive(progress);
		}
	}



}

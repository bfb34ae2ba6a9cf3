namespace com.prilatro.gardetix.impl.engine
{
	using com.prilatro.gardetix.engine;

	/// <summary>
	/// Stateless struct/union marhalling ICompilable interface invoker object.
	/// </summary>
	public sealed class ICompilableInvoker
	{

		/// <summary>
		/// Function indices in the native interface.
		/// </summary>
		private const int IS_COMPILED = 0;
		private const int COMPILE = 1;
		private const int DECOMPILE = 2;
		private struct IsCompiledParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
		}

		private struct CompileDecompileParameters
		{
			internal unsafe void* engine;
			internal unsafe void* target;
			internal unsafe void* progress;
			internal unsafe void* param;
		}

		public unsafe bool IsCompiled(EngineObject target)
		{
			IsCompiledParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			bool compiled = Library.InvokeBooleanInterfaceFunction(p.engine, Library.GetInterface(p.engine, (int)VO_ENGINE_I.VO_ICompilable), IS_COMPILED, &p, (uint)sizeof(IsCompiledParameters));
			if (!compiled)
			{
				Library.GetError(p.engine);
			}
			return compiled;
		}

		public void Compile(EngineObject target, Progress progress)
		{
			CompileDecompile(target, progress, COMPILE);
		}

		public void Decompile(EngineObject target, Progress progress)
		{
			CompileDecompile(target, progress, DECOMPILE);
		}

		private static unsafe void CompileDecompile(EngineObject target, Progress progress, int index)
		{
			CompileDecompileParameters p;
			p.engine = target.Engine.NativeReference;
			p.target = target.NativeReference;
			// The delegate is turned into a native function pointer; null means no callback is
			// passed.
			p.progress = progress == null ? null : Library.GetFunctionPointerForDelegate(progress);
			p.param = null;
			Invoke(p.engine, index, &p, (uint)sizeof(CompileDecompileParameters));
			// Keeps the delegate reachable until the native call returns, so the garbage collector
			// cannot reclaim it while its function pointer may still be called.
			System.GC.KeepAlive(progress);
		}

		private static unsafe void Invoke(void* engine, int index, void* parameters, uint size)
		{
			if (!Library.InvokeBooleanInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_ENGINE_I.VO_ICompilable), index, parameters, size))
			{
				Library.GetError(engine);
			}
		}
	}
}
